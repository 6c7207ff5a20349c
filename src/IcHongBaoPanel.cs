/*
 * Drives a red-envelope window that shows one of four panes: choosing a tier and sending an
 * envelope, viewing an envelope opened by someone else, a success result and a failure result.
 * Awake registers the panel with the shared UI manager. Start then loads the shared backgrounds,
 * picks the pane from the manager's gotoTarget, fills that pane from role and envelope data, and
 * wires the buttons. The send path stores a tier and asks for confirmation before passing the tier
 * to the manager and opening the city chat window. The open path checks the envelope's remaining
 * time and the player's VIP money, then sends a chat packet with the envelope id.
 */
using UnityEngine;

public class IcHongBaoPanel : MonoBehaviour
{
    private const int MAX_BTNNUM = 7;
    private const int NEEDMONEY_MAX = 3;

    //hongbao type select
    [SerializeField]
    private GameObject m_bgeffect;

    //vip 钱
    [SerializeField]
    private UILabel m_Vipmoney;

    //resource download
    [SerializeField]
    private UITexture m_lookTex;
    [SerializeField]
    private UITexture m_SuccessTex;
    [SerializeField]
    private UITexture m_FailTex;
    private bool m_bloadSend;
    private bool m_bloadLook;
    private bool m_bloadSuccess;

    //add zhuanshi
    [SerializeField]
    private GameObject m_AddZhuanshi;

    //look hongbao
    [SerializeField]
    private UILabel m_AllNum;
    [SerializeField]
    private UILabel m_hostname;
    [SerializeField]
    private UILabel m_opentime;
    [SerializeField]
    private UILabel m_needmoney;
    [SerializeField]
    private UILabel m_haveMoney;
    [SerializeField]
    private UILabel m_ShengyuTime;
    /// <summary>
    /// Indexed buttons; each one's position in this array becomes the index that BtnClick casts to
    /// eBtnType.
    /// </summary>
    [SerializeField]
    private GameObject[] m_allbtn = new GameObject[MAX_BTNNUM];

    [SerializeField]
    private GameObject m_openBtn;
    [SerializeField]
    private GameObject m_CloseBtn;

    
    //special hongbao need num lab
    [SerializeField]
    private UILabel[] m_NeedMoneyLabs = new UILabel[NEEDMONEY_MAX];
    /// <summary>
    /// Tier prices, shown on the matching m_NeedMoneyLabs entries and compared with VIP money when
    /// sending.
    /// </summary>
    private int[] NeedMoney = new int[NEEDMONEY_MAX] { 100, 300, 500 };
    [SerializeField]
    private UITexture[] m_SendHongbaoTex = new UITexture[NEEDMONEY_MAX];
    
    /// <summary>
    /// Starts at -1, meaning no tier is chosen yet; the send case refuses to continue while it is
    /// negative.
    /// </summary>
    private int m_iHongbaoType = -1;

    //fail plane
    [SerializeField]
    private UILabel m_GetNum;
    [SerializeField]
    private UILabel m_NeedMoney;
    [SerializeField]
    private GameObject m_Quedingbtn;
    [SerializeField]
    private GameObject m_AgainBtn;

    //success plane
    [SerializeField]
    private UILabel m_SucGetNum;
    [SerializeField]
    private GameObject m_SucQuedingBtn;
    
    //plane type
    [SerializeField]
    private GameObject[] m_allHongbaoPlane = new GameObject[4];
    private const int MAX_PLANE = 4;

    void Awake()
    {
        // Gives the manager a reference to this panel before Start runs.
        IcCommonUIManager.Instance.hongbaoPanelManger = this;
    }
    void Start()
    {
        // The order matters: InitPic must load the backgrounds before InitTriggers shows a pane,
        // and the buttons are wired last.
        InitPic();
        InitTriggers();
        Initbuttons();
    }

    private void InitPic()
    {
        // Loads one texture and copies it to the other two tier backgrounds, so all three tiers
        // share a single asset; the look background is shared with the fail pane in the same way.
        m_bloadSend = MyTxtResources.GetTmpPic("uipic/Others/bg_014", m_SendHongbaoTex[0]);
        m_SendHongbaoTex[1].mainTexture = m_SendHongbaoTex[0].mainTexture;
        m_SendHongbaoTex[2].mainTexture = m_SendHongbaoTex[0].mainTexture;
        
        m_bloadLook = MyTxtResources.GetTmpPic("uipic/Others/bg_015", m_lookTex);
        m_FailTex.mainTexture = m_lookTex.mainTexture;
        
        m_bloadSuccess = MyTxtResources.GetTmpPic("uipic/Others/bg_016", m_SuccessTex);
    }

    void OnDestroy()
    {
        // Each GetTmpPic result saved in InitPic decides whether Resources.UnloadAsset is called;
        // the texture references are cleared in both cases.
        if (m_SendHongbaoTex[0] != null)
        {
            if (m_bloadSend == false)
            {
                for (int i = 0; i < NEEDMONEY_MAX; ++i)
                {
                    Resources.UnloadAsset(m_SendHongbaoTex[i].mainTexture);
                    m_SendHongbaoTex[i].mainTexture = null;
                    m_SendHongbaoTex[i] = null;
                }
            }

            if (m_bloadLook == false)
            {
                Resources.UnloadAsset(m_lookTex.mainTexture);
                Resources.UnloadAsset(m_FailTex.mainTexture);
            }
            m_lookTex.mainTexture = null;
            m_lookTex = null;
            m_FailTex.mainTexture = null;
            m_FailTex = null;

            if (m_bloadSuccess == false)
            {
                Resources.UnloadAsset(m_SuccessTex.mainTexture);
            }
            m_SuccessTex.mainTexture = null;
            m_SuccessTex = null;
        }

    }

    public void InitTriggers()
    {
        //init planetype
        EMaterialDefault target = IcCommonUIManager.Instance.gotoTarget;
        // The target's offset from EMD_SENDHONGBAO selects the pane; a target equal to
        // EMD_SENDHONGBAO gives index 0, so only m_allHongbaoPlane[0] is shown, and any offset
        // outside 0 to 3 hides all four.
        int index = (int)target - (int)EMaterialDefault.EMD_SENDHONGBAO;
        for (int i = 0; i < MAX_PLANE; ++i)
        {
            if (i == index)
            {
                
                m_allHongbaoPlane[i].SetActive(true);
            }
            else
            {
                m_allHongbaoPlane[i].SetActive(false);
            }
        }

        //init data
        switch (target)
        {
            case EMaterialDefault.EMD_SENDHONGBAO:
                {
                    InitInfos();
                }break;
            case EMaterialDefault.EMD_LOOKHONGBAO:
                {
                    InitLookInfos();
                }break;
            case EMaterialDefault.EMD_SUCCESSHONGBAO:
                {
                    InitSuccessInfos();
                }break;
            case EMaterialDefault.EMD_FAILHONGBAO:
                {
                    InitFailInfos();
                }break;
            default: break;
        }
        // Resets the request so later code does not reopen the same pane from an old target.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    void Initbuttons()
    {
        for (int i = 0; i < MAX_BTNNUM; ++i)
        {
            // Passes each button's array position to BtnClick through onClickIndex, so one handler
            // serves all seven.
            UIEventListener.Get(m_allbtn[i], i).onClickIndex += BtnClick;
        }
        UIEventListener.Get(m_openBtn, -1).onClick += OpenClick;
        UIEventListener.Get(m_CloseBtn, -1).onClick += CloseClick;
        UIEventListener.Get(m_Quedingbtn, -1).onClick += QueDingClick;
        // Open and Again both go to OpenClick, and the two confirm buttons on the fail and success
        // panes both go to QueDingClick.
        UIEventListener.Get(m_AgainBtn, -1).onClick += OpenClick;
        UIEventListener.Get(m_SucQuedingBtn, -1).onClick += QueDingClick;
        UIEventListener.Get(m_AddZhuanshi, -1).onClick += AddZhuangshiClick;
    }
    
    private void InitInfos()
    {
        for (int i = 0; i < NEEDMONEY_MAX; ++i)
        {
            m_NeedMoneyLabs[i].text = NeedMoney[i].ToString();
        }
        m_Vipmoney.text = CRoleDefine.GetNumBySeparator(CGameWorld.MainRole().GetVipMoney());
        // Preselects a tier by routing index 2 through BtnClick, so the highlight and
        // m_iHongbaoType are set as if the third button had been clicked.
        this.BtnClick(m_allbtn[2], 2);
    }

    private void AddZhuangshiClick(GameObject go)
    {
        if (null == go)
        {
            return;
        }
        // Removes the current window with DeleteRelieve before the recharge window opens.
        IcCommonUIManager.Instance.DeleteRelieve();
        IcCommonUIManager.Instance.OpenWindow("RechargeUI", false, true);
    }
    private void BtnClick(GameObject go, int index)
    {

        if (go == null || index < 0 || index > MAX_BTNNUM)
        {
            return;
        }
        //hongbao type
        eBtnType btnType = (eBtnType)index;
        switch (btnType)
        {
            // Close and cancel both remove the window by its name.
            case eBtnType.close:
                {
                    IcCommonUIManager.Instance.DeleteWindow("hongbaoPlane", false);
                }
                break;
            case eBtnType.cancel:
                {
                    IcCommonUIManager.Instance.DeleteWindow("hongbaoPlane", false);
                }
                break;
            case eBtnType.hongbao1:
            case eBtnType.hongbao2:
            case eBtnType.hongbao3:
                {
                    m_iHongbaoType = index-1;
                    // Moves the highlight effect under the clicked button and zeroes its local
                    // position so it sits on that button.
                    m_bgeffect.transform.parent = go.transform;
                    m_bgeffect.transform.localPosition = Vector3.zero;
                }
                break;
            case eBtnType.send:
                {
                    // Blocks sending until a tier button has set the type.
                    if (m_iHongbaoType < 0)
                    {
                        IcMessageQueue.PushMessage("请选择一个档次的红包先");
                    }
                    else
                    {
                        //看看是否还需要充值
                        int curNum = CGameWorld.MainRole().GetVipMoney();
                        if (NeedMoney[m_iHongbaoType - 1] > curNum)
                        {
                            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_4"));
                        }
                        else
                        { 
                            //询问是否花费一定量的充值币发红包
                            string str = string.Format("确定花费{0}钻石发送一个幸运红包吗？",NeedMoney[m_iHongbaoType-1]);
                            // The send only continues from the OK callback SendHongbao; Cancel has
                            // no callback, so nothing happens.
                            IcMessageBox.ShowMessage(str, Language.Get("OK"), Language.Get("Cancel"), SendHongbao, null, new object[0]);
                        }
                        
                    }
                    
                }break;
            case eBtnType.rule:
                {
                    //规则
                    IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 40));
                }
                break;
            default: break;
        }
    }

    private void SendHongbao(params object[] arges)
    {
        // Passes the chosen tier to the manager, then closes every window except the main one and
        // opens the city chat window.
        IcCommonUIManager.Instance.m_iHongbaoType = m_iHongbaoType;
        IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
        IcCommonUIManager.Instance.OpenWindow("citychat", false, true);
    }

    private void InitLookInfos()
    {
        
        //发送者，已开，需缴费，余额
        stSpecialHongBaoInfo info = CGameWorld.GetRoleManager().m_NowOpenSpecialHongbao;
        // With no current envelope, the labels keep their previous text.
        if (info == null)
	    {
	        return;
	    }
        m_AllNum.text = info.m_iBalance.ToString();
        m_hostname.text = info.m_hostname.ToString();
        m_opentime.text = info.m_iOpenHistory.ToString();
        m_needmoney.text = info.m_iMoneyDan.ToString();
        // VIP money is formatted through GetNumBySeparator, while the envelope fields are shown as
        // plain ToString values.
        m_haveMoney.text = CRoleDefine.GetNumBySeparator(CGameWorld.MainRole().GetVipMoney());
    }

    private void CloseClick(GameObject go)
    {
        if (null == go)
        {
            return;
        }
        IcCommonUIManager.Instance.DeleteWindow("hongbaoPlane", false);
    }

    private void OpenClick(GameObject go)
    {
        if (null == go)
        {
            return;
        }
        stSpecialHongBaoInfo info = CGameWorld.GetRoleManager().m_NowOpenSpecialHongbao;

        //是否已过期
        if (info == null)
	    {
	        return;
	    }
        // A remaining time of zero or less counts as expired; TimeDaojishi clamps it to zero, so
        // zero is the expired state.
        if (info.m_iShenyuTime <= 0)
        {
            IcMessageQueue.PushMessage("该红包已经过期");
        }
        else
        {
            //钱够吗
            int curMoney = CGameWorld.MainRole().GetVipMoney();
            if (info.m_iMoneyDan > curMoney)
            {
                IcMessageQueue.PushMessage(Language.Get("EToClientMsg_4"));
                return;
            }

            //打开红包
            CNet mNet = CGameWorld.GetApp().MapNet;
            // If MapNet or BeginWrite returns null, no packet is sent and the player sees no
            // message.
            if (mNet != null)
            {
                CG_CmdPacket cmd = mNet.BeginWrite();
                if (cmd != null)
                {
                    // Packet layout: the chat command id as a short, the see-envelope sub-id as a
                    // signed byte, then the envelope id as an int.
                    cmd.WriteShort((short)CG_CmdID.CG_CMD_CHAT);
                    cmd.WriteByte((sbyte)eChatSubID.CG_CMDCHAT_SEE_HONGBAO);
                    cmd.WriteInt(info.m_iHBId);

                    mNet.Send(cmd);
                }
            }
        }
    }

    //show time
    public void TimeDaojishi()
    {
        // Counts down the remaining time shared through the role manager; each call subtracts one,
        // so 1 becomes 0, and 0 becomes -1 and is clamped back to 0 before display.
        stSpecialHongBaoInfo info = CGameWorld.GetRoleManager().m_NowOpenSpecialHongbao;
        if (info == null)
	    {
	        return;
	    }
        info.m_iShenyuTime--;
        if (info.m_iShenyuTime < 0)
        { 
            info.m_iShenyuTime = 0; 
        }
        m_ShengyuTime.text = info.m_iShenyuTime.ToString();
    }
    
    //fail plane
    private void InitFailInfos()
    {
        // Fills the fail pane with the envelope's balance and its price.
        stSpecialHongBaoInfo info = CGameWorld.GetRoleManager().m_NowOpenSpecialHongbao;
        if (info == null)
        {
            return;
        }
        m_GetNum.text = info.m_iBalance.ToString();
        m_NeedMoney.text = info.m_iMoneyDan.ToString();
    }
    private void QueDingClick(GameObject go)
    {
        if (null == go)
        {
            return;
        }
        // Confirm on either result pane closes the whole window in the same way as Close.
        IcCommonUIManager.Instance.DeleteWindow("hongbaoPlane", false);
    }
    
    //成功了
    private void InitSuccessInfos()
    {
        // Shows the balance of the currently opened envelope.
        m_SucGetNum.text = CGameWorld.GetRoleManager().m_NowOpenSpecialHongbao.m_iBalance.ToString();
    }

    void Update()
    {
    }
}
