/*
 * Writes the TCP state and receive delay of the login and map connections into two labels whenever
 * the regulator is ready, green when connected and red otherwise.
 */
using UnityEngine;

public class IcShowNetStatus : MonoBehaviour
{
    public
    UILabel m_loginStatus;

    public
    UILabel m_mapStatus;

	IcRegulator m_frequency;

	// Use this for initialization
	void Start () 
    {
        m_frequency = new IcRegulator(0.5f, false);
	}
	
	// Update is called once per frame
	void Update () 
    {
        // A refresh happens only on frames where IsReady returns true, not on every frame.
        if (m_frequency != null && m_frequency.IsReady())
        {
            UpdateNetStatusLog(CGameWorld.GetApp().LoginNet, m_loginStatus, "login");
            UpdateNetStatusLog(CGameWorld.GetApp().MapNet, m_mapStatus, "map");
        }
	}

    private void UpdateNetStatusLog(CNet net, UILabel label, string logMsg)
    {
        if (net == null || label == null)
        {
            return;
        }

        ENetState tcpState = net.GetTcpState();
        int tcpRecvDelay = net.GetTcpRecvDelay();
        // Divided by 1000 for display, so 250 is shown as 0.25.
        float recvDelayInSec = tcpRecvDelay / 1000.0f;
        
        Color color = (tcpState == ENetState.NET_STATE_CONNECTED) ? Color.green : Color.red;
        
        label.text = string.Format("[{2}] tcpState={0} recvDelay={1}", tcpState, recvDelayInSec, logMsg);
        label.color = color;
    }
}
