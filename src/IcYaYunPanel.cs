/*
 * Escort-event panel. It lists participant names from guild data, shows a countdown, and either
 * offers join and cancel or shows a result message, depending on the manager's open type. Each
 * call to the public TimeDaojishi lowers the countdown by one; when it reaches zero with a success
 * result, it sends the goto command once. The buttons send a join request, close the panel, or
 * send goto.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 镖车界面
/// </summary>
public class IcYaYunPanel : MonoBehaviour
{
    [SerializeField]
    GameObject m_model = null;
    [SerializeField]
    UIGrid m_grid = null;
    [SerializeField]
    GameObject m_StartBtn = null;
    [SerializeField]
    UILabel m_Miaosu = null;
    [SerializeField]
    UITexture m_bg = null;
    [SerializeField]
    UILabel m_daojishi = null;
    [SerializeField]
    GameObject m_CanyuPanel = null; //举办人显示参与人
    [SerializeField]
    GameObject m_queding = null; //参与镖车活动
    [SerializeField]
    GameObject m_quxiao = null; //不参与直接关闭页面

    /// <summary>
    /// Copied from the manager in Start, reset to 30 on success, and lowered by one on each
    /// TimeDaojishi call.
    /// </summary>
    public int m_iDaojishiTime = 0;
    private bool m_bloadingBgUpdate = false;
    /// <summary>
    /// Latches after the automatic goto so that it is sent only once.
    /// </summary>
    private bool m_iHaveTimeOut = false;
    /// <summary>
    /// 0 means failure and 1 means success, as set by WaitYaYunStart; it controls the start button
    /// and the automatic goto.
    /// </summary>
    private int m_iRes = 0;
    List<GameObject> m_AllCanYuList = new List<GameObject>();
    void Awake()
    {
        // Registered in Awake, before Start runs.
        IcCommonUIManager.Instance.YaYunPanelManage = this;
    }

    void Start ()
    {
        // Hides the start button, which SetInfo may show again.
        Clear();
        SetPic();
        m_iDaojishiTime = IcCommonUIManager.Instance.m_iDaojishiTime;
        m_daojishi.text = CUtil.GetFromTimeNum(m_iDaojishiTime);

        UIEventListener.Get(m_StartBtn).onClick = StartClick;
        UIEventListener.Get(m_queding).onClick = QueDingClick;
        UIEventListener.Get(m_quxiao).onClick = QuxiaoClick;

        SetAllCanyuPeople();

        this.transform.FindChild("daojishi/lab").GetComponent<UILabel>().text = Language.Get("Tips_Yayun_7");
        m_queding.GetComponent<UILabel>().text = Language.Get("OK");
        m_quxiao.GetComponent<UILabel>().text = Language.Get("Cancel");

        SetInfo();
    }

    void SetInfo()
    {
        // Open type 1 goes straight to the success state with the countdown reset to 30; any other
        // type shows the participant panel with join and cancel.
        if (IcCommonUIManager.Instance.m_iOpenYaYunType == 1)
        {
            WaitYaYunStart(1);  
        }
        else
        {
            m_CanyuPanel.SetActive(true);
            m_Miaosu.text = Language.Get("Tips_Yayun_1");
        } 
    }

    public void Wait()
    {
        m_Miaosu.text = Language.Get("Tips_Yayun_2");
        m_CanyuPanel.SetActive(false);
    }

    void SetAllCanyuPeople()
    {
        if( CGameWorld.GetGuildDataManage().m_AllYaYunpeoNum.Count <= 0)
        {
            return;
        }

        for(int i = 0; i < CGameWorld.GetGuildDataManage().m_AllYaYunpeoNum.Count; i++)
        {
            SetCanyuPeople(CGameWorld.GetGuildDataManage().m_AllYaYunpeoNum[i]);
        }
    }



    //set pic
    void SetPic()
    {
		m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/bg_019", m_bg);
    }

    //release
	void OnDestroy()
	{
		if(m_bg != null)
		{
			if(!m_bloadingBgUpdate)
			{
	            Resources.UnloadAsset( m_bg.mainTexture );
			}
	        m_bg.mainTexture = null;
       	 	m_bg = null;
		}

        m_AllCanYuList = null;
	}

    //close tishi
    void Clear()
    {
        m_StartBtn.SetActive(false);
        m_Miaosu.text = string.Empty;
    }


    public void SetCanyuPeople( string name)
    {
        // Each name clones the model under the grid, and the clone's label is filled from a
        // localized format template.
        GameObject goInfoGao = CUtil.AddChild(m_grid.gameObject, m_model, false);
        if (null != goInfoGao)
        {
            goInfoGao.SetActive(true);
            m_AllCanYuList.Add(goInfoGao);
            UILabel m_PName = goInfoGao.GetComponent<UILabel>();
            if (m_PName == null)
            {
                return;
            }
            m_PName.text = string.Format(Language.Get("Tips_Yayun_3"), name);
        }

        m_grid.enabled = true;
    }

    public void TimeDaojishi()
    {
        // The decrement comes before the latch check, so after the goto the value keeps falling
        // while the label stops updating. For example, 1 becomes 0, and goto is sent if m_iRes is
        // 1.
        m_iDaojishiTime--;

        if (m_iHaveTimeOut)
        {
            return;
        }
        if (m_iDaojishiTime <= 0)
        {
            // When the result is a failure the clamp runs on every call and the label stays at
            // zero.
            m_iDaojishiTime = 0;

            if (!m_iHaveTimeOut)
            {
                if (m_iRes == 1)
                {
                    GotoServer();
                    m_iHaveTimeOut = true;
                }
            }

        }
        m_daojishi.text = CUtil.GetFromTimeNum(m_iDaojishiTime);
    }

    public void WaitYaYunStart( int ires)
    {
        m_CanyuPanel.SetActive(false);
        if (ires == 0)
        {
            m_iRes = 0;
            m_Miaosu.text = Language.Get("yayun_fail");
            m_StartBtn.SetActive(true);
            m_StartBtn.GetComponent<UILabel>().text = Language.Get("OK");
        }
        else
        {
            // Success restarts the countdown at 30, whatever value Start copied.
            m_iDaojishiTime = 30;
            m_iRes = 1;
            m_Miaosu.text = Language.Get("yayun_Success");

            m_StartBtn.SetActive(true);
            m_StartBtn.GetComponent<UILabel>().text = Language.Get("ImmediatelyTo");
        }
    }

    void QueDingClick(GameObject go)
    {
        if (null == go) 
        {
            return;
        }
        int level = CGameWorld.MainRole().GetLevel();
        // Roles below level 40 get a message; otherwise the join request is sent only while the
        // countdown is above zero.
        if (level < 40)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_Yayun_4"));
            return;
        }

        if (m_iDaojishiTime > 0)
        {
            CNet m_LoginNet = CGameWorld.GetApp().LoginNet;
            if (m_LoginNet != null)
            {
                CG_CmdPacket cmd = m_LoginNet.BeginWrite();
                cmd.WriteShort(CmdDefine.c2l_guild_command);
                cmd.WriteByte(CmdDefine.GUILD_EVENT_GUILDYABIAO_JOIN);
                m_LoginNet.Send(cmd);
            }
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_Yayun_5"));
        }
    }

    void QuxiaoClick(GameObject go)
    {
        if (null == go)
        {
            return;
        }

        
        IcCommonUIManager.Instance.DeleteWindow("YaYunPanel",false);
    }

    void StartClick(GameObject go)
    {
        if (null == go)
        {
            return;
        }
        // On failure a message is shown and the panel closes; on success the same goto as the
        // automatic path is sent.
        if (m_iRes == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_Yayun_6"));
            IcCommonUIManager.Instance.DeleteWindow("YaYunPanel", false);
        }
        else if (m_iRes == 1)
        {
            GotoServer();
        }
    }

    void GotoServer()
    {

        CNet m_LoginNet = CGameWorld.GetApp().LoginNet;
        if (m_LoginNet != null)
        {
            CG_CmdPacket cmd = m_LoginNet.BeginWrite();
            cmd.WriteShort(CmdDefine.c2l_guild_command);
            cmd.WriteByte(CmdDefine.GUILD_EVENT_GUILDYABIAO_GOTO);
            m_LoginNet.Send(cmd);
        }

        // The panel closes even when there is no connection and nothing was sent.
        IcCommonUIManager.Instance.DeleteWindow("YaYunPanel", false);
    }

    void Update()
    {
    }
    
}
