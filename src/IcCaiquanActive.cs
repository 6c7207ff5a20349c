/*
 * Runs a three-card guessing game against the NPC whose type id is NPC_ID. The player presses
 * start and picks a card while a countdown runs. SetStartInfo then sends a script request to the
 * map server. The outcome arrives through ShowResult, which switches the window to its end view
 * and draws both cards. InitCanEnter supplies the eligibility flag and the CannotStr message used
 * by the start buttons and the status label. m_isStartDaoJishi gates both card clicks and the
 * countdown. OnDestroy releases textures according to flags kept when InitPic loaded them.
 */
using System;
using UnityEngine;

public class IcCaiquanActive : MonoBehaviour
{
    /// <summary>
    /// Button and state count. Button 0 starts, 1 retries, 2 resets through Clear and 3 closes the
    /// window.
    /// </summary>
    public const int MAX_BUTTON_NUM = 4;
    /// <summary>
    /// Number of selectable cards. Card index i also selects m_AllHuaSeTex[i] and its load flag
    /// m_AllPai[i].
    /// </summary>
    public const int MAX_PAI_NUM = 3;
    /// <summary>
    /// Creature type id used both for the NPC portrait in InitInfos and for the role whose id
    /// SetStartInfo sends.
    /// </summary>
    public const int NPC_ID = 3001;
    [SerializeField]
    private UISprite m_Iconspr;
    [SerializeField]
    private UITexture m_NpcIconTex;
    [SerializeField]
    private UILabel m_IconLab;
    [SerializeField]
    private UILabel m_NpcIconLab;
    [SerializeField]
    private UILabel m_ShenyuCishulab;
    [SerializeField]
    private UILabel m_NpcTalkLab;
    [SerializeField]
    private UITexture m_bgTex;
    [SerializeField]
    private UnityEngine.GameObject[] m_allBtn = new UnityEngine.GameObject[MAX_BUTTON_NUM];
    [SerializeField]
    private UnityEngine.GameObject[] m_allState = new UnityEngine.GameObject[MAX_BUTTON_NUM];
    [SerializeField]
    private UnityEngine.GameObject[] m_StartAndEnd = new UnityEngine.GameObject[2];
    [SerializeField]
    private UnityEngine.GameObject[] m_allStartPai = new UnityEngine.GameObject[MAX_PAI_NUM];
    [SerializeField]
    private UITexture[] m_allEndPaiTex = new UITexture[2];
    [SerializeField]
    private UITexture[] m_allEndPaibgTex = new UITexture[2];
    [SerializeField]
    private UILabel[] m_allEndPaiLab = new UILabel[2];
    [SerializeField]
    private UITexture[] m_AllHuaSeTex = new UITexture[MAX_PAI_NUM];

    [SerializeField]
    private UITexture[] m_ALLBg = new UITexture[3];

    [SerializeField]
    private UITexture[] m_SuccessAndFail = new UITexture[2];

    [SerializeField]
    private UILabel m_TimeDaojishi;
    /// <summary>
    /// These flags are returned by MyTxtResources.GetTmpPic. OnDestroy calls Resources.UnloadAsset
    /// on a texture only when its flag is false.
    /// </summary>
    private bool m_AllBg = false;
    //开始背景
    private bool m_bBgLoad = false;
    //npc头像
    private bool m_bloadIcon = false;

    /// <summary>
    /// One load flag per card texture, with the same index as m_AllHuaSeTex.
    /// </summary>
    private bool[] m_AllPai = new bool[MAX_PAI_NUM];

    private bool[] m_ResultBool = new bool[2];
    //剩余次数
    private int m_iShengyuCishu = -1;
    //我选择的序号
    private int m_iYourChooseNum = -1;
    //最大时间
    private int m_iMaxTime = 5;
    /// <summary>
    /// InitCanEnter sets this message only in the cases it explains. The value is unchanged when
    /// InitCanEnter returns before reaching an assignment.
    /// </summary>
    private string CannotStr = string.Empty;
    //是否使用钻石
    private bool m_bUserVipMoney = false;
    //判断是不是开始了倒计时
    private bool m_isStartDaoJishi = false;

    void Awake()
    {
        IcCommonUIManager.Instance.IcCaiquanActiveManage = this;
    }

    void Start()
    {
        // InitCanEnter must run before InitLabs, because InitLabs only copies the CannotStr that
        // InitCanEnter writes. The return value is ignored here.
        InitButtons();
        InitInfos();
        InitCanEnter();
        InitPic();
        InitLabs();
    }

    private void InitPic()
    {
        // One background texture is loaded into m_ALLBg[0] and shared by reference with the two
        // other backgrounds and both end-card backgrounds. Only m_AllBg tracks its load.
        m_AllBg = MyTxtResources.GetTmpPic("uipic/Caiquan/bg_z0010", m_ALLBg[0]);
        m_ALLBg[1].mainTexture = m_ALLBg[0].mainTexture;
        m_ALLBg[2].mainTexture = m_ALLBg[0].mainTexture;
        m_allEndPaibgTex[0].mainTexture = m_ALLBg[0].mainTexture;
        m_allEndPaibgTex[1].mainTexture = m_ALLBg[0].mainTexture;
        for (int i = 0; i < MAX_PAI_NUM; ++i)
        {
            // Card paths come from 7 + i, so i = 0, 1, 2 give bg_z007, bg_z008 and bg_z009.
            string str = string.Format("uipic/Caiquan/bg_z00{0}", 7 + i);

            m_AllPai[i] = MyTxtResources.GetTmpPic(str, m_AllHuaSeTex[i]);
        }
        for (int i = 0; i < 2; ++i)
        {
            // Result pictures use 11 + i with a shorter prefix, so i = 0 and 1 give bg_z011 and
            // bg_z012.
            string str = string.Format("uipic/Caiquan/bg_z0{0}", 11 + i);

            m_ResultBool[i] = MyTxtResources.GetTmpPic(str, m_SuccessAndFail[i]);
        }
        m_bBgLoad = MyTxtResources.GetTmpPic("uipic/Caiquan/bg_z006", m_bgTex);
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            // Each listener carries its index i, so one handler serves every button and switches
            // on that index.
            UIEventListener listener = UIEventListener.Get(m_allBtn[i], i);
            listener.onClickIndex += AllBtnClick;
        }
        for (int i = 0; i < MAX_PAI_NUM; ++i)
        {
            UIEventListener listener = UIEventListener.Get(m_allStartPai[i], i);
            listener.onClickIndex += AllPaiClick;
        }

        // The window opens on the start view with state 0. Other views keep their scene state
        // until a click or a result changes them.
        m_StartAndEnd[0].SetActive(true);
        m_allState[0].SetActive(true);
    }

    public bool InitCanEnter()
    {
        //单个Task;
        int iTaskNeed = IcCommonUIManager.Instance.m_iCaiquanNeed / 100000;
        // m_iCaiquanNeed packs two ids: the quotient by 100000 is the task id and the remainder is
        // the item id. For example, 700012345 gives task 7 and item 12345.
        int iNeedItem = IcCommonUIManager.Instance.m_iCaiquanNeed % 100000;
        CIsItem item = CGameWorld.GetItemManager().Search(iNeedItem);
        if (item == null)
        {
            return false;
        }
        string name = item.Name;
        // Only task slot 1 of m_nowTasks is compared with the required task.
        IcTask task = CGameWorld.GetTaskManager().m_nowTasks[1];
        if (task != null)
        {
            if (task.m_id == iTaskNeed)
            {
                CIsContainer PackageBag = CGameWorld.MainRole().GetBackPack();
                if (PackageBag == null)
                {
                    return false;
                }
                int iCaiquanItemNum = PackageBag.Count(iNeedItem);
                // The method returns true only when the required task is current and the bag holds
                // none of the item. Owning the item already, or any failed lookup, gives false.
                if (iCaiquanItemNum <= 0)
                {
                    CannotStr = string.Format("你还没有得到{0},请继续", name);
                    return true;
                }
                else
                {
                    CannotStr = string.Format("你已经得到{0}，不能再玩了", name);
                    return false;
                }
            }
            else
            {
                // When another task occupies the slot, the required task is looked up only to name
                // it in the message.
                IcTask task1 = CGameWorld.GetTaskManager().FindTask(iTaskNeed);
                if (task1 == null)
                {
                    return false;
                }
                CannotStr = string.Format("你还没有接取{0}任务，无法继续", task1.m_name);
                return false;
            }
        }
        return false;
    }

    private void InitLabs()
    {
        m_ShenyuCishulab.text = CannotStr;
    }

    //获取个人信息
    private void InitInfos()
    {
        //自己的头像&名字
        IcRoleInfo roleInfo = CGameWorld.MainRole().GetRoleInfo();
        if (roleInfo != null)
        {
            m_Iconspr.spriteName = roleInfo.IconSprite;
            m_IconLab.text = CGameWorld.MainRole().GetName();
        }
        //npc头像
        IcRoleInfo roleInfoNpc = CGameWorld.GetRoleManager().FindCreatureTP(NPC_ID);
        if (roleInfoNpc != null)
        {
            // The NPC portrait loads from the Servant folder using the creature's icon sprite
            // name. Its load flag goes to m_bloadIcon for OnDestroy.
            string str = string.Format("uipic/Servant/{0}", roleInfoNpc.IconSprite);

            m_bloadIcon = MyTxtResources.GetTmpPic(str, m_NpcIconTex);
            m_NpcIconLab.text = roleInfoNpc.GetName();
        }

        // The label keeps its scene text when the manager has no talk string.
        if (!string.IsNullOrEmpty(IcCommonUIManager.Instance.m_StrNpcTalk))
        {
            m_NpcTalkLab.text = IcCommonUIManager.Instance.m_StrNpcTalk;
        }
    }

    private void AllBtnClick(GameObject go, int index)
    {
        // Only indices 0 to 3 have an effect. Negative values, or values above 4, return here, and
        // 4 matches no case.
        if (go == null ||
            index < 0 ||
            index > MAX_BUTTON_NUM)
        {
            return;
        }
        switch (index)
        {
            case 0:
                // Start is refused unless InitCanEnter allows play, and CannotStr is pushed as a
                // message. The call also refreshes CannotStr.
                if (!InitCanEnter())
                {
                    IcMessageQueue.PushMessage(CannotStr);
                    break;
                }
                //判断是否使用钻石去开始
                m_bUserVipMoney = false;
                if (m_bUserVipMoney)
                {
                    int need = CGameWorld.MainRole().GetVipMoney();
                    if (need < 20)
                    {
                        IcMessageQueue.PushMessage("你没有足够的钻石");
                        break;
                    }
                }
                // Shows the start view in its choosing state and hides the pressed start button.
                m_StartAndEnd[0].SetActive(true);
                m_StartAndEnd[1].SetActive(false);

                m_allState[0].SetActive(false);
                m_allState[1].SetActive(true);

                m_allBtn[0].SetActive(false);
                // The countdown, and with it card picking, starts only if the countdown label is
                // active. Otherwise m_isStartDaoJishi stays false and AllPaiClick rejects every
                // pick.
                if (m_TimeDaojishi.gameObject.activeSelf)
                {
                    m_iMaxTime = 5;
                    m_TimeDaojishi.text = m_iMaxTime.ToString();
                    m_isStartDaoJishi = true;
                }
                break;
            case 1:
                // Retry uses the same eligibility check as the start button.
                if (!InitCanEnter())
                {
                    IcMessageQueue.PushMessage(CannotStr);
                    break;
                }
                //判断是否使用钻石去开始
                m_bUserVipMoney = false;
                if (m_bUserVipMoney)
                {
                    int need = CGameWorld.MainRole().GetVipMoney();
                    if (need < 20)
                    {
                        IcMessageQueue.PushMessage("你没有足够的钻石");
                        break;
                    }
                }
                m_StartAndEnd[0].SetActive(true);
                m_StartAndEnd[1].SetActive(false);

                m_allState[0].SetActive(false);
                m_allState[1].SetActive(true);

                // Hides the retry button itself. OpenAndClose shows it again for results other
                // than 0.
                m_allBtn[index].SetActive(false);
                if (m_TimeDaojishi.gameObject.activeSelf)
                {
                    m_iMaxTime = 5;
                    m_TimeDaojishi.text = m_iMaxTime.ToString();
                    m_isStartDaoJishi = true;
                }
                break;
            case 2: //清除
                // Returns the window to its starting layout without sending anything to the
                // server.
                Clear();
                break;
            case 3:  //关闭
                IcCommonUIManager.Instance.DeleteWindow("CaiquanActive", true);
                break;
        }
    }

    public void Clear()
    {
        // Leaves state 0 and buttons 0 and 3 visible and hides the rest. Button 3 is re-shown
        // after the loop because the loop hides every index above 0.
        m_StartAndEnd[0].SetActive(true);
        m_StartAndEnd[1].SetActive(false);
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (i == 0)
            {
                m_allState[i].SetActive(true);
                m_allBtn[i].SetActive(true);
                continue;
            }
            m_allState[i].SetActive(false);
            m_allBtn[i].SetActive(false);
        }
        m_allBtn[3].SetActive(true);

    }

    private void AllPaiClick(GameObject go, int index)
    {
        if (go == null ||
            index < 0 ||
            index > MAX_PAI_NUM)
        {
            return;
        }
        // Picks count only during a countdown. SetStartInfo clears the flag, so a second pick
        // before the next start is refused with a message.
        if (m_isStartDaoJishi)
        {
            // The card index is stored so ShowEndPai can draw it when the result arrives.
            m_iYourChooseNum = index;
            SetStartInfo();
        }
        else
        {
            IcMessageQueue.PushMessage("请先点击挑战按钮");
        }
    }

    //计时
    public void TimeDaoJiShi()
    {
        if (m_isStartDaoJishi)
        {
            // Each call counts down one step. Starting from 5, the fifth call reaches 0 and sends
            // the request even though no card was picked.
            m_iMaxTime--;
            m_TimeDaojishi.text = m_iMaxTime.ToString();
            if (m_iMaxTime <= 0)
            {
                //直接发送自己选的选项
                SetStartInfo();
                // After the automatic send the recorded choice becomes 0. ShowEndPai then draws
                // slot 0 from texture 2.
                m_iYourChooseNum = 0;
                m_isStartDaoJishi = false;
            }
        }
    }

    private void SetStartInfo()
    {
        // If the NPC role is not found, nothing is sent and m_isStartDaoJishi stays set, so the
        // countdown keeps running.
        IcRole npcRole = CGameWorld.GetRoleManager().GetTypeRole(NPC_ID);
        if (npcRole == null)
        {
            return;
        }

        long iRoleId = npcRole.m_iId;
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket sendpacket = net.BeginWrite();
            if (sendpacket != null)
            {
                // Packet layout: command id, script kind byte, NPC role id narrowed to int, then a
                // short. The short is 2 when m_bUserVipMoney is set and 1 otherwise.
                sendpacket.WriteShort(CmdDefine.c2r_run_script);//命令号                          
                sendpacket.WriteByte(CmdDefine.SCRIPT_NPC);
                sendpacket.WriteInt((int)iRoleId);
                //判断是不是用元宝开始
                if (m_bUserVipMoney)
                {
                    sendpacket.WriteShort(2);
                }
                else
                {
                    sendpacket.WriteShort(1);
                }
                net.Send(sendpacket);
            }
        }
        //关闭倒计时
        m_isStartDaoJishi = false;
    }

    //显示结果
    public void ShowResult(int index, int iNum)
    {
        // index is the result kind from 0 to 2, which picks the end state and the slot 1 card. A
        // non-zero iNum goes to IcShowGetAward.GetreadyOne together with 1.
        if (index < 0 ||
            index >= MAX_PAI_NUM)
        {
            return;
        }
        // Eligibility and the status label are recomputed from the current task and bag after each
        // result.
        InitCanEnter();
        InitLabs();
        OpenAndClose(index);
        if (iNum != 0)
        {
            IcShowGetAward.GetreadyOne(iNum, 1);
        }
    }

    private void OpenAndClose(int index, bool bshow = true)
    {
        if (index < 0 ||
            index > MAX_BUTTON_NUM)
        {
            return;
        }
        m_StartAndEnd[0].SetActive(false);
        m_StartAndEnd[1].SetActive(true);
        // Result 0 shows state 3 with reset button 2, which leads back to the start view through
        // Clear. Results 1 and 2 show state 2 with retry button 1.
        if (index == 0)
        {
            m_allState[1].SetActive(false);
            m_allState[2].SetActive(false);
            m_allState[3].SetActive(true);
            m_allBtn[2].SetActive(true);
        }
        else
        {
            m_allState[1].SetActive(false);
            m_allState[3].SetActive(false);
            m_allState[2].SetActive(true);
            m_allBtn[1].SetActive(true);
        }
        ShowEndPai(index);
    }

    private void ShowEndPai(int index)
    {
        // For choices 0 to 2, slot 0 shows m_AllHuaSeTex[2 - choice], so choices 0, 1 and 2 give
        // textures 2, 1 and 0. Slot 1 depends on the result kind.
        if (index < 0 ||
            index > MAX_PAI_NUM - 1)
        {
            return;
        }
        switch (index)
        {
            // Result 0: slot 1 is one texture index below slot 0, wrapping around. So texture 2
            // pairs with 1, 1 with 0, and 0 with 2.
            case 0:
                if (m_iYourChooseNum == 0)
                {
                    //石头
                    m_allEndPaiTex[0].mainTexture = m_AllHuaSeTex[2].mainTexture;
                    m_allEndPaiLab[0].text = "石头";
                    //剪刀
                    m_allEndPaiTex[1].mainTexture = m_AllHuaSeTex[1].mainTexture;
                    m_allEndPaiLab[1].text = "剪刀";
                }
                if (m_iYourChooseNum == 1)
                {
                    //剪刀
                    m_allEndPaiTex[0].mainTexture = m_AllHuaSeTex[1].mainTexture;
                    m_allEndPaiLab[0].text = "剪刀";
                    //布
                    m_allEndPaiTex[1].mainTexture = m_AllHuaSeTex[0].mainTexture;
                    m_allEndPaiLab[1].text = "布";
                }
                if (m_iYourChooseNum == 2)
                {
                    //布
                    m_allEndPaiTex[0].mainTexture = m_AllHuaSeTex[0].mainTexture;
                    m_allEndPaiLab[0].text = "布";
                    //石头
                    m_allEndPaiTex[1].mainTexture = m_AllHuaSeTex[2].mainTexture;
                    m_allEndPaiLab[1].text = "石头";
                }
                break;
            // Result 1: slot 1 is one texture index above slot 0, wrapping around. So texture 2
            // pairs with 0, 1 with 2, and 0 with 1.
            case 1:
                //失败
                if (m_iYourChooseNum == 0)
                {
                    //石头
                    m_allEndPaiTex[0].mainTexture = m_AllHuaSeTex[2].mainTexture;
                    m_allEndPaiLab[0].text = "石头";
                    //布
                    m_allEndPaiTex[1].mainTexture = m_AllHuaSeTex[0].mainTexture;
                    m_allEndPaiLab[1].text = "布";
                }
                if (m_iYourChooseNum == 1)
                {
                    //剪刀
                    m_allEndPaiTex[0].mainTexture = m_AllHuaSeTex[1].mainTexture;
                    m_allEndPaiLab[0].text = "剪刀";
                    //石头
                    m_allEndPaiTex[1].mainTexture = m_AllHuaSeTex[2].mainTexture;
                    m_allEndPaiLab[1].text = "石头";
                }
                if (m_iYourChooseNum == 2)
                {
                    //布
                    m_allEndPaiTex[0].mainTexture = m_AllHuaSeTex[0].mainTexture;
                    m_allEndPaiLab[0].text = "布";
                    //剪刀
                    m_allEndPaiTex[1].mainTexture = m_AllHuaSeTex[1].mainTexture;
                    m_allEndPaiLab[1].text = "剪刀";
                }
                break;
            // Result 2: both slots show the same texture and label.
            case 2:
                //平手
                if (m_iYourChooseNum == 0)
                {
                    //石头
                    m_allEndPaiTex[0].mainTexture = m_AllHuaSeTex[2].mainTexture;
                    m_allEndPaiLab[0].text = "石头";
                    //石头
                    m_allEndPaiTex[1].mainTexture = m_AllHuaSeTex[2].mainTexture;
                    m_allEndPaiLab[1].text = "石头";
                }
                if (m_iYourChooseNum == 1)
                {
                    //剪刀
                    m_allEndPaiTex[0].mainTexture = m_AllHuaSeTex[1].mainTexture;
                    m_allEndPaiLab[0].text = "剪刀";
                    //剪刀
                    m_allEndPaiTex[1].mainTexture = m_AllHuaSeTex[1].mainTexture;
                    m_allEndPaiLab[1].text = "剪刀";
                }
                if (m_iYourChooseNum == 2)
                {
                    //布
                    m_allEndPaiTex[0].mainTexture = m_AllHuaSeTex[0].mainTexture;
                    m_allEndPaiLab[0].text = "布";
                    //布
                    m_allEndPaiTex[1].mainTexture = m_AllHuaSeTex[0].mainTexture;
                    m_allEndPaiLab[1].text = "布";
                }
                break;
        }
    }

    void OnDestroy()
    {
        // Each texture is unloaded only when its load flag is false. The references are then
        // dropped so the destroyed window holds no textures.
        if (m_NpcIconTex != null)
        {
            if (!m_bloadIcon)
            {
                Resources.UnloadAsset(m_NpcIconTex.mainTexture);
            }
            m_NpcIconTex.mainTexture = null;
            m_NpcIconTex = null;
        }

        if (m_bgTex != null)
        {
            if (!m_bBgLoad)
            {
                Resources.UnloadAsset(m_bgTex.mainTexture);
            }
            m_bgTex.mainTexture = null;
            m_bgTex = null;
        }

        if (m_ALLBg[0] != null)
        {
            if (!m_AllBg)
            {
                Resources.UnloadAsset(m_ALLBg[0].mainTexture);
            }
            m_ALLBg[0].mainTexture = null;
            m_ALLBg[0] = null;
            // The shared background copies are cleared but not unloaded, because they point at the
            // texture already handled through m_ALLBg[0].
            m_ALLBg[1].mainTexture = null;
            m_ALLBg[1] = null;
            m_ALLBg[2].mainTexture = null;
            m_ALLBg[2] = null;
            m_allEndPaibgTex[0].mainTexture = null;
            m_allEndPaibgTex[0].mainTexture = null;
            m_allEndPaibgTex[1].mainTexture = null;
            m_allEndPaibgTex[1].mainTexture = null;
        }
        for (int i = 0; i < MAX_PAI_NUM; ++i)
        {
            if (!m_AllPai[i])
            {
                Resources.UnloadAsset(m_AllHuaSeTex[i].mainTexture);
                m_AllHuaSeTex[i].mainTexture = null;
                m_AllHuaSeTex[i] = null;
            }
        }

        for (int i = 0; i < 2; ++i)
        {
            if (!m_ResultBool[i])
            {
                Resources.UnloadAsset(m_SuccessAndFail[i].mainTexture);
            }
            m_SuccessAndFail[i].mainTexture = null;
            m_SuccessAndFail[i] = null;
        }

        // The end-card textures borrow from m_AllHuaSeTex and m_ALLBg[0], so they are cleared
        // without being unloaded.
        for (int i = 0; i < 2; ++i)
        {
            m_allEndPaiTex[i].mainTexture = null;
            m_allEndPaiTex[i] = null;
            m_allEndPaibgTex[i].mainTexture = null;
            m_allEndPaibgTex[i] = null;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
