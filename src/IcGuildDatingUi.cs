/*
 * Drives a guild hall window with four tabs (management, donation, construction and war
 * declaration) built from NGUI widgets. Start registers button listeners, records three
 * second-level prefab paths and starts a coroutine that loads them one after another through
 * IcLoaderAsset components. Each load callback stores its prefab, opens the tab named by
 * IcGuildDataManage.m_state and refreshes the contribution label. ClickEvent hides every sub
 * panel, then shows and fills the one for the chosen tab, creating the donation, announcement and
 * management panels lazily from the loaded prefabs. The public Update and Show methods let other
 * code refresh what is shown. OnDestroy removes listeners, unloads the loaders' bundles and
 * releases the pictures loaded through MyTxtResources.GetTmpPic, using the flags recorded when
 * each was loaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;


public class IcGuildDatingUi : MonoBehaviour 
{

    /// <summary>
    /// Number of top tab buttons in m_oAllBtns. It also sizes the construction loop as
    /// MAX_BUTTON_NUM * 2 - 1 = 7 rows, and its last index, 3, is the war-declaration tab that
    /// XuanZhanBack reopens.
    /// </summary>
    public const int MAX_BUTTON_NUM = 4;//按钮个数
    /// <summary>
    /// Number of second-level prefabs loaded at start. It sizes m_loader and m_SecondOperateObjs
    /// and bounds the loading coroutine.
    /// </summary>
    public const int MAX_LEVEL_TWO_NUM = 3;
    /// <summary>
    /// Number of management-panel buttons. Each slot in m_oGuanliBtns matches the GuanliBtn_Type
    /// value with the same number.
    /// </summary>
    public const int MAX_GUANLIBTN_NUM = 7;

    /// <summary>
    /// Values are the click indices registered by InitGuanliBtns, so this order must match the
    /// order of m_oGuanliBtns. Index 5 is the modify button whose visibility SetGongGaoPerformance
    /// toggles.
    /// </summary>
    private enum GuanliBtn_Type
    {
        Miaosu = 0, //描述
        Gonggao = 1,//公告
        Paihang = 2,//排行
        BT_ModifyGgSure = 3,
        BT_ModifyGgCancle = 4,
        BT_Modify = 5,
        BT_TuiHui=6,//退会
        Max,
    }



	#region 界面信息

    /// <summary>
    /// ClickEvent ignores a click whose index equals this value. It starts at Max.
    /// </summary>
    [SerializeField]
    public ButtonType m_NowType = ButtonType.Max;
    [SerializeField]
    private GameObject[] m_oAllBtns = new GameObject[MAX_BUTTON_NUM];

    [SerializeField]
    private GameObject m_RuleBtns;

    [SerializeField]
    private GameObject m_CloseBtns;

    [SerializeField]
    private GameObject m_Bgeffect;

    public GameObject m_Zezhao;

    [SerializeField]
    private GameObject m_classifyPanel;

    [SerializeField]
    private UILabel m_Gongxian;

    /// <summary>
    /// Index of the last tab chosen. RuleClick adds RULE_ADD_NUM to it to pick a rule script.
    /// </summary>
    private int m_iRuleId = 0;
	#endregion


    [SerializeField] 
    private UILabel m_FightEndLab;

    #region 管理界面



    [SerializeField]
    private UITexture m_GuanliTiTex;

    [SerializeField]
    private GameObject[] m_oGuanliBtns = new GameObject[MAX_GUANLIBTN_NUM];

    /// <summary>
    /// One flag per management button, holding the value GetTmpPic returned in SetPic. OnDestroy
    /// reads it to decide whether to unload that button's picture.
    /// </summary>
    bool[] m_bloadingBgUpdate = new bool[MAX_GUANLIBTN_NUM];


    /// <summary>
    /// Same kind of flag, for the title picture.
    /// </summary>
    bool m_bloadTit = false;

    /// <summary>
    /// Donation panel instance. It is created from m_SecondOperateObjs[0] the first time tab 1
    /// opens, and reused afterwards.
    /// </summary>
    private IcGuildJuanXianUI m_juanxianUi = null;


    public string GUILD_JUANXIAN_PATH = "ui/window/myguildpanel/guild_juanxian.prefab";
    public string GUILD_GONGGAOUI_PATH = "ui/window/myguildpanel/guild_gonggaoUI.prefab";
    public string GUILD_MIAOSHU_PATH = "ui/window/myguildpanel/guild_guanliUI.prefab";

    /// <summary>
    /// Zero-based page of the war-declaration list. It is reset to 0 when the war tab opens and
    /// advanced by GetMoreGuildFight.
    /// </summary>
    public int m_ipage = 0;

    /// <summary>
    /// Pools of created list items. Items are reused by index and only added when the pool is
    /// shorter than needed.
    /// </summary>
    List<CconstructionInfo> m_oConstructionList = new List<CconstructionInfo>();
    List<CGuildFightItem> m_oCGuildFightList = new List<CGuildFightItem>();
    /// <summary>
    /// Maps a loader slot to a prefab path: 0 is donation, 1 is announcement and 2 is management
    /// description. The same keys index m_loader and m_SecondOperateObjs.
    /// </summary>
    Dictionary<int, string> m_PerfabPath = new Dictionary<int, string>();

    /// <summary>
    /// Only one load runs at a time. m_loaderType holds the slot whose callback is pending, and
    /// finishied stays false until EntityLoaded stores the result.
    /// </summary>
    IcLoaderAsset[] m_loader = new IcLoaderAsset[MAX_LEVEL_TWO_NUM];
    int m_loaderType = -1;
    bool finishied = true;

    GameObject[] m_SecondOperateObjs = new GameObject[MAX_LEVEL_TWO_NUM];

    [SerializeField]
    private GameObject m_guanli;

    [SerializeField]
    private UILabel m_GuildName;

    [SerializeField]
    private UILabel m_Guildlvl;

    [SerializeField]
    private UILabel m_GuildRanking;

    [SerializeField]
    private UIInput m_input;

    [SerializeField]
    private GameObject m_gongGaoPanel;

    [SerializeField]
    private UILabel m_guildGongGao;
    /// <summary>
    /// Both are created by GuanlBtnClick from prefab slots 2 and 1. UpdateRiZhi, UpdateAutoAdd and
    /// UpdateXuanYan forward to them.
    /// </summary>
    private IcGuildGuanLiUI m_GuanlUi;
    private IcGuildGongGaoUI m_GongGaoUi;


    #endregion

    #region 建设界面
    [SerializeField]
    private GameObject m_JianshePanel;

    [SerializeField]
    private UIGrid m_JiansheGrid;

    [SerializeField]
    private CconstructionInfo m_Model;

    #endregion

    #region 宣战界面

    [SerializeField]
    private GameObject m_XuanzhanUi;

    [SerializeField]
    private CGuildFightItem m_ModelXuanzhan;

    [SerializeField]
    private UIGrid m_XuanzhanGrid;

    [SerializeField]
    private GameObject m_BXuanzhanPlane;

    [SerializeField]
    private UILabel m_XuanZhanGuildLab;

    [SerializeField]
    private UILabel m_BXuanZhanGuildLab;

    [SerializeField]
    private UITexture m_XuanzhanGuildIcon;

    [SerializeField]
    private UITexture m_BXuanzhanGuildIcon;

    [SerializeField]
    private GameObject m_GointoBtn;

    [SerializeField]
    private GameObject m_MianzhanUseBtn;

    [SerializeField]
    private GameObject m_GuildYaYunBtn;

    [SerializeField]
    private UILabel m_iMianzhanTimeLab;

    [SerializeField]
    private UILabel m_StartTime;

    [SerializeField]
    private UITexture m_bgleft;

    [SerializeField]
    private UITexture m_bgright;

    [SerializeField]
    private UITexture m_bgVs;


    /// <summary>
    /// Flags returned by GetTmpPic for the war panel textures, read by OnDestroy. m_bloadBg covers
    /// both side backgrounds because the right one reuses the left one's texture.
    /// </summary>
    bool m_bloadxuanzhanIcon;
    bool m_bloadBxuanzhanIcon;
    bool m_bloadBg;
    bool m_bloadVs;
    #endregion

    /// <summary>
    /// Set only by ShowTimeDaoJiShi, which makes it true once the countdown hour goes negative.
    /// IntoClick refuses entry while it is false.
    /// </summary>
    bool m_bOpenGuildfight = false;

	#region 帮会前端信息
    /// <summary>
    /// Write-only setter; it does nothing when the label is not assigned.
    /// </summary>
    private string GuildGongGao { set { if (m_guildGongGao != null)m_guildGongGao.text = value; } }

    #endregion


    #region 系统

    /// <summary>
    /// Order matters here. The listeners and the path dictionary must exist before the loader
    /// coroutine starts, because each finished load selects a tab through ClickEvent. Initlanguage
    /// runs after SetPic and overwrites the truce button label that SetPic sets.
    /// </summary>
    void Start ()
    {

        InitButtons();

        InitGuanliBtns();

        SetDictionaryPath();

        StartCoroutine(SetTwoLevelPanel());

        SetPic();

        Initlanguage();
        m_ipage = 0;
	}

    /// <summary>
    /// Fills static label texts from the Language table. Children are found by fixed hierarchy
    /// names such as "Attack/Labs", so renaming them in the prefab breaks this method.
    /// </summary>
    void Initlanguage()
    {
        GameObject gonggaolab = m_guildGongGao.transform.parent.FindChild("gonggao 1").gameObject;
        gonggaolab.GetComponent<UILabel>().text = Language.Get("TextGuildAd");

        m_RuleBtns.GetComponent<UILabel>().text = Language.Get("TextBtnRules");
        // Management buttons 3, 4 and 6 are confirm, cancel and leave-guild, matching
        // GuanliBtn_Type.
        m_oGuanliBtns[3].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("OK");
        m_oGuanliBtns[4].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Cancel");
        m_oGuanliBtns[6].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("ReturnGuild");
        m_MianzhanUseBtn.GetComponent<UILabel>().text = Language.Get("BtnGuildUseNoBattleItem");
        m_BXuanzhanPlane.transform.FindChild("Attack/Labs").GetComponent<UILabel>().text = Language.Get("GuildFightAttack");
        m_BXuanzhanPlane.transform.FindChild("defance/Labs").GetComponent<UILabel>().text = Language.Get("GuildFightDefence");
        m_BXuanzhanPlane.transform.FindChild("infos/Labs (1)").GetComponent<UILabel>().text = Language.Get("GuildFightTime");

        m_GointoBtn.GetComponent<UILabel>().text = Language.Get("GuildDuoChengInto");

        m_GuildYaYunBtn.GetComponent<UILabel>().text = Language.Get("GuildInfo_1");
        
    }

    /// <summary>
    /// Each tab button registers with its own index, so ClickEvent receives which tab was pressed.
    /// The rule, close and war buttons use -1 and plain onClick.
    /// </summary>
    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            UIEventListener.Get(m_oAllBtns[i], i).onClickIndex += ClickEvent;
        }
        UIEventListener.Get(m_RuleBtns, -1).onClick += RuleClick;
        UIEventListener.Get(m_CloseBtns, -1).onClick += CloseClick;

        UIEventListener.Get(m_GointoBtn, -1).onClick += IntoClick;

        UIEventListener.Get(m_MianzhanUseBtn, -1).onClick += UseMianzhanClick;

        UIEventListener.Get(m_GuildYaYunBtn, -1).onClick += GuildYaYunClick;
    }

    /// <summary>
    /// Each management button that has a UITexture gets picture bg_00N, where N = 3 + slot. For
    /// example, slot 0 uses bg_003 and slot 6 uses bg_009. Buttons without a UITexture are skipped.
    /// </summary>
    void SetPic()
    {
        for (int i = 0; i < MAX_GUANLIBTN_NUM; i++)
        {
            UITexture tex = m_oGuanliBtns[i].GetComponent<UITexture>();
            if (tex == null)
            {
                continue;
            }
            string path = string.Format("uipic/Guild/bg_00{0}", (3+i));
            m_bloadingBgUpdate[i]=MyTxtResources.GetTmpPic(path, tex);
        }

        m_bloadTit = MyTxtResources.GetTmpPic("uipic/Active/bg_024", m_GuanliTiTex);

        m_MianzhanUseBtn.GetComponent<UILabel>().text = Language.Get("UseMianzhanLing");

    }

    /// <summary>
    /// Tears down in three steps. It removes the tab, rule and close listeners, unloads the
    /// second-level bundles through DestroyPanel, then releases each picture and clears the
    /// references.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            UIEventListener.Get(m_oAllBtns[i], i).onClickIndex -= ClickEvent;
        }
        UIEventListener.Get(m_RuleBtns, -1).onClick -= RuleClick;
        UIEventListener.Get(m_CloseBtns, -1).onClick -= CloseClick;
        DestroyPanel();

        
        for (int j = 0; j < MAX_GUANLIBTN_NUM; j++) 
        {
            UITexture tex = m_oGuanliBtns[j].GetComponent<UITexture>();
            if (tex == null)
            {
                continue;
            }
            // Only a picture that GetTmpPic loaded from Resources (it returned false) is unloaded.
            if (!m_bloadingBgUpdate[j])
            {
                Resources.UnloadAsset(tex.mainTexture);
            }
            tex.mainTexture = null;
            m_oGuanliBtns[j] = null;
        }

        if (m_GuanliTiTex != null)
        {
            if (!m_bloadTit)
            {
                Resources.UnloadAsset(m_GuanliTiTex.mainTexture);
            }
            m_GuanliTiTex.mainTexture = null;
            m_GuanliTiTex = null;
        }

        if (m_XuanzhanGuildIcon != null)
        {
            if (!m_bloadxuanzhanIcon)
            {
                Resources.UnloadAsset(m_XuanzhanGuildIcon.mainTexture);
            }
            m_XuanzhanGuildIcon.mainTexture = null;
            m_XuanzhanGuildIcon = null;
        }

        if (m_BXuanzhanGuildIcon != null)
        {
            if (!m_bloadBxuanzhanIcon)
            {
                Resources.UnloadAsset(m_BXuanzhanGuildIcon.mainTexture);
            }
            m_BXuanzhanGuildIcon.mainTexture = null;
            m_BXuanzhanGuildIcon = null;
        }
        if (m_bgVs != null)
        {
            if (!m_bloadVs)
            {
                Resources.UnloadAsset(m_bgVs.mainTexture);
            }
            m_bgVs.mainTexture =null;
            m_bgVs = null;
        }

        // The two backgrounds share one texture, so both fall under the single m_bloadBg flag.
        // They are handled only when both references still exist.
        if (m_bgleft != null && m_bgright!=null)
        {
            if (!m_bloadBg)
            {
                Resources.UnloadAsset(m_bgleft.mainTexture);
                Resources.UnloadAsset(m_bgright.mainTexture);
            }
            m_bgleft.mainTexture = null;
            m_bgleft = null;

            m_bgright.mainTexture = null;
            m_bgright = null;
        }

        m_oConstructionList = null;
        m_oCGuildFightList = null;
    }

    /// <summary>
    /// Keys are the loader slots. Calling this twice would throw, because Dictionary.Add rejects
    /// duplicate keys.
    /// </summary>
    void SetDictionaryPath() 
    {
        m_PerfabPath.Add(0, GUILD_JUANXIAN_PATH);
        m_PerfabPath.Add(1, GUILD_GONGGAOUI_PATH);
        m_PerfabPath.Add(2, GUILD_MIAOSHU_PATH);
    }

    /// <summary>
    ///设置二级面板图
    /// </summary>
    /// <returns></returns>
    IEnumerator SetTwoLevelPanel() 
    {
        // Loads the prefabs in key order, one at a time. Trace: slot 0 starts and finishied
        // becomes false. The coroutine then yields each frame until EntityLoaded sets finishied to
        // true, starts slot 1 the same way, and ends after slot 2 has been started.
        int index = 0;
        while (index < MAX_LEVEL_TWO_NUM)
        {
            while (finishied)
            {
                string path = null;
                if (m_PerfabPath.TryGetValue(index, out path))
                {
                    finishied = false;
                    m_loaderType = index;
                    // Each loader is its own component on the classify panel, so DestroyPanel can
                    // unload each bundle separately.
                    m_loader[index] = m_classifyPanel.AddComponent<IcLoaderAsset>();
                    m_loader[index].SetAssetPath(path, "prefab");
                    m_loader[index].SetLoadedCallback(EntityLoaded);
                    m_loader[index].StartLoad();
                    index++;
                }
                yield return 0;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Stores the loaded prefab in the slot recorded when its load started, then frees the
    /// coroutine for the next load. StartClickBtn runs after every load. Once the first call has
    /// selected a tab, later calls hit ClickEvent's same-tab check and change nothing.
    /// </summary>
    void EntityLoaded(UnityEngine.Object asset) 
    {
        m_SecondOperateObjs[m_loaderType] = asset as GameObject;
        finishied = true;
		StartClickBtn();
        GetGongxian();
    }

    /// <summary>
    /// Picks the opening tab from IcGuildDataManage.m_state. Jianzhu maps to button 2 and xuanzhan
    /// to button 3. Any other state selects nothing.
    /// </summary>
    void StartClickBtn()
    {
        switch(IcGuildDataManage.m_state)
        {
            case IcGuildDataManage.OpenDatingUi.Dating_guanli:
                {
                    ClickEvent(m_oAllBtns[0], 0);
                }
                break;
            case IcGuildDataManage.OpenDatingUi.Dating_Juanxian:
                {
                    ClickEvent(m_oAllBtns[1], 1);
                }
                break;
            case IcGuildDataManage.OpenDatingUi.Dating_xuanzhan:
                {
                    ClickEvent(m_oAllBtns[3], 3);
                }
                break;
            case IcGuildDataManage.OpenDatingUi.Dating_jianzhu:
                {
                    ClickEvent(m_oAllBtns[2], 2);
                }
                break;
        }
    }

    /// <summary>
    /// Shows the player's saved contribution attribute, formatted with separators.
    /// </summary>
    void GetGongxian()
    {
        m_Gongxian.text = CRoleDefine.GetNumBySeparator(CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_GongXian)).ToString();
    }

    /// <summary>
    /// Calls UnloadAssetBundle(true) on each loader and clears its slot. Empty slots are skipped.
    /// </summary>
    void DestroyPanel()
    {
        for (int i = 0; i < MAX_LEVEL_TWO_NUM; i++)
        {
            if (m_loader[i] != null)
            {
                m_loader[i].UnloadAssetBundle(true);
                m_loader[i] = null;
            }
        }
    }

    /// <summary>
    /// Destroys the whole window, then tells the parent guild panel to hide its mask and refresh
    /// its announcement. A null sender is ignored, and YaYunBack reuses this method by passing the
    /// close button.
    /// </summary>
    void CloseClick(GameObject go)
    {
        if (null == go)
        {
            return;
        }

        CUtil.Destroy(this.gameObject);
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
            IcCommonUIManager.Instance.MyGuildPanelManage.SetGonggaoAgain();

        }
        return;
    }

    /// <summary>
    /// Runs the rule script for the current tab. The id is the tab index plus RULE_ADD_NUM, so tab
    /// 0 opens otherdata/lua/rule/22 and tab 3 opens rule/25.
    /// </summary>
    void RuleClick(GameObject go)
    {
        if (null == go)
        {
            return;
        }
        
        int id = m_iRuleId + RULE_ADD_NUM;
        
        IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}",id));
    }

    int RULE_ADD_NUM = 22;


    /// <summary>
    /// Switches tab. It ignores a null sender, a negative index or the tab already shown. It then
    /// moves the highlight effect under the pressed button, hides all sub panels, restyles the tab
    /// labels and fills the panel for the index. If the parent guild panel manager is missing, the
    /// tab is marked selected but no panel is shown.
    /// </summary>
    void ClickEvent(GameObject go, int index)
    {
        if (null == go || index < 0 || index > MAX_BUTTON_NUM)
        {
            return;
        }

        if (m_NowType == (ButtonType)index)
        {
            return;
        }
        // Set before any panel work. A tab that returns early below still counts as selected, so a
        // repeat click on it is ignored.
        m_NowType = (ButtonType)index;
        m_Bgeffect.transform.parent = go.transform;
        m_Bgeffect.transform.localPosition = Vector3.zero;
        ClearClassPlane();
        for (int i=0;i<MAX_BUTTON_NUM;i++)
        {
            if (m_oAllBtns[i] != null)
            {
                UILabel lab = m_oAllBtns[i].GetComponent<UILabel>();
                if (lab != null)
                {
                    // The selected label is white at size 24; the others are gray at size 22.
                    lab.color = (i == index ? Color.white : Color.gray);
                    lab.fontSize = (i == index ? 24 : 22);
                }
            }
        }

        if (IcCommonUIManager.Instance.MyGuildPanelManage == null)
        {
            return;
            
        }

        // The contribution display is shown for every tab and hidden again only for the war tab.
        m_Gongxian.transform.parent.gameObject.SetActive(true);

        m_iRuleId = index;
        switch (index)
        {
            case 0:
                {
                    //管理界面

                    m_guanli.SetActive(true);
                    InitGuanliInfo();
                    SetGongGao();
                    SetGongGaoPerformance();
                }
                break;
            case 1:
                {
                    //捐献界面
                    if (m_juanxianUi == null && m_SecondOperateObjs[0] != null)
                    {
                        GameObject objjuan = CUtil.AddChild(m_classifyPanel, m_SecondOperateObjs[0]);
                        m_juanxianUi = objjuan.GetComponent<IcGuildJuanXianUI>();
                    }
                    if (m_juanxianUi != null)
                    {
                        m_juanxianUi.gameObject.SetActive(true);
                    }
                }
                break;
            case 2:
                {
                    //建设界面
                    m_JianshePanel.SetActive(true);
                    UpdateJiansheInfo();
                }
                break;
            case 3:
                {
                    //宣战界面
                    m_Gongxian.transform.parent.gameObject.SetActive(false);
                    // Server time is checked in this order. From 20:00 with fight state 0 the list
                    // is closed. From 20:30 it is closed for any state. With state 0 from 18:00,
                    // registration is over. Otherwise state 0 opens the list and any other state
                    // shows the versus panel. For example, 19:10 with state 0 shows the
                    // no-registration text, and 17:00 with state 0 opens the list at page 0.
                    DateTime ntime = CGameWorld.GetApp().GetServerTime();
                    int nhour = ntime.Hour;
                    int nminter = ntime.Minute;

                    if (nhour >= 20 && CGameWorld.GetGuildDataManage().GetMyGuildData().m_iFightState == 0)
                    {
                        m_FightEndLab.gameObject.SetActive(true);
                        m_FightEndLab.text = Language.Get("GuildFightTimeEnd");
                        return;
                    }

                    if (nhour > 20 || (nhour == 20 && nminter >= 30))
                    {
                        m_FightEndLab.gameObject.SetActive(true);
                        m_FightEndLab.text = Language.Get("GuildFightTimeEnd");
                        return;
                    }

                    stMyGuildData BpcataData = CGameWorld.GetGuildDataManage().GetMyGuildData();

                    if (BpcataData == null)
                        return;

                    int nFightState = BpcataData.m_iFightState;

                    if (nFightState == 0)
                    {
                        if (nhour >= 18)
                        {
                            m_FightEndLab.gameObject.SetActive(true);
                            m_FightEndLab.text = Language.Get("GuildFightNoBaoming");
                            return;
                        }

                        m_ipage = 0;

                        // Springs the list panel back to position zero before showing it. Without
                        // a SpringPanel the tab stays empty.
                        SpringPanel panel = m_XuanzhanUi.GetComponent<SpringPanel>();
                        if (panel == null)
                            return;
                        panel.target = Vector3.zero;
                        panel.enabled = true;
                        m_XuanzhanUi.SetActive(true);
                        RequestXuanzhanList(m_ipage);
                        ShowMianzhanBtnAndLab();
                    }
                    else
                    {
                        m_BXuanzhanPlane.SetActive(true);
                        ShowXuanzhanSuccess();
                    }
                }
                break;

        }
    }

    /// <summary>
    /// Shows the truce button. The truce end time is shown only while m_iMianZhanTime is later than
    /// the server time; otherwise the label is cleared.
    /// </summary>
    void ShowMianzhanBtnAndLab()
    {
        stMyGuildData BpcataData = CGameWorld.GetGuildDataManage().GetMyGuildData();

        if (BpcataData == null)
            return;
        m_MianzhanUseBtn.SetActive(true);

        if (BpcataData.m_iMianZhanTime > CGameWorld.GetApp().serverTime)
        {
            string strTime = CUtil.GetFromYearMonthAndOtherTimeum(BpcataData.m_iMianZhanTime);
            m_iMianzhanTimeLab.text = string.Format(Language.Get("MianzhanEndTime"), strTime);
        }
        else
        {
            m_iMianzhanTimeLab.text = string.Empty;
        }
    }

    //清除掉二级面板
    void ClearClassPlane()
    {
        if (m_juanxianUi != null)
        {
            m_juanxianUi.gameObject.SetActive(false);
        }

        if (m_guanli != null)
        {
            m_guanli.SetActive(false);
        }

        if (m_JianshePanel != null)
        {
            m_JianshePanel.SetActive(false);
        }

        if (m_XuanzhanUi != null)
        {
            m_XuanzhanUi.SetActive(false);
        }

        if (m_BXuanzhanPlane != null)
        {
            m_BXuanzhanPlane.SetActive(false);
        }

        if (m_FightEndLab != null)
        {
            m_FightEndLab.gameObject.SetActive(false);
        }

        m_MianzhanUseBtn.SetActive(false);

        m_GuildYaYunBtn.SetActive(false);
    }

    /// <summary>
    /// Refreshes the donation panel only while it is active. The contribution label is refreshed in
    /// every case.
    /// </summary>
    public void UpdateInfo()
    {
        if (m_juanxianUi != null&&m_juanxianUi.gameObject.activeSelf)
        {
            m_juanxianUi.Refresh();
        }
        
        GetGongxian();
    }

    public void UpdateGonggao()
    {
        UpdateNewGongGao();
    }

    /// <summary>
    /// Precondition: m_GongGaoUi and m_GuanlUi are assigned only by GuanlBtnClick, so the matching
    /// management button must have been pressed first.
    /// </summary>
    public void UpdateRiZhi(StringBuilder str, int iLastT)
    {
        m_GongGaoUi.UpdateRiZhi(str, iLastT);
    }

    public void UpdateAutoAdd()
    {
        m_GuanlUi.UpdateAutoAdd();
    }

    public void UpdateXuanYan()
    {
        m_GuanlUi.UpdateXuanYan();
    }

    public void UpdateJianshe()
    {
        UpdateJiansheInfo();
        GetGongxian();
    }

    #endregion

    #region 管理界面信息


    /// <summary>
    /// Registers each management button with its slot number as index. GuanlBtnClick casts that
    /// index to GuanliBtn_Type.
    /// </summary>
    void InitGuanliBtns()
    {
        for (int i = 0; i < MAX_GUANLIBTN_NUM; i++)
        {
            UIEventListener.Get(m_oGuanliBtns[i].gameObject, i).onClickIndex += GuanlBtnClick;   
        }
    }

    /// <summary>
    /// Asks for guild support after three checks in order. Guild level m_iJZInfo[0] must be at
    /// least 5. The player's post must have the Guild_Xuanzhan power. IsGuildAttr(2,
    /// GUILD_VALUE_CONFIG_MIANZHAN) must be false. Each failed check pushes its own tip; otherwise
    /// a confirm box opens, and SureTo sends the request.
    /// </summary>
    void GuildYaYunClick(GameObject go)
    {
        stMyGuildData BcProData = CGameWorld.GetGuildDataManage().GetMyGuildData();

        if (BcProData == null)
            return;

        int guildLevel = BcProData.m_iJZInfo[0];

        if(guildLevel<5)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_GuildInfo_1"));
            return;
        }

        if (!CGameWorld.GetGuildDataManage().BcanUsePower(CGameWorld.MainRole().m_iGuildZhiWei, EGuildPower.Guild_Xuanzhan))
        {
            IcMessageQueue.PushMessage(Language.Get("POSTION_INSUFFICIENT"));
            return;
        }
        if (BcProData.IsGuildAttr(2, IcGuildDataManage.GUILD_VALUE_CONFIG_MIANZHAN))
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_GuildInfo_2"));
            return;
        }

        IcMessageBox.ShowMessage(Language.Get("Tips_GuildInfo_3"), Language.Get("OK"), Language.Get("Cancel"), SureTo);
    }

    void SureTo(object[] args)
    {
        CGameWorld.GetGuildDataManage().SetYaYunReq();

    }

    /// <summary>
    /// Raises the hall mask on the parent panel before handling any management button, then
    /// dispatches by GuanliBtn_Type.
    /// </summary>
    void GuanlBtnClick(GameObject go, int index)
    {
        if (null == go || index < 0 || index > MAX_GUANLIBTN_NUM)
        {
            return;
        }
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.SetDatingZeZhao(true);
        }
        GuanliBtn_Type guantp = (GuanliBtn_Type)index;
        switch (guantp)
        {
            case GuanliBtn_Type.Miaosu:
                {
                    // Slot 2 holds the management description prefab. The instance is created once
                    // and re-initialised each time it is shown.
                    if (m_GuanlUi  == null && m_SecondOperateObjs[2] != null)
                    {
                        GameObject objGuanli = CUtil.AddChild(m_classifyPanel, m_SecondOperateObjs[2]);
                        m_GuanlUi = objGuanli.GetComponent<IcGuildGuanLiUI>();
                    }
                    if (m_GuanlUi != null)
                    {
                        m_GuanlUi.gameObject.SetActive(true);
                        m_GuanlUi.InitStartInfo();
                    }
                }
                break;
            case GuanliBtn_Type.Gonggao:
                {
                    if (m_GongGaoUi == null && m_SecondOperateObjs[1] != null)
                    {
                        GameObject objGuanli = CUtil.AddChild(m_classifyPanel, m_SecondOperateObjs[1]);
                        m_GongGaoUi = objGuanli.GetComponent<IcGuildGongGaoUI>();
                    }
                    m_GongGaoUi.gameObject.SetActive(true);
                    m_GongGaoUi.InitStartInfo();
                }
                break;
            case GuanliBtn_Type.Paihang:
                {
                    // Opens the ranking window, then sets the ranking manager's static selection.
                    CGameWorld.GetUIManager().AddWindow("rankingpanel", 0.0f, false);
                    IcRankingPanelManage.m_iOldRankIndex = 4;
                    IcRankingPanelManage.m_bShowMianCity = true;
                }
                break;
            case GuanliBtn_Type.BT_ModifyGgSure:
                {
                    // The announcement is sent only when it passes CheckInputEffective. The edit
                    // panel closes later, in UpdateNewGongGao.
                    if (m_input != null && CheckInputEffective(m_input.value))
                    {
                        CGameWorld.GetGuildDataManage().LookModifyGuildGongGao(m_input.value);

                    }
                }
                break;
            case GuanliBtn_Type.BT_ModifyGgCancle:
                {
                    if (m_gongGaoPanel != null)
                    {
                        m_gongGaoPanel.SetActive(false);
                    }
                }
                break;
            case GuanliBtn_Type.BT_Modify:
                {
                    if (m_gongGaoPanel != null)
                    {
                        m_gongGaoPanel.SetActive(true);
                        if (m_input != null)
                        {
                            OnInitGongGaoInputDefault();
                        }
                    }
                }
                break;
            case GuanliBtn_Type.BT_TuiHui:
                {
                    CGameWorld.GetGuildDataManage().TuiChuGuild();
                }
                break;
        }
    }

    /// <summary>
    /// Clears the input and shows the size hint as placeholder text.
    /// </summary>
    void OnInitGongGaoInputDefault() 
    {
        m_input.value = string.Empty;
        m_input.defaultText = Language.Get("Text_CantMoreThan64Size");        
    }

    /// <summary>
    /// Validates a new announcement in four steps. The post must have the Guild_Gonggao power, and
    /// the text must be non-empty. Its byte count must be at most 64, and it must pass the
    /// forbidden-word check. Each failure pushes its own message and returns false.
    /// </summary>
    bool CheckInputEffective(string str)
    {
        if (!CGameWorld.GetGuildDataManage().BcanUsePower(CGameWorld.MainRole().m_iGuildZhiWei, EGuildPower.Guild_Gonggao))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildGongGaoModifyOnlyHuiZhang"));
            return false;
        }
        if (string.IsNullOrEmpty(str))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildTextInputGongGao"));
            return false;
        }
        // The string is encoded with Encoding.Default, decoded as gb2312, and the result is
        // measured again with Encoding.Default. The forbidden-word check below still uses the
        // original string.
        System.Text.Encoding uni = System.Text.Encoding.GetEncoding("gb2312");
        byte[] gives = System.Text.Encoding.Default.GetBytes(str);
        string newstr = uni.GetString(gives);

        if (System.Text.Encoding.Default.GetByteCount(newstr) > 64)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("GuildTextNumOver"), 64));
            return false;
        }

        if (!CForbidName.CheckForbidName(str))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildGongGaoContainIllegal"));
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// An empty announcement is replaced by a prompt text.
    /// </summary>
    void SetGongGao()
    {
        stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (data != null)
        {
            GuildGongGao = data.m_iGongGao;
            if (string.IsNullOrEmpty(data.m_iGongGao))
            {
                GuildGongGao = Language.Get("PleaseEnterTheContent");
            }
        }
     }

    /// <summary>
    /// Modify button slot 5 is shown only when the player's post has the Guild_Gonggao power.
    /// </summary>
    void SetGongGaoPerformance()
    {
        if (m_oGuanliBtns[5] == null)
        {
            return;
        }
        int zhiwei = CGameWorld.MainRole().m_iGuildZhiWei;
        if (CGameWorld.GetGuildDataManage().BcanUsePower(zhiwei, EGuildPower.Guild_Gonggao))
        {
            m_oGuanliBtns[5].SetActive(true);
        }
        else 
        {
            m_oGuanliBtns[5].SetActive(false);
        }
    }
    /// <summary>
    /// 公告改变
    /// </summary>
    public void UpdateNewGongGao()
    {
        // Unlike SetGongGao, an empty announcement is shown as is, without the prompt. The edit
        // panel is closed after any update.
        stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (data != null)
        {
            GuildGongGao = data.m_iGongGao;
            
        }
        if (m_gongGaoPanel != null)
        {
            m_gongGaoPanel.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化帮会管理数据
    /// </summary>
    void InitGuanliInfo()
    {
        // The level comes from m_iJZInfo[0], the same slot GuildYaYunClick checks. This method
        // also shows the support button.
        stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (data == null)
            return;
        
        m_GuildYaYunBtn.SetActive(true);

        string bangName = CGameWorld.MainRole().guildName;

        int guildLvl = data.m_iJZInfo[0];

        int iRanking = data.m_iGuildPaiHangIndex;

        m_GuildName.text = string.Format("{0}：{1}", GetColStr(Language.Get("GuildName")), bangName);
        m_Guildlvl.text = string.Format("{0}：{1}", GetColStr(Language.Get("ROLE_ATTR_22")), guildLvl);
        m_GuildRanking.text = string.Format("{0}：{1}", GetColStr(Language.Get("Ranking")), iRanking);
    }

    /// <summary>
    /// Wraps the text in the fixed tan color (206, 176, 137) out of 255.
    /// </summary>
    string GetColStr(string str)
    {
        return IcColorDB.GetColorFormatStr(new Color(206.0f / 255, 176.0f / 255, 137.0f / 255), str);
    }
     #endregion

    #region 建设界面信息
    /// <summary>
    /// 更新建设帮会界面信息
    /// </summary>
    public void UpdateJiansheInfo()
    {
        // Fills MAX_BUTTON_NUM * 2 - 1 = 7 construction rows, one per m_iJZInfo entry 0 to 6. It
        // clones m_Model when the pool is shorter than the row. The first call creates all seven
        // rows, and later calls reuse them.
        stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (data == null)
            return;
        for (int i = 0; i < MAX_BUTTON_NUM * 2 - 1; i++)
        {
            int count = m_oConstructionList.Count;
            if (i >= count || count == 0)
            {
                GameObject constructionInfo = CUtil.AddChild(m_JiansheGrid.gameObject, m_Model.gameObject);
                if (constructionInfo != null)
                {
                    CconstructionInfo money = constructionInfo.GetComponent<CconstructionInfo>();
                    if (money != null)
                    {
                        m_oConstructionList.Add(money);
                    }
                }
            }
            if (m_oConstructionList[i] != null)
            {
                int iLevel = data.m_iJZInfo[i];

                m_oConstructionList[i].GetInfo(iLevel,i);
            }
        }
        if (m_JiansheGrid != null)
        {
            m_JiansheGrid.enabled = true;
        }
    }
    #endregion

    #region 宣战界面信息


    /// <summary>
    /// Requests the given page with a page size of 10. InitXuanZhanInfo later reads
    /// m_allXuanzhanFight to show the result.
    /// </summary>
    public void RequestXuanzhanList(int ipage)
    {
        CGameWorld.GetGuildDataManage().LookAllXuanzhanGuild(ipage, 10);
    }

    public void UpdateGuildFightList()
    {
        InitXuanZhanInfo();
    }

    /// <summary>
    /// Syncs the pooled items to m_allXuanzhanFight. Items past the list length are hidden, and the
    /// rest are shown and filled, cloning m_ModelXuanzhan where needed. For example, 12 pooled
    /// items and 10 guilds hide items 10 and 11, while 3 pooled items and 10 guilds create 7 more.
    /// </summary>
    void InitXuanZhanInfo()
    {
        stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (data == null)
            return;

        List<stGuildData> listGuildDatas = CGameWorld.GetGuildDataManage().m_allXuanzhanFight;

        if (listGuildDatas == null)
            return;

        int iCounnt = listGuildDatas.Count;

        int iCounnt2 = m_oCGuildFightList.Count;

        if(iCounnt2>iCounnt)
        {
            
            for (int i = iCounnt; i < iCounnt2; i++)
            {
                m_oCGuildFightList[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < iCounnt; i++)
        {
            int count = m_oCGuildFightList.Count;
            if (i >= count || count == 0)
            {
                GameObject xuanzhan = CUtil.AddChild(m_XuanzhanGrid.gameObject, m_ModelXuanzhan.gameObject);
                if (xuanzhan != null)
                {
                    CGuildFightItem cXuanzhanInfo = xuanzhan.GetComponent<CGuildFightItem>();
                    if(cXuanzhanInfo!=null)
                    {
                        m_oCGuildFightList.Add(cXuanzhanInfo);
                    }
                }
            }
            if (m_oCGuildFightList[i] != null)
            {
                m_oCGuildFightList[i].gameObject.SetActive(true);
                m_oCGuildFightList[i].GetInfo(listGuildDatas[i],i);
            }
        }
        if (m_XuanzhanGrid != null)
        {
            m_XuanzhanGrid.enabled = true;
        }
    }

    /// <summary>
    /// Enters the guild battle only after the countdown has opened it. On maps with id over 1000,
    /// the map setting m_iflyandUseItem must also be 0. It then runs the Guild_Contest function
    /// through IcCommonUIManager.
    /// </summary>
    void IntoClick(GameObject go)
    {
        if (null == go)
            return;

        if (!m_bOpenGuildfight)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildDuoChengXuanZhanTimeUnReach"));
            return;

        }
        CBaseMap strMap = CGameWorld.GetMap();
        if (strMap.m_iId > 1000)
        {
            bool btruefly = (strMap.m_setting.m_iflyandUseItem == 0) ? true : false;

            if (!btruefly)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_CommonUI_5"));
                return;
            }
        }
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.RunSprite((int)SfuncType.Guild_Contest, 0);
        }
    }

    /// <summary>
    /// Uses a truce item. It requires an item of type id 25054 in the backpack and CanUseMianzhan
    /// to be true, then sends a guild command packet with the truce event on the map connection.
    /// This method changes no UI itself; UpdateMianzhanBack refreshes it.
    /// </summary>
    void UseMianzhanClick(GameObject go)
    {
        if (null == go)
            return;

        CIsContainer packs = CGameWorld.MainRole().GetBackPack();
        if (packs == null)
            return;

        CIsObject itemInstance = packs.QueryItemByTypeId(25054);
        if (itemInstance == null)
        {
            IcMessageQueue.PushMessage(Language.Get("NoMianZhan"));
            return;
        }

        if (CGameWorld.GetGuildDataManage().CanUseMianzhan())
        {
            CNet net = CGameWorld.GetApp().MapNet;

            if (net != null)
            {
                CG_CmdPacket packet = net.BeginWrite();

                if (null == packet)
                    return;

                // Packet layout: a short command id followed by one event byte. No item id is
                // written.
                packet.WriteShort(CmdDefine.c2r_guild_command);

                packet.WriteByte(CmdDefine.GUILD_EVENT_MIANZHAN);

                net.Send(packet);

            }
        }

    }

    #endregion

    #region 根据帮会战状态更新面板信息

    /// <summary>
    /// Fills the versus panel. It loads the background and VS pictures, gives the right background
    /// the left one's texture, and builds both flag paths through GetGuildFlag. State 1 puts the
    /// own guild name on m_XuanZhanGuildLab and the opponent on m_BXuanZhanGuildLab. State 2 swaps
    /// the names while the icons stay the same, and other states set neither. It then refreshes the
    /// countdown text once.
    /// </summary>
    void ShowXuanzhanSuccess()
    {
        stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (data == null)
            return;

        int nFightState = data.m_iFightState;

        m_bloadBg = MyTxtResources.GetTmpPic("uipic/Guild/bg_007", m_bgleft);

        m_bloadVs = MyTxtResources.GetTmpPic("uipic/Guild/bg_006", m_bgVs);

        m_bgright.mainTexture = m_bgleft.mainTexture;


        string myImage=string.Format("uipic/Guild/{0}",GetGuildFlag(CGameWorld.MainRole().m_iGuildQiZhi));

        string otherimage = string.Format("uipic/Guild/{0}", GetGuildFlag(data.m_iXuanZhanGuildQizhi));

        string myGuildName = CGameWorld.MainRole().guildName;

        string otherName = data.m_iXuanZhanGuild;

        if (nFightState == 1)
        {
            m_bloadxuanzhanIcon = MyTxtResources.GetTmpPic(myImage, m_XuanzhanGuildIcon);
            m_bloadBxuanzhanIcon = MyTxtResources.GetTmpPic(otherimage, m_BXuanzhanGuildIcon);

            m_XuanZhanGuildLab.text = myGuildName;
            m_BXuanZhanGuildLab.text = otherName;
        }
        else if (nFightState == 2)
        {
            m_bloadxuanzhanIcon =  MyTxtResources.GetTmpPic(myImage, m_XuanzhanGuildIcon);
            m_bloadBxuanzhanIcon =  MyTxtResources.GetTmpPic(otherimage, m_BXuanzhanGuildIcon);

            m_XuanZhanGuildLab.text = otherName;
            m_BXuanZhanGuildLab.text = myGuildName;
        }


        ShowTimeDaoJiShi();

    }

    /// <summary>
    /// Reopens the war tab when the versus panel is hidden. m_NowType is reset first because
    /// ClickEvent returns early when the index equals the current type.
    /// </summary>
    public void XuanZhanBack()
    {
        if (!m_BXuanzhanPlane.activeSelf)
        {
            m_NowType = ButtonType.BT_Guanli;
            ClickEvent(m_oAllBtns[MAX_BUTTON_NUM - 1], MAX_BUTTON_NUM - 1);
        }
    }
    /// <summary>
    /// 免战成功刷新
    /// </summary>
    public void UpdateMianzhanBack()
    {
        ShowMianzhanBtnAndLab();
    }

    /// <summary>
    /// Computes the time left until 19:59:59 server time as (19 - hour):(59 - minute):(59 -
    /// second), padding each part to two digits. For example, 18:45:30 gives 01:14:29. From 20:00
    /// the hour part is negative, so the start text is shown and m_bOpenGuildfight becomes true;
    /// before that it is false. The method returns at once when the versus panel is inactive.
    /// </summary>
    public void ShowTimeDaoJiShi()
    {
        stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();

        if (data == null)
            return;

        if (!m_BXuanzhanPlane.activeSelf)
            return;

        // When the server time equals the truce end time exactly, control passes to XuanZhanBack.
        if (data.m_iMianZhanTime>0 && data.m_iMianZhanTime == CGameWorld.GetApp().serverTime)
        {
            XuanZhanBack();
        }


        DateTime ntime = CGameWorld.GetApp().GetServerTime();

        if (!m_BXuanzhanPlane.activeSelf)
            return;

        int nHour = 0;
        int nMin = 0;
        int nSec = 0;

        int nStartHour = 19;

        nHour = nStartHour - ntime.Hour;
        nMin = 59 - ntime.Minute;
        nSec = 59 - ntime.Second;

        StringBuilder theString = new StringBuilder();
        if (nHour < 10)
            theString.Append("0");
        theString.Append(nHour + ":");
        if (nMin < 10)
            theString.Append("0");
        theString.Append(nMin + ":");
        if (nSec < 10)
            theString.Append("0");
        theString.Append(nSec);

        if (nHour < 0)
        {
            m_StartTime.text = string.Format(Language.Get("Tips_Guild_2"));
            m_StartTime.transform.localPosition = new Vector3(0, 126, 0);
            m_bOpenGuildfight = true;

        }
        else
        {
            m_StartTime.text = string.Format("({0}：{1})", Language.Get("Tips_Guild_1"), theString);
            m_StartTime.transform.localPosition = new Vector3(16, 100, 0);
            m_bOpenGuildfight = false;
        }

    }



    /// <summary>
    /// The page number is advanced before the m_bMore check, so it grows even when no request is
    /// sent.
    /// </summary>
    public void GetMoreGuildFight()
    {
        m_ipage++;
        if (CGameWorld.GetGuildDataManage().m_bMore==true)
        {
            RequestXuanzhanList(m_ipage);
        }
    }

    #endregion

     #region 帮会盟友
    /// <summary>
    /// Closes the whole window by passing the close button, so CloseClick's null check passes.
    /// </summary>
    public void YaYunBack()
    {
        CloseClick(m_CloseBtns);
    }


     #endregion


     #region 帮会战用到的函数

     /// <summary>
     /// Maps a flag index to a picture number: 0 gives 5, 1 gives 4, 2 gives 3, and 3 or any other
     /// value gives 2. For example, flag 1 yields the path uipic/Guild/4.
     /// </summary>
     int GetGuildFlag(int flag)
     {
         int getFalg = 0;
         switch (flag)
         { 
             case 0:
                 getFalg = 5;
                 break;
             case 1:
                 getFalg = 4;
                 break;
             case 2:
                 getFalg = 3;
                 break;
             case 3:
                 getFalg = 2;
                 break;
             default:
                 getFalg = 2;
                 break;
         }
         return getFalg;
     }
     #endregion
     void Update()
     {

     }

     
}
