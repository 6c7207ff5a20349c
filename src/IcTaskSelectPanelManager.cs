/*
 * Handles the two buttons of the NPC task selection window: accept sends an NPC click command to
 * the map server, and cancel closes the window.
 */
using UnityEngine;

public class IcTaskSelectPanelManager : MonoBehaviour
{
    private const int MAX_EBT_NUM = 2;
    private enum BUTTON_TYPE
    {
        EBT_ATT,
        EBT_CANCLE,
        EBT_MAX_NUM
    }
    string TaskDialog;
    [SerializeField]
    GameObject[] m_allButtons = new GameObject[MAX_EBT_NUM];
    /// <summary>
    /// Sends c2r_run_script with the NPC_CLICK sub-command and the id of the NPC the task manager
    /// has selected. The packet fields are written in order: short, byte, then int. With no
    /// selected NPC, nothing is sent.
    /// </summary>
    public void Buttonatt(params object[] ps)
    {
        IcRole npc = CGameWorld.GetTaskManager().NowSelectNpc;
        if (npc != null)
        {
            CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
            packet.WriteShort(CmdDefine.c2r_run_script);
            packet.WriteByte((sbyte)NPC_CMD.NPC_CLICK);
            packet.WriteInt((int)npc.m_iId);
            CGameWorld.GetApp().MapNet.Send(packet);
        }
    }
    public void Buttoncancle(params object[] ps)
    {
        IcCommonUIManager.Instance.DeleteWindow("taskselectpanel", true);
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
