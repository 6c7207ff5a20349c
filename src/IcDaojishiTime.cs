/*
 * Shows a countdown time, a remaining count, or both, from two static values that the static
 * setters fill whether or not a panel exists. Start caches the count label position, picks which
 * parts to show and loads the top background texture. Daojishi lowers the time by one on each call
 * and redraws it. OnDestroy releases the background texture.
 */
using UnityEngine;

public class IcDaojishiTime : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_time;
    [SerializeField]
    private UILabel m_CountLab;
    
    /// <summary>
    /// Awake stores each new panel here, so static callers reach the most recently awakened one;
    /// the two counters below are static and outlive any single panel.
    /// </summary>
    public static IcDaojishiTime Instace = null;
    //计数
    public static int m_iShengyuTime = -1;
    public static int m_iCount = -1;

    private Vector3 StartPos;

    private void Awake()
    {
        Instace = this;
    }


	void Start () 
    {
        // StartPos must be captured before ShowCountOrTime, because Clear moves the count label
        // back to it.
        StartPos = m_CountLab.transform.localPosition;
		ShowCountOrTime();
        SetPic();
    }

    [SerializeField]
    private UITexture m_topBgTex;
    private bool m_bloadingBgUpdate = false;

    private void SetPic()
    {
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/bg_007", m_topBgTex);
    }

    private void OnDestroy()
    {
        // The texture is unloaded only when GetTmpPic returned false; the reference is cleared in
        // both cases.
        if (m_topBgTex != null)
        {
            if (m_bloadingBgUpdate == false)
            {
                Resources.UnloadAsset(m_topBgTex.mainTexture);         
            }
            m_topBgTex.mainTexture = null;
            m_topBgTex = null;            
        }
    }





    public static void GetShengyuTime(int iTime)
    {
        if (iTime < 0)
        {
            return;
        }
        m_iShengyuTime = iTime;
    }

    public static void GetNowCount(int iCount)
    {
        if (iCount < 0)
        {
            return;
        }
        m_iCount = iCount;
    }

	public void ShowCountOrTime()
	{
        // Clear makes all three parts visible first, so when neither value is above zero they all
        // stay shown with their previous text.
        Clear();
		if (m_iShengyuTime > 0 && m_iCount <= 0)
		{
			m_time.SetActive(true);
			m_topBgTex.gameObject.SetActive(true);
			// The time is shown one lower than stored, e.g. 10 displays 9.
			ShowTime(m_iShengyuTime - 1);
            m_CountLab.gameObject.SetActive(false);
		}
		if (m_iShengyuTime <= 0 && m_iCount > 0)
		{
			m_time.SetActive(false);
			m_topBgTex.gameObject.SetActive(false);
            m_CountLab.gameObject.SetActive(true);
			ShowCount();
		}

		if (m_iShengyuTime > 0 && m_iCount > 0)
		{
			m_time.SetActive(true);
			m_topBgTex.gameObject.SetActive(true);
            m_CountLab.gameObject.SetActive(true);
            Vector3 StartPos = m_CountLab.transform.localPosition;
			ShowTime(m_iShengyuTime -1);
			ShowCount();
		}
	}

    public void ShowCount()
    {
        m_CountLab.text = string.Format(Language.Get("Tips_TowrCountDown"),m_iCount);
    }

    public void ShowTime(int iTime)
    {
        string str;

		if (iTime < 0)
			iTime = 0;

        UILabel pCountDownLabel = m_time.GetComponent<UILabel>();
        if (null == pCountDownLabel)
        {
            return;
        }

        // Values above 60 go through CUtil.GetFromTimeNum; 60 or below show as a bare number, e.g.
        // 45 gives "45".
        if (iTime > 60)
        {
            str = CUtil.GetFromTimeNum(iTime, false);
        }
        else
        {
            str = iTime.ToString();
        }

        pCountDownLabel.text = str;
    }

    public void Daojishi()
    {
        m_iShengyuTime--;

        // With a count still pending, the time stops at 0 and the label is not updated again.
        // Without a count, the value keeps falling and ShowTime clamps only the display to 0.
        if (m_iCount > 0 && m_iShengyuTime <= 0)
        {
			m_iShengyuTime = 0;
            return;
        }

        ShowTime(m_iShengyuTime);
    }

	private void Clear()
	{
		m_time.SetActive(true);
        m_topBgTex.gameObject.SetActive(true);
        m_CountLab.gameObject.SetActive(true);
		m_CountLab.transform.localPosition = StartPos;
	}	

	public void HideThisPlane()
	{
        this.gameObject.SetActive(false);
	}

	void Update () 
    {
	}
}
