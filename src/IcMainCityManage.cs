/*
 * Runs the main-city HUD. It wires indexed click handlers on four button arrays plus the scatter
 * buttons, and turns clicks into window openings, submenu toggles, tweened layout changes and
 * network commands. Awake registers the instance with IcCommonUIManager, and Start wires the
 * buttons and fills the first view. Each frame, Update polls CGameWorld for HP, experience, buffs,
 * target, pets, team, the task tracker, collect timers and combat power, and mostly redraws only
 * when a cached value differs. Slide animations lock further clicks through flags that are
 * released in tween-finished callbacks. The tracker keeps its own copy of the three slot ids in
 * m_iTaskIds, which UpdateTask fills before SetTaskState and SetTaskPos read it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcMainCityManage : MonoBehaviour
{
    /// <summary>
    /// Equals the number of Button_Down_Type values before BDT_Max (0 to 21), so every enum value
    /// has a slot in m_allBdtButtons. The wiring loop uses it as its upper bound.
    /// </summary>
    private const int MAX_BDT_NUM      = 22;
    /// <summary>
    /// Equals Button_Top_Type.BTop_Max (14). The index passed to AllRightTopBdtButtonClick is cast
    /// straight to that enum, so slot order in the inspector must follow the enum.
    /// </summary>
    private const int MAX_RIGHTTOPBDT_NUM = 14;
    /// <summary>
    /// One slot per Button_Pk_Type value below BPK_MAX. Slot 0 is the PK-mode toggle and slots 1 to
    /// 4 are the selectable modes; m_pPkLableInfo uses the same indexing.
    /// </summary>
    private const int MAX_PVP_NUM = 5;
    /// <summary>
    /// Matches Button_PetState_Type.BPET_MAX. The pet-state buttons, their highlight objects and
    /// m_iPetStateIndex all use these three indices.
    /// </summary>
    private const int MAX_PETSTATE_NUM = 3;
    /// <summary>
    /// Matches Button_Scatter_Type.BDT_Max, the bound InitBSTButtons loops to.
    /// </summary>
    private const int MAX_BST_NUM      =7;
	private const int ZHANLI_SPACING   = 0;         //战力条显示每个数字的间距

	/// <summary>
	/// Static and public, so the value is shared by every instance. InitBuffInfo and UpdateShowBuff
	/// index up to it, so the array assigned to m_oBuffList must hold at least this many slots.
	/// </summary>
	public static int BUFF_SHOW_COUNT = 5;          //最大BUFF显示个数
    /// <summary>
    /// The same rule applies to the target's slots in m_oTarBuffList, which InitBuffInfo loops over
    /// up to this count.
    /// </summary>
    public static int TAR_BUFF_SHOW_COUNT = 5;      //目标的最大BUFF显示个数
	
	/// <summary>
	/// Priority list for AutoSelectRole: the outer loop walks it in order and stops at the first
	/// entry that finds an unpicked nearby role. The three EROLE_PLAYER entries are told apart only
	/// by their index (0, 1 and 3), which AutoSelectRole tests with different sex and ERA_POSY
	/// rules. Reordering the entries therefore changes which players qualify.
	/// </summary>
	static ERoleType[] g_oSelectRoleType = new ERoleType[]
    {
        ERoleType.EROLE_PLAYER,                     //可选玩家
        ERoleType.EROLE_PLAYER,                     //可选异性玩家
        ERoleType.EROLE_BOSS,                       //Boss
        ERoleType.EROLE_PLAYER,                     //摆摊
        ERoleType.EROLE_MONSTER_ELITE,              //精英怪
        ERoleType.EROLE_NULL,
    };

    /// <summary>
    /// Update counts ready regulator ticks in m_iCountTimeNum and calls UpdateTask when the count
    /// reaches this value, then restarts from zero. The tracker is therefore checked every third
    /// tick.
    /// </summary>
    private const int UPDATE_TASK_TIME = 3;            //任务更新时间
    /// <summary>
    /// ResteCountTime sets the counter to this value minus 3, which is 2. The very next tick then
    /// reaches UPDATE_TASK_TIME and the tracker refreshes at once.
    /// </summary>
    private const int UPDATE_RESET_TIME = 5;            //任务重置时间

    /// <summary>
    /// Values double as slots in m_allBdtButtons and as the click index given to
    /// OnTriggerBDTButtons. Order matters there: indices below BDT_ShengPin, except BDT_DaZhao and
    /// BDT_SheJiao, close the submenus before acting. SetInfo and ShowDaojishiOrNot also address
    /// slot 21 (BDT_TAOZHUANGUP) by number.
    /// </summary>
    public enum Button_Down_Type
    {
        BDT_Main = 0,
        BDT_RenWu,
        BDT_BeiBao,
        BDT_DaZhao,
        BDT_JiNeng,
        BDT_YongBing,
        BDT_SheJiao,
        BDT_JiaoYiHang,
		BDT_SheZhi,
		BDT_ShengPin,
		BDT_FuMo,
		BDT_QiangHua,
		BDT_XiLian,
		BDT_MinKe,
		BDT_ZuDui,
        BDT_HaoYou,
        BDT_GongHui,
        BDT_Mail,
        BDT_Qianghua,
        BDT_CHENGZHANGWUQI,
        BDT_MINGKE,
        BDT_TAOZHUANGUP,
        BDT_Max
    };

    /// <summary>
    /// Indices into m_allPetStateBdtButtons, m_pPetSelectStateShow and m_pPetSelectStateShowNo.
    /// SetPetAttackMode and AllPetStateBdtButtonClick store one of them in m_iPetStateIndex.
    /// </summary>
    public enum Button_PetState_Type
    {
        BPET_ZHUDONG = 0,
        BPET_GENSUI,
        BPET_STOP,
        BPET_MAX
    }

    /// <summary>
    /// Indexed by Button_Down_Type. Null slots are skipped when handlers are attached, but several
    /// handlers address fixed slots (BDT_JiaoYiHang, BDT_MINGKE, slot 21) directly.
    /// </summary>
    [SerializeField]
    private GameObject[] m_allBdtButtons = new GameObject[MAX_BDT_NUM];
    [SerializeField]
    private GameObject[] m_allRightTopBdtButtons = new GameObject[MAX_RIGHTTOPBDT_NUM];
	[SerializeField]
	private GameObject[] m_allPVPBdtButtons     = new GameObject[MAX_PVP_NUM];
    [SerializeField]
    private GameObject[] m_allPetStateBdtButtons= new GameObject[MAX_PETSTATE_NUM];
    /// <summary>
    /// Per-button time step for the right-top slide. Button i tweens for (i + 1) times this value
    /// and, when extending, first waits (11 - i) times it.
    /// </summary>
    private float m_spacingTime = 0.05f;
    /// <summary>
    /// Distance covered by each step of the right-top slide. Button i moves (i + 1) times this, so
    /// the first button shifts 70 and the twelfth 840.
    /// </summary>
    private float m_iIconSpacing = 70f;                                                 //间距

    /// <summary>
    /// Returns null for values outside 0..BDT_Max-1 instead of indexing past the array. An in-range
    /// value can still return null when that slot was left empty.
    /// </summary>
    public GameObject GetAllbdtButtom(Button_Down_Type eType)
    {
        if (eType < 0 || eType >= Button_Down_Type.BDT_Max)
        {
            return null;
        }
        return m_allBdtButtons[(int)eType];
    }

    /// <summary>
    /// Attaches the bottom, right-top, PVP and pet-state click handlers. Each registration passes
    /// the array index to UIEventListener.Get, and the handlers receive that index and cast it to
    /// their enum. Handlers are added with +=, so a second call would fire each handler twice;
    /// Start calls this once.
    /// </summary>
    private void InitBDTButtons()
    {
        for (int i = 0; i < MAX_BDT_NUM; i++)
        {
            if (m_allBdtButtons[i] != null)
            {
                UIEventListener.Get(m_allBdtButtons[i], i).onClickIndex += OnTriggerBDTButtons;
            }
        }

        // Without the TradeLine activity, the BDT_JiaoYiHang slot keeps its place but shows
        // icon_shangcheng. OnTriggerBDTButtons mirrors this by opening ShoppingMallUI for the same
        // button in that case.
        if (!IcOpActivityData.HasActivity(eOperatingActivity.TradeLine))
        {
            m_allBdtButtons[(int)Button_Down_Type.BDT_JiaoYiHang].GetComponentInChildren<UISprite>().spriteName = "icon_shangcheng" ;
        }

        for (int i = 0; i < MAX_RIGHTTOPBDT_NUM; i++)
        {
            if (m_allRightTopBdtButtons[i] != null)
            {
                UIEventListener.Get(m_allRightTopBdtButtons[i], i).onClickIndex += AllRightTopBdtButtonClick;
            }
        }
		for(int i = 0; i < MAX_PVP_NUM; i++)
		{
			if(m_allPVPBdtButtons[i] != null)
			{
				UIEventListener.Get(m_allPVPBdtButtons[i], i).onClickIndex += AllPvpBdtButtonClick;
			}
		}

        for (int i = 0; i < MAX_PETSTATE_NUM; i++)
        {
            if (m_allPetStateBdtButtons[i] != null)
            {
                UIEventListener.Get(m_allPetStateBdtButtons[i], i).onClickIndex += AllPetStateBdtButtonClick;
            }
        }
    }

    [SerializeField]
    private GameObject m_daZhaoPart;

    /// <summary>
    /// Write-only switch; a missing part is ignored rather than throwing.
    /// </summary>
    private bool BDaZhaoPartEnable
    {
        set
        {
            if (m_daZhaoPart != null)
            {
                m_daZhaoPart.SetActive(value);
            }
        }
    }

    [SerializeField]
    private GameObject m_sheJiaoPart;

    [SerializeField]
    private UnityEngine.Transform m_posCanKao3;

    /// <summary>
    /// Shows or hides m_sheJiaoPart, then re-tweens the skill bar and m_Tishipart so they clear it.
    /// While the main menu is collapsed (m_bMainClick false), the targets are y 100 for the skill
    /// bar and y 120 for m_Tishipart, whatever the value. While it is expanded, the target is 280
    /// when the part is shown and IsSheJiaoOverLap reports overlap, otherwise 180. Clear also
    /// drives this setter.
    /// </summary>
    private bool BSheJiaoPartEnable
    {
        set
        {
            if (m_sheJiaoPart != null)
            {
                m_sheJiaoPart.SetActive(value);
                // Reparenting the reference transform under the part's parent puts both local x
                // values in the same space. The part can then be snapped to the reference column
                // while keeping its own y and z.
                if (value && m_posCanKao3 != null)
                {
                    UnityEngine.Transform parent = m_sheJiaoPart.transform.parent;
                    m_posCanKao3.parent = parent;
                    float x = m_posCanKao3.transform.localPosition.x;
                    Vector3 kv = m_sheJiaoPart.transform.localPosition;
                    m_sheJiaoPart.transform.localPosition = new Vector3(x, kv.y, kv.z);
                }
            }
            if (m_skillPart != null)
            {
                Vector3 kv = m_skillPart.transform.localPosition;
                if (!m_bMainClick)
                {
                    kv = new Vector3(kv.x, 100f, kv.z);
                }
                else
                {
                    kv = value && IsSheJiaoOverLap() ? new Vector3(kv.x, 280f, kv.z) : new Vector3(kv.x, 180f, kv.z);
                }

                // Targets are absolute heights rather than offsets, so repeated toggles retarget
                // the 0.2 s tween without drifting.
                TweenPosition.Begin(m_skillPart, 0.2f, kv);
            }

            if (m_Tishipart != null)
            {
                Vector3 kv = m_Tishipart.transform.localPosition;
                if (!m_bMainClick)
                {
                    kv = new Vector3(kv.x, 120f, kv.z);
                }
                else
                {
                    kv = value && IsSheJiaoOverLap() ? new Vector3(kv.x, 280f, kv.z) : new Vector3(kv.x, 180f, kv.z);
                }

                TweenPosition.Begin(m_Tishipart, 0.2f, kv);
            }
        }
    }

    [SerializeField]
    private GameObject m_QianghuaPart;

    [SerializeField]
    private UnityEngine.Transform m_posCanKao4;

    /// <summary>
    /// Follows the same pattern as BSheJiaoPartEnable for m_QianghuaPart, aligned with m_posCanKao4
    /// and tested with IsQianghuaOverLap. OnTriggerBDTButtons keeps the two parts exclusive by
    /// closing one before toggling the other.
    /// </summary>
    private bool BQianguaPartEnable
    {
        set
        {
            if (m_QianghuaPart != null)
            {
                m_QianghuaPart.SetActive(value);
                if (value && m_posCanKao4 != null)
                {
                    UnityEngine.Transform parent = m_sheJiaoPart.transform.parent;
                    m_posCanKao4.parent = parent;
                    float x = m_posCanKao4.transform.localPosition.x;
                    Vector3 kv = m_QianghuaPart.transform.localPosition;
                    m_QianghuaPart.transform.localPosition = new Vector3(x, kv.y, kv.z);
                }
            }
            if (m_skillPart != null)
            {
                Vector3 kv = m_skillPart.transform.localPosition;
                if (!m_bMainClick)
                {
                    kv = new Vector3(kv.x, 100f, kv.z);
                }
                else
                {
                    kv = value && IsQianghuaOverLap() ? new Vector3(kv.x, 280f, kv.z) : new Vector3(kv.x, 180f, kv.z);
                }

                TweenPosition.Begin(m_skillPart, 0.2f, kv);
            }

            if (m_Tishipart != null)
            {
                Vector3 kv = m_Tishipart.transform.localPosition;
                if (!m_bMainClick)
                {
                    kv = new Vector3(kv.x, 120f, kv.z);
                }
                else
                {
                    kv = value && IsQianghuaOverLap() ? new Vector3(kv.x, 280f, kv.z) : new Vector3(kv.x, 180f, kv.z);
                }

                TweenPosition.Begin(m_Tishipart, 0.2f, kv);
            }
        }
    }

    [SerializeField]
    private UISprite m_beijinSp;
    [SerializeField]
    private UIGrid m_QiangHuaGrid;
    [SerializeField]
    private UnityEngine.Transform m_posCanKao1;
    [SerializeField]
    private UnityEngine.Transform m_posCanKao2;
    [SerializeField]
    private UISprite m_mainArrow;
    /// <summary>
    /// Computes where the m_posCanKao2 marker should sit: Vector3.zero when no skill slot was
    /// filled, otherwise just left of the last filled slot. For example, m_iSkillIndex 3 looks at
    /// m_skillObjs[2] and returns its local position with x reduced by 136. A count above 7, or an
    /// empty slot before the target, returns the marker's current position so it stays put.
    /// </summary>
    private UnityEngine.Vector3 GetCurSkillPos()
    {
        Vector3 poKv = m_posCanKao2.transform.localPosition;
        if (m_posCanKao2 == null)
        {
            return poKv;
        }
        if (m_iSkillIndex < 0 || m_iSkillIndex > 7)
        {
            return poKv;
        }

        int index = 0;
        // InitSkill placed no skill, so the marker goes to the local origin.
        if (m_iSkillIndex == 0)
        {
            return UnityEngine.Vector3.zero;
        }

        index = m_iSkillIndex - 1;
        // Walks the slots up to the target, so an empty earlier slot also aborts with the current
        // position.
        for (int i = 0; i < 8; i++)
        {
            if (m_skillObjs[i] == null)
            {
                return poKv;
            }
            if (i == index)
            {
                UnityEngine.Vector3 skillPos = m_skillObjs[index].transform.localPosition;
                return new Vector3(skillPos.x - 136, skillPos.y, skillPos.z);
            }
        }

        return  poKv;
    }

    /// <summary>
    /// Reports overlap when the reference point m_posCanKao1 lies to the right of the skill-end
    /// marker m_posCanKao2. It first reparents the reference under the marker's parent so both
    /// local x values are measured in one space; this reparenting lasts beyond the call. Missing
    /// references count as no overlap.
    /// </summary>
    private bool IsSheJiaoOverLap()
    {
        if (m_posCanKao1 == null || m_posCanKao2 == null)
        {
            return false;
        }

        UnityEngine.Transform parent = m_posCanKao2.parent;
        m_posCanKao1.parent = parent;

        float selfPos = m_posCanKao1.transform.localPosition.x;
        float skillPos = m_posCanKao2.transform.localPosition.x;

        if (selfPos > skillPos)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Makes the same comparison as IsSheJiaoOverLap but measures m_posCanKao4, reparenting it
    /// under the skill marker's parent on each call.
    /// </summary>
    private bool IsQianghuaOverLap()
    {
        if (m_posCanKao1 == null || m_posCanKao2 == null)
        {
            return false;
        }

        UnityEngine.Transform parent = m_posCanKao2.parent;
        m_posCanKao4.parent = parent;

        float selfPos = m_posCanKao4.transform.localPosition.x;
        float skillPos = m_posCanKao2.transform.localPosition.x;

        if (selfPos > skillPos)
        {
            return true;
        }
        return false;
    }

    string MainArrow
    {
        set
        {
            if (m_mainArrow != null)
            {
                m_mainArrow.spriteName = value;
            }
        }
    }

    /// <summary>
    /// Filled on the first BDT_Main toggle with every IcStretchingEffectUI under this object, then
    /// reused. Effects added later are not picked up.
    /// </summary>
    IcStretchingEffectUI[] m_stretchingEffect;
    private TweenPosition m_tween;
    /// <summary>
    /// Sign of the right-top slide. False gives TopRightBtnsPos a multiplier of +1, so extending
    /// adds to x; true gives -1.
    /// </summary>
    private bool m_toRightStretch = false;                                           //扩展按钮往右还是往左
    /// <summary>
    /// Holds the last out value from GetMainCityIsFolder. On maps 401 to 409, ShowDaojishiOrNot
    /// triggers the folder click itself when this is false.
    /// </summary>
    public bool m_bArrowClick = false;
    /// <summary>
    /// Chooses the folder action: false means the next click extends the row, true means it
    /// collapses it. It flips only in OnExtendBgCallBack after the slide finishes, not at click
    /// time.
    /// </summary>
    private bool m_currentArrowStetchLeft = false;

    /// <summary>
    /// Expanded state of the bottom menu, set from GetMainCityIsSwitch. The submenu setters read it
    /// to choose between collapsed and expanded heights.
    /// </summary>
    public bool m_bMainClick = false;

    /// <summary>
    /// Values are slot indices in m_allRightTopBdtButtons. TopRightBtnsPos moves only the first
    /// BTop_Max - 2 slots (indices 0 to 11), so BTop_Likai and BTop_Folder stay in place.
    /// </summary>
    enum Button_Top_Type
    {
        BTop_ShangCheng = 0,         //商城
        BTop_ChongZhi,               //充值
        BTop_PaiHang,                //排行
        BTop_HuoDong,                //活动
        BTop_MeiRiDengLu,            //每日登录
        BTop_JieRiHuoDong,           //借日活动
        BTop_Zaixian,                //在线奖励
        BTop_ShouChong,              //首冲
        BTop_XianGou,
        BTop_Binfen,
        BTop_FB,
        BTop_Kaskus,
        BTop_Likai,
        BTop_Folder,                // like the folder
        BTop_Max
    }

    /// <summary>
    /// Dispatches the right-top row by slot index. Most entries open a named window; BTop_Likai has
    /// no case and falls to default, which does nothing.
    /// </summary>
    private void AllRightTopBdtButtonClick(GameObject go, int iIndex)
    {
        Button_Top_Type eType = (Button_Top_Type)iIndex;
        switch (eType)
        {
            case Button_Top_Type.BTop_ShangCheng:
                {
                    IcCommonUIManager.Instance.OpenWindow("ShoppingMallUI");             
                                      
                }
                break;
            case Button_Top_Type.BTop_HuoDong:
                {
                    IcCommonUIManager.Instance.OpenWindow("HuodongPanel");

                }
                break;
            case Button_Top_Type.BTop_ChongZhi:
                {                  
                    IcCommonUIManager.Instance.OpenWindow("RechargeUI");
                }
                break;
            case Button_Top_Type.BTop_MeiRiDengLu:
                {
                    IcCommonUIManager.Instance.OpenWindow("WelfareUI");
                }
                break;
            case Button_Top_Type.BTop_PaiHang:
                {
                    IcCommonUIManager.Instance.OpenWindow("rankingpanel");
                }
                break;
            case Button_Top_Type.BTop_JieRiHuoDong:
                { 
                    IcCommonUIManager.Instance.OpenWindow("JieRiActivePanel");
                }
                break;
            case Button_Top_Type.BTop_Zaixian:
                {
                    // gotoTarget is set before the window is opened.
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_OPENSUISHENSHPO;            //直接打开随身商城
                    IcCommonUIManager.Instance.OpenWindow("npcshoppanel");
                }
                break;
            case Button_Top_Type.BTop_ShouChong:
                {
                    IcCommonUIManager.Instance.OpenWindow("FirstRechargeUI");
                }
                break;
            // A false result from GetMainCityIsFolder shows the quick-click text and does nothing
            // else. Otherwise the button is mirrored through an x scale of -1 or restored, and
            // BIsMainCityFolderClicked is raised until OnExtendBgCallBack clears it. The row then
            // extends when m_currentArrowStetchLeft is false and collapses when it is true.
            case Button_Top_Type.BTop_Folder:
                {
                    bool bClick = false;
                    if (!CGameWorld.GetUIDataManager().GetMainCityIsFolder(out bClick))      
                    {
                        IcMessageQueue.PushMessage(Language.Get("TipsClickQuick"));                                                           //处理客户端 短时间点击 引发的问题
                        break;
                    }
                    else
                    {
                        UnityEngine.Vector3 vecNormal = UnityEngine.Vector3.one;
                        UnityEngine.Vector3 vecScale = new UnityEngine.Vector3(-1, 1, 1);


                        m_allRightTopBdtButtons[iIndex].transform.localScale = m_currentArrowStetchLeft ? vecNormal : vecScale;

                        CGameWorld.GetUIDataManager().BIsMainCityFolderClicked = true;
                        m_bArrowClick = bClick;
                        TopRightBtnsPos(m_currentArrowStetchLeft ? false : true);
                    }
                }
                break;
            case Button_Top_Type.BTop_XianGou:
                {

                    IcCommonUIManager.Instance.OpenWindow("WelfareUI");
                    // OpenShare is deferred 0.2 s so it runs after WelfareUI has been opened; it
                    // then presses that window's button 7.
                    Invoke("OpenShare", 0.2f);
                    
                }
                break;
            case Button_Top_Type.BTop_Binfen:
                {

                    IcCommonUIManager.Instance.OpenWindow("WelfareUI");
                    Invoke("OpenWww", 0.2f);
                }
                break;
            case Button_Top_Type.BTop_FB:
                {
					Application.OpenURL("https://www.facebook.com/example.page/");
                }
                break;
            case Button_Top_Type.BTop_Kaskus:
                {
					Application.OpenURL("https://www.kaskus.co.id/thread/example-thread/");
                }
                break;
            default:
                break;
        }
    }

    void OpenShare()
    {
        IcWelfare.Instance.onClickButtons(null, 7);
    }

    void OpenWww()
    {
    }
    /// <summary>
    /// 设置右上角按钮位置
    /// </summary>                
    /// <param name="bExtend">是否为下拉</param>
    private void TopRightBtnsPos(bool bExtend)
    {
        // 14 - 2 gives 12 moving buttons. When extending, button i runs (i + 1) * 0.05 s after a
        // delay of (11 - i) * 0.05 s, so every button finishes at 0.6 s. Collapsing has no delay,
        // so button 11, taking 0.6 s, finishes last. Either way the last tween created belongs to
        // button 11, so the callback attached to m_tween fires once the whole row has stopped.
        int iNum = (int)Button_Top_Type.BTop_Max - 2;

        int iMutiple = m_toRightStretch == false ? 1 : -1;
        if (bExtend)
        {
            for (int i = 0; i < iNum; ++i)
            {
                UnityEngine.Vector3 poKv = m_allRightTopBdtButtons[i].transform.localPosition;
                // Targets come from the current local position, so every extend must be followed
                // by a collapse of the same offsets to bring the buttons home. OnExtendBgCallBack
                // flips the direction to keep them paired.
                m_tween = TweenPosition.Begin(m_allRightTopBdtButtons[i].gameObject, m_spacingTime * (i + 1), new UnityEngine.Vector3(poKv.x + iMutiple * (i + 1) * m_iIconSpacing, poKv.y, poKv.z));
                m_tween.delay = (iNum - 1 - i) * m_spacingTime;
            }
            // The finish callback clears the busy flag and flips direction only after the slide is
            // complete.
            m_tween.SetOnFinished(OnExtendBgCallBack);
        }
        else
        {
            for (int i = 0; i < iNum; i++)
            {
                UnityEngine.Vector3 poKv = m_allRightTopBdtButtons[i].transform.localPosition;
                m_tween = TweenPosition.Begin(m_allRightTopBdtButtons[i].gameObject, m_spacingTime * (i + 1), new UnityEngine.Vector3(poKv.x - iMutiple * (i + 1) * m_iIconSpacing, poKv.y, poKv.z));
                m_tween.delay = 0;
            }
            m_tween.SetOnFinished(OnExtendBgCallBack);
        }

    }

    /// <summary>
    /// Releases the folder lock and flips the direction so the next click does the opposite slide.
    /// </summary>
    void OnExtendBgCallBack()
    {
        CGameWorld.GetUIDataManager().BIsMainCityFolderClicked = false;
        m_currentArrowStetchLeft = !m_currentArrowStetchLeft;
    }

    /// <summary>
    /// Dispatches the bottom menu by slot index.
    /// </summary>
    private void OnTriggerBDTButtons(GameObject go, int iIndex)
    {
        // Plain entries (indices 0 to 8) first run Clear, which closes all submenus and flags the
        // task tracker for a rebuild. The two submenu toggles and indices 9 and up skip this, so
        // their submenu state survives.
        if (iIndex < (int)Button_Down_Type.BDT_ShengPin && iIndex != (int)Button_Down_Type.BDT_DaZhao && iIndex != (int)Button_Down_Type.BDT_SheJiao)
        {
            Clear();
        }

        Button_Down_Type eType = (Button_Down_Type)iIndex;
        switch (eType)
        {
            case Button_Down_Type.BDT_Main:
                {
                    bool bCanClick = false;
                    // bCanClick carries the new expanded state. On refusal the break leaves the
                    // switch, so ClickSwitch below runs only after a successful toggle.
                    if (!CGameWorld.GetUIDataManager().GetMainCityIsSwitch(out bCanClick))                               //处理客户端 短时间点击 引发的问题
                    {
                        IcMessageQueue.PushMessage(Language.Get("TipsClickQuick"));
                        break;
                    }
                    else
                    {
                        if (m_stretchingEffect == null)
                        {
                            m_stretchingEffect = GetComponentsInChildren<IcStretchingEffectUI>();
                        }

                        for (int i = 0, count = m_stretchingEffect.Length; i < count; ++i)
                        {
                            m_stretchingEffect[i].SetEffect(bCanClick);
                        }

                        // The skill tween, the arrow sprite and m_bMainClick all take the same
                        // bCanClick, so bar height, arrow and submenu heights stay in step.
                        TweenSkillPos(bCanClick);
                        MainArrow = bCanClick ? "icon_015" : "icon_014";                                //切换箭头方向
                        // Marks the switch as busy in the UI data manager; OnDestroy resets the
                        // flag.
                        CGameWorld.GetUIDataManager().BIsMainCitySwitchClicked = true;
                        m_bMainClick = bCanClick;
                    }
                    if (IcCommonUIManager.Instance.CityHandUIManage != null)
                    {
                        IcCommonUIManager.Instance.CityHandUIManage.ClickSwitch();
                    }
                }
                break;
            case Button_Down_Type.BDT_RenWu:
                IcCommonUIManager.Instance.OpenWindow("rolepanel 1");
                break;
            case Button_Down_Type.BDT_BeiBao:
                IcCommonUIManager.Instance.OpenWindow("backpackpanel");
                break;
            case Button_Down_Type.BDT_DaZhao:
                // Below level 50 the BDT_MINGKE entry is hidden and the background narrows from
                // 320 to 240.
                if (CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL) < 50)
                {
                    m_allBdtButtons[(int)Button_Down_Type.BDT_MINGKE].SetActive(false);
                    m_beijinSp.width = 240;
		        }
		        else
		        {
                    m_allBdtButtons[(int)Button_Down_Type.BDT_MINGKE].SetActive(true);
                    m_beijinSp.width = 320;
		        }

                m_QiangHuaGrid.enabled = true;
                // Opening m_QianghuaPart always closes m_sheJiaoPart first, then toggles on its
                // own active state.
                BSheJiaoPartEnable = false;
                if (m_QianghuaPart != null)
                {
                    if (m_QianghuaPart.activeSelf)
                    {
                        BQianguaPartEnable = false;
                    }
                    else
                    {
                        BQianguaPartEnable = true;
                        
                    }
                }
                break;
            case Button_Down_Type.BDT_JiNeng:
                IcCommonUIManager.Instance.OpenWindow("SkillUI");
                break;
            case Button_Down_Type.BDT_SheJiao:
                {
                    // On this one map id the m_sheJiaoPart toggle is refused. The return leaves
                    // the handler just as break would, since nothing follows the switch.
                    if (CGameWorld.MainRole().m_iMapId == 1539)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TipsCantOpenMap"));            //当前地图不允许打开地图
                        return;
                    }
                    // Mirrors the DaZhao case: m_QianghuaPart is closed and m_sheJiaoPart toggles.
                    BQianguaPartEnable = false;
                    if (m_sheJiaoPart != null)
                    {
                        if (m_sheJiaoPart.activeSelf)
                        {
                            BSheJiaoPartEnable = false;
                        }
                        else
                        {
                            BSheJiaoPartEnable = true;
                          
                        }
                    }
                }
                break;
            case Button_Down_Type.BDT_SheZhi:
                IcCommonUIManager.Instance.OpenWindow("systempanel");
                break;
            case Button_Down_Type.BDT_HaoYou:
                {
                    // Opens at level 10; the level is also passed into the localized format
                    // string.
                    int iLvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
                    if (iLvl < 10)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("TipsLevelOpen"), 10));
                        break;
                    }
                    IcCommonUIManager.Instance.OpenWindow("socialitypanel");
                }
                break;
            case Button_Down_Type.BDT_GongHui:
                // A positive guild id opens the member's own guild window; otherwise the guild
                // list opens.
                if (CGameWorld.MainRole().m_iGuildId > 0)
                { 
                IcCommonUIManager.Instance.OpenWindow("myguildpanel");
				}
				else
				{
					IcCommonUIManager.Instance.OpenWindow("guildpanel");
				}
                break;
            case Button_Down_Type.BDT_Mail:
                IcCommonUIManager.Instance.OpenWindow("mailpanel");
                break;
            case Button_Down_Type.BDT_YongBing:
                {
                    // Needs at least one servant; a count of zero or less shows a tip instead.
                    int servantCount = CGameWorld.MainRole().GetServantCount();
                    if (servantCount <= 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TipsNoServantCount"));
                        break;
                    }
                    IcCommonUIManager.Instance.OpenWindow("mercenarypanel");
                }
                break;
            case Button_Down_Type.BDT_JiaoYiHang:
                {
                    if (!IcOpActivityData.HasActivity(eOperatingActivity.TradeLine))
                    {
                        IcCommonUIManager.Instance.OpenWindow("ShoppingMallUI");
                        break;
                    }
                    if (CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL) < 30)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TipsJiaoYiHangLv"));
                        break;
                    }
                    if (CGameWorld.GetMap().m_iId >= 10000)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_MainCity_1"));
                        break;
                    }
                    IcCommonUIManager.Instance.m_consignmentlineState = 0;
                    IcCommonUIManager.Instance.OpenWindow("ConsignmentineUI");
                }
                break;
            case Button_Down_Type.BDT_ZuDui:
                IcCommonUIManager.Instance.OpenWindow("teamPanel");
                break;
            case Button_Down_Type.BDT_Qianghua:
                IcCommonUIManager.Instance.OpenWindow("ItemStrengthenPlane");
                break;
            case Button_Down_Type.BDT_CHENGZHANGWUQI:
                IcCommonUIManager.Instance.OpenWindow("castpanel");
                break;
            case Button_Down_Type.BDT_MINGKE:
                IcCommonUIManager.Instance.OpenWindow("CrystalMosaicUINew");
                break;
            case Button_Down_Type.BDT_TAOZHUANGUP:
                IcCommonUIManager.Instance.OpenWindow("TaozhuangHC");
                break;
            // Entries without a case here (BDT_ShengPin, BDT_FuMo, BDT_QiangHua, BDT_XiLian,
            // BDT_MinKe) land here and show a fixed not-open text.
            default:
                IcMessageQueue.PushMessage("暂未开启");
                break;
        }
    }

    [SerializeField]
    private GameObject m_skillPart;
    [SerializeField]
    private GameObject m_Tishipart;
    [SerializeField]
    private GameObject m_chatPart;
    [SerializeField]
    private GameObject m_YNPart;

    /// <summary>
    /// Tweens the bottom parts between expanded and collapsed heights: skill bar 180/100,
    /// m_Tishipart 200/120, chat 175/90 and m_YNPart 70/-10. The chat part takes 0.4 s and the
    /// others 0.2 s.
    /// </summary>
    private void TweenSkillPos(bool bClick)
    {
        if (m_skillPart != null)
        {
            Vector3 kv = m_skillPart.transform.localPosition;
            kv = bClick ? new Vector3(kv.x, 180f, kv.z) : new Vector3(kv.x, 100f, kv.z);
            TweenPosition.Begin(m_skillPart, 0.2f, kv);
        }
        if (m_Tishipart != null)
        {
            Vector3 kv = m_Tishipart.transform.localPosition;
            kv = bClick ? new Vector3(kv.x, 200f, kv.z) : new Vector3(kv.x, 120f, kv.z);
            TweenPosition.Begin(m_Tishipart, 0.2f, kv);
        }
        if (m_chatPart != null)
        {
            Vector3 kv = m_chatPart.transform.localPosition;
            kv = bClick ? new Vector3(kv.x, 175f, kv.z) : new Vector3(kv.x, 90f, kv.z);
            TweenPosition.Begin(m_chatPart, 0.4f, kv);
        }
        if (m_YNPart != null)
        {
            Vector3 kv = m_YNPart.transform.localPosition;
            kv = bClick ? new Vector3(kv.x, 70f, kv.z) : new Vector3(kv.x, -10f, kv.z);
            TweenPosition.Begin(m_YNPart, 0.2f, kv);
        }
    }

    /// <summary>
    /// Uses the same collapsed heights as TweenSkillPos (skill 100, m_Tishipart 120) but sets them
    /// instantly with no tween.
    /// </summary>
    private void SetSkillPos()
    {
        if (m_skillPart != null)
        {
            Vector3 kv = m_skillPart.transform.localPosition;
            kv = new Vector3(kv.x, 100f, kv.z);
            m_skillPart.transform.localPosition = kv;
        }
        if (m_Tishipart != null)
        {
            Vector3 kv = m_Tishipart.transform.localPosition;
            kv = new Vector3(kv.x, 120f, kv.z);
            m_Tishipart.transform.localPosition = kv;
        }
    }

    /// <summary>
    /// Values are slot indices in m_allBstButtons and the click index received by
    /// OnTriggerBSTButtons.
    /// </summary>
    enum Button_Scatter_Type
    {
        BDT_Chat = 0,
        BDT_MiNiMap,
        BDT_AcceptTask,
        BDT_AUTO,
        BDT_TaskFold,       //任务折叠
        BDT_ChatLog,
        BDT_SelectRole,
        BDT_Max
    }

    [SerializeField]
    private GameObject[] m_allBstButtons = new GameObject[MAX_BST_NUM];

    /// <summary>
    /// Attaches OnTriggerBSTButtons to each non-null scatter button with its slot index.
    /// </summary>
    private void InitBSTButtons()
    {
        for (int i = 0; i < (int)Button_Scatter_Type.BDT_Max; i++)
        {
            if (m_allBstButtons[i] != null)
            {
                UIEventListener.Get(m_allBstButtons[i], i).onClickIndex += OnTriggerBSTButtons;
            }
        }
    }

    /// <summary>
    /// Dispatches the scatter buttons by slot index; BDT_Chat and BDT_ChatLog share one window.
    /// </summary>
    private void OnTriggerBSTButtons(GameObject go, int iIndex)
    {

        Button_Scatter_Type eType = (Button_Scatter_Type)iIndex;
        switch (eType)
        {
            case Button_Scatter_Type.BDT_Chat:
            case Button_Scatter_Type.BDT_ChatLog:
                {
                    IcCommonUIManager.Instance.OpenWindow("citychat");
                }
                break;
            // The map window opens only when the current map's setting allows it; with no map, or
            // a disallowed one, a tip is shown.
            case Button_Scatter_Type.BDT_MiNiMap:
                {
                    CBaseMap map = CGameWorld.GetMap();
                    if (map != null && map.m_setting.m_bCanOpen == true)
                    {
                        IcCommonUIManager.Instance.OpenWindow("mappanel");
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("TipsNoMiniMap"));
                    }
                }
                break;
            case Button_Scatter_Type.BDT_AcceptTask:
                IcCommonUIManager.Instance.OpenWindow("UiShowBossTaskPlane");
                break;
            case Button_Scatter_Type.BDT_AUTO:
                // Toggles AI control by passing the inverse of the current state, then refreshes
                // the auto marker and label.
                CGameWorld.MainRole().SetAutoFight(!CGameWorld.MainRole().IsControlledByAI());
                UpdateAutoSelectShow();
                break;
            case Button_Scatter_Type.BDT_TaskFold:
                {
                    // Blocked while a fold slide runs. FoldTaskInfo clears the flag and
                    // OnChangeTaskStateCallBack sets it again.
                    if (!m_canClickTadkFold)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TipsClickQuick"));
                        break;
                    }
                    UnityEngine.Vector3 vecNormal = UnityEngine.Vector3.one;
                    UnityEngine.Vector3 vecScale = new UnityEngine.Vector3(-1, 1, 1);
                    // The icon scale is taken from m_foldOpen before the callback flips it, so
                    // folding sets the normal scale and unfolding the mirrored one.
                    m_allBstButtons[iIndex].transform.localScale = m_foldOpen ? vecNormal : vecScale; //设置小图标的放大缩小

                    FoldTaskInfo();
                }
                break;
            case Button_Scatter_Type.BDT_SelectRole:
                {
                    // Uses the default bOne of true, so a search that finds nothing clears the
                    // pick history and retries once.
                    AutoSelectRole();
                }break;
            default:
                IcMessageQueue.PushMessage(Language.Get("Unopened"));
                break;
        }
    }

    /// <summary>
    /// Flips only when the panel's tween finishes, so during the slide it still holds the state
    /// from before the click.
    /// </summary>
    private bool m_foldOpen = true;                     //任务折叠开关状态。true为开启
    private bool m_canClickTadkFold = true;             //能否点击任务折叠按钮

    /// <summary>
    /// Both origins are captured from the live positions at each click, so every fold or unfold is
    /// a relative move.
    /// </summary>
    private UnityEngine.Vector3 m_OriginTaskPanelPos = UnityEngine.Vector3.zero;        //任务子面板位置
    private UnityEngine.Vector3 m_OriginTaskFoldPos = UnityEngine.Vector3.zero;         //任务折叠按钮的位置

    private float m_taskPanelSpace = 280;               //任务子面板移动距离
    private float m_taskFoldSpace = 200;                //任务折叠按钮的移动距离

    private float m_periodTime = 0.2f;                  //移动动画持续时间

    private TweenPosition m_TaskPaneltween;
    [SerializeField]
    private GameObject m_taskPanel;

    /// <summary>
    /// Slides the task panel and the fold button together. Folding moves them left by 280 and 200,
    /// and unfolding moves them right by the same amounts, each over 0.2 s. Clicks stay locked
    /// until the panel's tween finishes; only that tween carries the callback, and m_TaskPaneltween
    /// ends up holding the button's tween.
    /// </summary>
    private void FoldTaskInfo()
    {
        if (null == m_taskPanel)
        {
            return;
        }
        m_OriginTaskPanelPos = m_taskPanel.transform.localPosition;
        m_OriginTaskFoldPos = m_allBstButtons[(int)Button_Scatter_Type.BDT_TaskFold].transform.localPosition;

        m_canClickTadkFold = false;     //在动画未结束前不允许玩家点击
        if (m_foldOpen)//折叠
        {
            m_TaskPaneltween = TweenPosition.Begin(m_taskPanel, m_periodTime, new UnityEngine.Vector3(m_OriginTaskPanelPos.x - m_taskPanelSpace, m_OriginTaskPanelPos.y, m_OriginTaskPanelPos.z));
            m_TaskPaneltween.SetOnFinished(OnChangeTaskStateCallBack);

            m_TaskPaneltween = TweenPosition.Begin(m_allBstButtons[(int)Button_Scatter_Type.BDT_TaskFold], m_periodTime, new UnityEngine.Vector3(m_OriginTaskFoldPos.x - m_taskFoldSpace, m_OriginTaskFoldPos.y, m_OriginTaskFoldPos.z));
        }
        else          //展开
        {
            m_TaskPaneltween = TweenPosition.Begin(m_taskPanel, m_periodTime, new UnityEngine.Vector3(m_OriginTaskPanelPos.x + m_taskPanelSpace, m_OriginTaskPanelPos.y, m_OriginTaskPanelPos.z));
            m_TaskPaneltween.SetOnFinished(OnChangeTaskStateCallBack);

            m_TaskPaneltween = TweenPosition.Begin(m_allBstButtons[(int)Button_Scatter_Type.BDT_TaskFold], m_periodTime, new UnityEngine.Vector3(m_OriginTaskFoldPos.x + m_taskFoldSpace, m_OriginTaskFoldPos.y, m_OriginTaskFoldPos.z));
        }
    }

    /// <summary>
    /// Re-enables the fold button and records the new fold state.
    /// </summary>
    private void OnChangeTaskStateCallBack()
    {
        m_canClickTadkFold = true;
        m_foldOpen = !m_foldOpen;
    }

    [SerializeField]
    private GameObject m_AutoSelectShow;
    [SerializeField]
    private UILabel m_AutoSelectLabel;
    /// <summary>
    /// Shows the auto marker and the yes/no label from the role's current AI control state.
    /// </summary>
    public void UpdateAutoSelectShow()
    {
        m_AutoSelectShow.SetActive(CGameWorld.MainRole().IsControlledByAI());
        m_AutoSelectLabel.text = Language.Get(CGameWorld.MainRole().IsControlledByAI() ? "city_auto_yes" : "city_auto_no");
    }
    
    /// <summary>
    /// Asks for confirmation first; SureToLikai runs only when OK is chosen.
    /// </summary>
    private void BtnlikaiClick(GameObject go)
    {
        IcMessageBox.ShowMessage(Language.Get("Tips_MainCity_2"), Language.Get("OK"), Language.Get("Cancel"), SureToLikai, null);
    }

    /// <summary>
    /// Sends ECmd_FubenOption on the map connection and turns auto fight off. Nothing is sent when
    /// there is no map connection.
    /// </summary>
    private void SureToLikai(object[] arges)
    {
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet == null)
        {
            return;
        }
        IcDaojishiTime.m_iShengyuTime = 0;          //离开副本时设为0
        CGameWorld.MainRole().SetAutoFight(false);  //自动战斗
        CG_CmdPacket writer = mapNet.BeginWrite();
        writer.WriteShort((short)ECmdType.ECmd_FubenOption);
        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            // On these two map ids the option byte is EFubenOptionType_Auto while the item
            // manager's m_DropDic still holds entries, and EFubenOptionType_Leave otherwise. Every
            // other map sends Leave.
            if (map.m_iId == 10013 || map.m_iId == 10014)
            {
                if (CGameWorld.GetItemManager().m_DropDic.Count > 0)
                {
                    writer.WriteByte((sbyte)EFubenOptionType.EFubenOptionType_Auto);
                }
                else
                {
                    writer.WriteByte((sbyte)EFubenOptionType.EFubenOptionType_Leave);
                }
            }
            else
            {
                writer.WriteByte((sbyte)EFubenOptionType.EFubenOptionType_Leave);
            }
            mapNet.Send(writer);
        }
        CGameWorld.MainRole().SetAutoFight(false);
    }

    public void SetAutoFightfalse()
    {
        CGameWorld.MainRole().SetAutoFight(false);
    }


    /// <summary>
    /// Registers this instance with IcCommonUIManager during Awake, before Start; OnDestroy sets
    /// the reference back to null.
    /// </summary>
    private void Awake()
    {
        IcCommonUIManager.Instance.MainCityManage = this;
    }

    /// <summary>
    /// Buttons are wired first, then InitMainCityInfo, the buff slots and the texts. m_regulatorHp
    /// is created here, so Update's HP and task block stays idle until Start has run.
    /// </summary>
    private void Start()
    {
        InitBDTButtons();
        InitBSTButtons();
        InitMainCityInfo();
        InitBuffInfo();
        SetLanguage();
        m_regulatorHp = new IcRegulator(0.5f);			    //平滑处理
        m_TarInfo.gameObject.SetActive(false);

        // Shows the label for the current PK mode; unknown states map to the peace button through
        // GetPkButtonByState.
        ShowPvpButtonInfo((int)GetPkButtonByState(CGameWorld.MainRole().GetPkState()));     //显示PK模式


		// Shows the main role's current combat power on the task panel.
		IcCommonUIManager.Instance.TaskStateUI.RoleZhanLi = CGameWorld.MainRole().GetZhanLi();
        LoadAtlas(CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER));       //加载技能Atlas
        if (!IcOpActivityData.HasActivity(eOperatingActivity.JieRiActive))
        {
            // Slot 5 is BTop_JieRiHuoDong. Without its activity the button is hidden by disabling
            // its sprite and collider rather than deactivating it, so it still holds its place in
            // the TopRightBtnsPos slide.
            GameObject rankBtn = m_allRightTopBdtButtons[5];
            if (rankBtn != null)
            {
                rankBtn.GetComponent<UISprite>().enabled = false;               //节日活动
                rankBtn.GetComponent<BoxCollider>().enabled = false;          //节日活动
            }
        }
        // Without the jizhanHuodong activity the whole award group, the button's parent, is
        // deactivated.
        if (!IcOpActivityData.HasActivity(eOperatingActivity.jizhanHuodong))
        {
            m_StartOnlineAwardBtn.transform.parent.gameObject.SetActive(false);
        }
        // These single buttons use index -1 because their handlers take no index.
        UIEventListener.Get(m_BuffsCol.gameObject, -1).onClick += BuffsColClck;
        UIEventListener.Get(m_StartOnlineAwardBtn, -1).onClick += StartOnlineAwardClick;
        // onDrag is assigned rather than added, so it replaces any earlier drag handler; dragging
        // moves the award button to the pointer.
        UIEventListener.Get(m_StartOnlineAwardBtn, -1).onDrag = m_StartOnlineAwardBtnDrag;
        UIEventListener.Get(m_caijiBtn, -1).onClick += CaiJiClick;


        //限购按钮隐藏
        RefreshXiangouBtn();
		// BTop_Binfen follows the WangYe activity both ways, using the same sprite-and-collider
		// hiding as BTop_JieRiHuoDong.
		if(!IcOpActivityData.HasActivity(eOperatingActivity.WangYe))
		{
			m_allRightTopBdtButtons[(int)Button_Top_Type.BTop_Binfen].GetComponent<UISprite>().enabled = false;
			m_allRightTopBdtButtons[(int)Button_Top_Type.BTop_Binfen].GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			m_allRightTopBdtButtons[(int)Button_Top_Type.BTop_Binfen].GetComponent<UISprite>().enabled = true;
			m_allRightTopBdtButtons[(int)Button_Top_Type.BTop_Binfen].GetComponent<BoxCollider>().enabled = true;
		}
        
    }

    /// <summary>
    /// Always hides BTop_XianGou by disabling its sprite and collider; its slot keeps its place in
    /// the slide.
    /// </summary>
    public void RefreshXiangouBtn()
    {
        m_allRightTopBdtButtons[(int)Button_Top_Type.BTop_XianGou].GetComponent<UISprite>().enabled =false;
        m_allRightTopBdtButtons[(int)Button_Top_Type.BTop_XianGou].GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Requests guild PK stats on the login connection; without that connection nothing is sent.
    /// </summary>
    private void InitGuildPkStats()
    {
        CNet loginNet = CGameWorld.GetApp().LoginNet;
        if (loginNet == null)
        {
            return ;
        }
        CG_CmdPacket writer =  loginNet.BeginWrite();
        writer.WriteShort((short)ECmdType.ECmd_GuildPk);
        writer.WriteByte((sbyte)EGuildPkCmd.EGuildPkCmd_Stats);
        loginNet.Send(writer);
    }

    /// <summary>
    /// Brings the HUD in line with the current role state: joystick on, role info, skills, task
    /// layout, closed submenus and hidden pet rows.
    /// </summary>
    public void InitMainCityInfo()
    {
		
        if (IcJoystick.instance != null)
        {
            IcJoystick.instance.bIsShow = true;
        }
        SetInfo();
        // With no cached atlas, LoadAtlas loads one and its callback runs InitSkill; with one
        // cached, InitSkill runs directly. Skills are built on either path.
        if (LogeAtla() == null)
        {
            LoadAtlas(CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER));
        }
        else
        {
            InitSkill();
        }
        SetTaskPos();
        Clear();
        // All pet rows start hidden. UpdatePetShow shows them again on its next half-second tick
        // when a fighting servant fills the slot.
        for(int i = m_oPetList.Length, n = 0; n < i; n++)
        {
            CPetShowInfo petInfo = m_oPetList[n];
            if(petInfo != null)
            {
                petInfo.m_oPetList.gameObject.SetActive(false);
            }
        }


        // BTop_ShouChong is hidden at level 50 and above, or when the TheFirstFlush activity is
        // off.
        if (CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL) >= 50 || !IcOpActivityData.HasActivity(eOperatingActivity.TheFirstFlush))
        {
            m_allRightTopBdtButtons[(int)Button_Top_Type.BTop_ShouChong].GetComponent<UISprite>().enabled = false;      //首充界面
            m_allRightTopBdtButtons[(int)Button_Top_Type.BTop_ShouChong].GetComponent<BoxCollider>().enabled = false;   //首充界面
        }
        
    }

    /// <summary>
    /// 初始化BUFF显示
    /// </summary>
    private void InitBuffInfo()
    {
        // Resets every own and target buff slot so none shows stale data before UpdateShowBuff
        // fills them.
        for (int i = 0; i < BUFF_SHOW_COUNT; i++)
        {
            m_oBuffList[i].Init();
        }
        for (int i = 0; i < TAR_BUFF_SHOW_COUNT; i++)
        {
            m_oTarBuffList[i].Init();
        }
      
    }

    /// <summary>
    /// Unity calls OnEnable before Start on the first activation, so at that point the buttons are
    /// not yet wired and m_regulatorHp is still null. This only redraws skills, submenus and role
    /// info, and it runs again each time the HUD is re-enabled.
    /// </summary>
    private void OnEnable()
    {
        InitSkill();
        Clear();
        SetInfo();
      
        if(LogeAtla() == null)
        {
            LoadAtlas(CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER));
        }
        else
        {
            InitSkill();			
        }
    }

    private void OnDisable()
    {
        UITexture tex = m_TarRoleIcon.GetComponent<UITexture>();
        if (tex == null)
        {
            return;
        }
    }
    /// <summary>
    /// Removes the click handlers and drops the manager's reference to this instance. It also
    /// clears the four UI data manager flags so a later main-city HUD does not start with the
    /// switch or folder marked busy.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < (int)Button_Down_Type.BDT_Max; i++)
        {
            if (m_allBdtButtons[i] != null)
            {
                UIEventListener.Get(m_allBdtButtons[i], i).onClickIndex -= OnTriggerBDTButtons;
            }
        }

        for (int i = 0; i < (int)Button_Scatter_Type.BDT_Max; i++)
        {
            if (m_allBstButtons[i] != null)
            {
                UIEventListener.Get(m_allBstButtons[i], i).onClickIndex -= AllRightTopBdtButtonClick;
            }
        }
		for(int i = 0; i < MAX_PVP_NUM; i++)
		{
			if(m_allPVPBdtButtons[i] != null)
			{
				UIEventListener.Get(m_allPVPBdtButtons[i], i).onClickIndex -= AllPvpBdtButtonClick;
			}
		}

        for (int i = 0; i < MAX_PETSTATE_NUM; i++)
        {
            if (m_allPetStateBdtButtons[i] != null)
            {
                UIEventListener.Get(m_allPetStateBdtButtons[i], i).onClickIndex -= AllPetStateBdtButtonClick;
            }
        }

        IcCommonUIManager.Instance.MainCityManage = null;
        UIEventListener.Get(m_caijiBtn, -1).onClick -= CaiJiClick;
        CGameWorld.GetUIDataManager().BIsMainCitySwitchClicked = false;
        CGameWorld.GetUIDataManager().BClick = false;
        CGameWorld.GetUIDataManager().BIsMainCityFolderClicked = false;
        CGameWorld.GetUIDataManager().BFolderClick = false;
    }

	/// <summary>
	/// Closes all three submenus; each setter also re-tweens the skill bar and m_Tishipart.
	/// BChangeNowTask makes the next UpdateTask rebuild the tracker instead of returning early.
	/// </summary>
	private void Clear()
	{
		BDaZhaoPartEnable = false;
		BSheJiaoPartEnable = false;
        BQianguaPartEnable = false;
        CGameWorld.GetTaskManager().BChangeNowTask = true;
	}

    /// <summary>
    /// A system rate above 1 shows the badge with the sprite "vip_0" plus the rate, so rate 2 gives
    /// "vip_02". A rate of 1 or less hides it.
    /// </summary>
    public void ShowSysDouble()
    {
        if (IcCommonUIManager.Instance.m_iSystemRate > 1)
        {
            m_SysExpObj.SetActive(true);
            string spriteName = string.Format("vip_0{0}",IcCommonUIManager.Instance.m_iSystemRate);
            m_Rate.spriteName = spriteName;
        }
        else
        {
            m_SysExpObj.SetActive(false);
        }
    }

    [SerializeField]
    private UISprite m_Rate;
    [SerializeField]
    private UISlider m_expSlider;
    [SerializeField]
    private UISprite m_roleIcon;
    [SerializeField]
    private UILabel m_roleName;
    [SerializeField]
    private UILabel m_roleFight;
    [SerializeField]
    private UILabel m_roleLvl;
    [SerializeField]
    private UILabel m_roleVipLvl;
    [SerializeField]
    private UISprite m_roleHp;
    [SerializeField]
    private UILabel m_hpRate;
    [SerializeField]
    private UILabel m_mpRate;
    [SerializeField]
    private UISprite m_roleMp;
    [SerializeField]
    private UILabel m_mapName;
    [SerializeField]
    private GameObject m_TopRightInfo;
    [SerializeField]
    private GameObject m_SysExpObj;

    /// <summary>
    /// Fraction of the current level shown on the slider, from 0 to 1; it reads 0 when no slider is
    /// assigned.
    /// </summary>
    public float RoleExp
    {
        get
        {
            return m_expSlider != null ? m_expSlider.value : 0;
        }
        set
        {
            if (m_expSlider != null)
            {
                m_expSlider.value = value;
            }
        }
    }

    public Transform GetExpSlider()
    {
        return m_expSlider.transform;
    }

    private string RoleIcon
    {
        set
        {
            if (m_roleIcon != null)
            {
                m_roleIcon.spriteName = value;
            }
        }
    }

    private string RoleName
    {
        set
        {
            if (m_roleName != null)
            {
                m_roleName.text = value;
            }
        }
    }

    private string RoleFight
    {
        set 
        {
            if (m_roleFight != null)
            {
                m_roleFight.text = value;
            }
        }
    }

    private string RoleLvl
    {
        set
        {
            if (m_roleLvl != null)
            {
                m_roleLvl.text = value;
            }
        }
    }


    private string RoleVipLvl
    {
        set
        {
            if (m_roleVipLvl != null)
            {
                m_roleVipLvl.text = value;
            }
        }
    }


    //值是百分比如0.1f填充10%
    private float RoleHp
    {
        set
        {
            if (m_roleHp != null)
            {
                m_roleHp.fillAmount = value;
            }
        }
    }

    private string HpRate
    {
        set
        {
            if (m_hpRate != null)
            {
                m_hpRate.text = value;
            }
        }
    }

    private string MpRate
    {
        set
        {
            if (m_mpRate != null)
            {
                m_mpRate.text = value;
            }
        }
    }

    private float RoleMp
    {
        set
        {
            if (m_roleMp != null)
            {
                m_roleMp.fillAmount = value;
            }
        }
    }

    private string MapName
    {
        set 
        {
            if (m_mapName != null)
            {
                m_mapName.text = value;
            }
        }
    }
    [SerializeField]
    private GameObject m_DropParent;
    [SerializeField]
    private GameObject m_rightButtons;
    /// <summary>
    /// Returns the drop parent's world position, not its local one.
    /// </summary>
    public UnityEngine.Vector3 m_DropVes
    {
        get
        {
            return m_DropParent.transform.position;
        }
    }
    /// <summary>
    /// Copies the main role's name, colour, icon, VIP level, combat power and map name into the
    /// header. It does nothing when there is no main role.
    /// </summary>
    public void SetInfo()
    {
        IcPlayer mainPlayer = CGameWorld.MainRole();
        if (mainPlayer == null)
        {
            return;
        }

        //角色头像
        if (m_roleIcon != null)
        {
            RoleIcon = "newzy_" + mainPlayer.IconSprite;
        }

        RoleName = mainPlayer.GetName();
        m_roleName.color = mainPlayer.ShowtitleColor();
        // A VIP level of 0 or below leaves the label empty.
        int vip = mainPlayer.GetVipLv();
        if (vip > 0)
        {
            RoleVipLvl = "VIP" + vip;
        }
        else
        {
            RoleVipLvl = string.Empty;
        }
        // Combat power goes to the task state UI and to the digit sprites. InitZhanLi then sets
        // the text label from the cached m_iRoleTmpZhanLi, which can differ until UpdateZhanLi
        // catches up.
        int iZhanLi = mainPlayer.GetZhanLi();
        IcCommonUIManager.Instance.TaskStateUI.RoleZhanLi = iZhanLi;
		SetZhanLi(iZhanLi);

        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            MapName = map.GetName();
        }
		
		InitZhanLi();
		
		// Slot 21 (BDT_TAOZHUANGUP) is shown from level 60; ShowDaojishiOrNot repeats the same
		// check.
		int iLvl = CGameWorld.MainRole().GetLevel();
        if (iLvl >= 60)
        {
            m_allBdtButtons[21].SetActive(true);
        }
        else 
        {
            m_allBdtButtons[21].SetActive(false);
        }
    }


    [SerializeField]
    private GameObject m_btnLiKai;


    /// <summary>
    /// Parents the given object under the skill bar and puts the skill-end marker at a fixed local
    /// position.
    /// </summary>
    public void GetChild(GameObject go)
    {
        go.transform.parent = m_skillPart.transform;

        if (m_posCanKao2 != null)
        {
            m_posCanKao2.localPosition = new UnityEngine.Vector3(-757, 60, 0);
        }
    }

    public void GetMowangChild(GameObject go)
    {
        go.transform.parent = m_DropParent.transform;
    }
    
    /// <summary>
    /// Adjusts the HUD for a map id, in order: rate badge, m_allBdtButtons slot 21, PK toggle, task
    /// fold and right-top slide, special windows, countdown window and m_btnLiKai. Two early
    /// returns stop before the countdown handling.
    /// </summary>
    public void ShowDaojishiOrNot(int imapId)
    {
        ShowSysDouble();
        if (IcCommonUIManager.Instance.CjTishiMange != null)
        {
            IcCommonUIManager.Instance.CjTishiMange.SetTishiInfo();
        }
        int iLvl = CGameWorld.MainRole().GetLevel();
        if (iLvl >= 60)
        {
            m_allBdtButtons[21].SetActive(true);
        }
        else
        {
            m_allBdtButtons[21].SetActive(false);
        }

        if (IcCommonUIManager.Instance.m_FinishedCjList.Count >= 1 && IcCommonUIManager.Instance.CjTishiMange == null)   //有完成的成就
        {
            CGameWorld.GetUIManager().AddWindow("CjTishiPanel");
        }

        // The PK-mode toggle is hidden on map ids of 10000 and above and on 1501 to 1509.
        if (imapId >= 10000 || (imapId >= 1501 && imapId <= 1509))
        {
            m_allPVPBdtButtons[0].gameObject.SetActive(false);
        }
        else
        {
            m_allPVPBdtButtons[0].gameObject.SetActive(true);
        }
        // On map ids 401 to 409 the task panel is folded if it is open, and the right-top folder
        // handler runs if m_bArrowClick is false. Both click handlers are called directly with
        // their own slot indices.
        if (imapId > 400 && imapId < 410)
        {
            if (m_foldOpen == true)
            {
                OnTriggerBSTButtons(m_allBstButtons[(int)Button_Scatter_Type.BDT_TaskFold], (int)Button_Scatter_Type.BDT_TaskFold);
            }
            if (m_bArrowClick == false)
            {
                AllRightTopBdtButtonClick(m_allRightTopBdtButtons[(int)Button_Top_Type.BTop_Folder], (int)Button_Top_Type.BTop_Folder);
            }

            if (IcCommonUIManager.Instance.TeseUIManage == null)
            {
                CGameWorld.GetUIManager().AddWindow("Teseplane");
            }
            IcMessageBox.CloseMessageBox();
        }
        else
        {
            if (IcCommonUIManager.Instance.TeseUIManage != null)
            {
                IcCommonUIManager.Instance.DeleteWindow("Teseplane", true);
            }
        }

        if (imapId == (int)MapConfig.EMapId.EMapId_BattleOfLut)
        {
            if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.IcFuHeroWarManage == null)
            {
                CGameWorld.GetUIManager().AddWindow("FuHeroPlane");
            }
        }
        else
        {
            if (IcCommonUIManager.Instance.IcFuHeroWarManage != null )
            {
                IcCommonUIManager.Instance.DeleteWindow("FuHeroPlane", false);
            }
        }

        // For maps below 1000 and the listed special maps, the countdown is reset and its window
        // closed. m_btnLiKai shows on 401 to 409 and the listed instance maps but not the rest of
        // this group, and the method returns.
        if (imapId < 1000 || imapId == (int)MapConfig.EMapId.EMapId_WarOfHero || imapId == (int)MapConfig.EMapId.EMapId_WarOfHeroKeJu || imapId == (int)MapConfig.EMapId.EMapId_FantasyStoryCopyMap || imapId == (int)MapConfig.EMapId.EMapId_PersonalInstance || imapId == (int)MapConfig.EMapId.EMapId_FinalInstance || imapId == (int)MapConfig.EMapId.EMapId_CoupleParty)
        {
         

            IcDaojishiTime.m_iCount = 0;
            IcDaojishiTime.m_iShengyuTime = 0;

            if (IcDaojishiTime.Instace != null)
            {
                IcCommonUIManager.Instance.DeleteWindow("TimeDaojishipanel", true);
            }
            if (imapId > 400 && imapId < 410 || imapId == (int)MapConfig.EMapId.EMapId_WarOfHero || imapId == (int)MapConfig.EMapId.EMapId_WarOfHeroKeJu || imapId == (int)MapConfig.EMapId.EMapId_FantasyStoryCopyMap || imapId == (int)MapConfig.EMapId.EMapId_PersonalInstance || imapId == (int)MapConfig.EMapId.EMapId_FinalInstance)
            {
                Showbtnlikai(true);
            }
            else
            {
                Showbtnlikai(false);
                
            } 
            return;
        }
        // These two map ids only get m_btnLiKai.
        if (imapId == 10009 || imapId == 10010)
        {
            Showbtnlikai(true);
            return;
        }


        // Counts the remaining seconds until 20:30:00 server time, with the last term rounding up
        // to the next minute. At 19:10:20: (20 - 19) * 3600 + (29 - 10) * 60 + (60 - 20) = 3600 +
        // 1140 + 40 = 4780.
        if (imapId == (int)MapConfig.EMapId.EMapId_LoversPark)
        {
            System.DateTime nowTime = CGameWorld.GetApp().GetServerTime();
            
            if (nowTime.Hour < 21 && nowTime.Minute < 30)
            {
                int ileftTime = (20 - nowTime.Hour) * 3600;
                ileftTime += (29 - nowTime.Minute) * 60;
                ileftTime += (60 - nowTime.Second);

                IcDaojishiTime.m_iCount = 0;
                IcDaojishiTime.m_iShengyuTime = ileftTime;
            }

        }


        // Opens the countdown window when time remains and it is not already open. When the window
        // exists and m_iCount is non-zero, it shows the count.
        if (IcDaojishiTime.Instace == null && IcDaojishiTime.m_iShengyuTime > 0)
        {

                CGameWorld.GetUIManager().AddWindow("TimeDaojishipanel");
           
        }


        if (IcDaojishiTime.Instace != null && IcDaojishiTime.m_iCount != 0)
        {
           
                IcDaojishiTime.Instace.ShowCount();
         
        }

        // Every map that reaches this point shows m_btnLiKai.
        Showbtnlikai(true);
    }
    /// <summary>
    /// onClick is assigned rather than added, so repeated calls keep a single handler. Hiding the
    /// button leaves the handler in place.
    /// </summary>
    public void Showbtnlikai(bool isbFuben)
    {
        m_btnLiKai.SetActive(isbFuben);
        if (isbFuben)
        {
            UIEventListener.Get(m_btnLiKai, -1).onClick = BtnlikaiClick;
        }
    }
	
	[SerializeField]
	private UIAtlas m_zhanLiAtlas;
	[SerializeField]
	private GameObject m_zhanliparent;
	
	/// <summary>
	/// Rebuilds the combat-power display as one sprite per decimal digit, named
	/// zhanli_&lt;digit&gt;, each placed at the running sum of the earlier widths. For 305,
	/// zhanli_3 sits at x 0, zhanli_0 at the first sprite's width, and zhanli_5 after both. All old
	/// children are deleted first.
	/// </summary>
	private void SetZhanLi(int iZhanLi)
	{
		if(m_zhanliparent == null || m_zhanLiAtlas == null)
		{
			return;
		}
		CUtil.DeleteAllChildren(m_zhanliparent);
		string strZhanLi = iZhanLi.ToString();
		int iLen = strZhanLi.Length;
		UISprite sprite;
		int iXPos = 0;
		for(int i = 0; i < iLen; i ++)
		{
			sprite = NGUITools.AddSprite(m_zhanliparent, m_zhanLiAtlas, string.Format("zhanli_{0}", strZhanLi[i]));
			sprite.depth = 10;
			sprite.pivot = UIWidget.Pivot.Left;
			sprite.type = UIBasicSprite.Type.Simple;
			sprite.MakePixelPerfect();
			sprite.cachedTransform.localPosition = new Vector3(iXPos, 0, 0);
			iXPos += sprite.width;
		}
	}
    #region 刷新信息界面信息

    /// <summary>
    /// Ready regulator ticks since the last tracker check; Update resets it to 0 after each
    /// UpdateTask.
    /// </summary>
    private int m_iCountTimeNum = 0;            //数值计数 判断是否需要实时更新任务完成状态

	private IcRegulator m_regulatorHp;
    /// <summary>
    /// Step added to m_iOldExp each frame while the bar animates; StartAddExp recomputes it.
    /// </summary>
    private int m_iAddExp = 0;                      //经验条增加速率
    private bool m_bUpdateAddExp;                   //经验条更新状态
    private int m_iAddExpNum = 0;                   //经验条增加次数   一次最多加10次
    /// <summary>
    /// Stays false until the first experience change, which draws the bar directly; later changes
    /// animate.
    /// </summary>
    private bool m_bUpdateOne = false;              //经验条只傲一次更新 用于刷新显示
    /// <summary>
    /// Level whose maximum experience the bar is measured against. During a level-up animation it
    /// lags behind the real level.
    /// </summary>
    private int m_iAddExpLvl = 0;                   //更新玩家经验条初始玩家等级
    /// <summary>
    /// Sets the counter to 2 so the next ready regulator tick runs UpdateTask.
    /// </summary>
    public void ResteCountTime()
    {
        m_iCountTimeNum = UPDATE_RESET_TIME - 3;
    }
    /// <summary>
    /// Each frame, number keys 1 to 9 press skill slots 0 to 8, then the HUD updaters run. HP/MP,
    /// the task tracker and the item-tip counter advance only on frames where m_regulatorHp reports
    /// ready.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            m_skillObjs[0].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            m_skillObjs[1].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            m_skillObjs[2].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            m_skillObjs[3].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            m_skillObjs[4].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            m_skillObjs[5].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            m_skillObjs[6].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            m_skillObjs[7].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            m_skillObjs[8].OnClick();
        }


        UpdateShowRolePos();
        if (m_regulatorHp != null && m_regulatorHp.IsReady())
        {
            m_iCountTimeNum ++;
            UpdateShowRoleHp();
            if (m_iCountTimeNum >= UPDATE_TASK_TIME)
            {
                UpdateTask();
                m_iCountTimeNum = 0;
            }
            // Every 60 ready ticks, m_bGetItemTishi is set again. StartOnlineAwardClick clears it
            // and zeroes this counter, which restarts the cycle.
            m_iStartTime++;
            if (m_iStartTime >= 60)
            {
                IcCommonUIManager.Instance.m_bGetItemTishi = true;
                m_iStartTime = 0;
            }
        }
		
		
        // These run every frame. The pet and team updaters throttle themselves to half a second,
        // and most of the others redraw only when a cached value changes.
        UpdateInNewGuide();
        UpdateRoleExp();
        UpdateShowBuff();
        UpdateTarRoleHp();
        UpdatePetShow();
        UpdateTeamShow();
        UpdateCollectProgress();
        UpdateTaskProgress();
        UpdateSceneSkillLog();
        UpdateKuangTishi();
		UpdateZhanLi();
        UpdateZhenCheng();

        // The add-item chat command is sent only in development builds.
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.B))
        {
            CGameWorld.GetGameHandler().SendChat(5, "/additem 11001", null);
        }
        
        if (Input.GetKeyDown(KeyCode.N))
        {
            IcCommonUIManager.Instance.OpenWindow("paoshangSellpanel");
            
        }
    }

    /// <summary>
    /// During the new-player guide, the task list's spring panel is pointed back at (0, 0) and
    /// enabled every frame, which holds the list at its origin.
    /// </summary>
    private void UpdateInNewGuide()
    {
        if (CGameWorld.GetGuideManager().IsInNewGuide)
        {
            if (m_TaskSprPanel.target != Vector2.zero)
            {
                m_TaskSprPanel.target = Vector2.zero;
            }
            m_TaskSprPanel.enabled = true;
        }
    }

    [SerializeField]
    private SpringPanel m_TaskSprPanel;

    /// <summary>
    /// Message-box callback: given exactly one stVipShopData argument, it calls
    /// SendBuyVipShopItem(1) on it.
    /// </summary>
    private void SendExpandBack(object[] args)
    {
        if (args.Length == 1)
        {
            stVipShopData vip = (stVipShopData)args[0];
            if (vip != null)
            {
                vip.SendBuyVipShopItem(1);
            }
        }
    }

    /// <summary>
    /// 主角色血量状态	
    /// </summary>
    private void UpdateShowRoleHp()
    {
        // Caches the main role on first use; later reads use the cached reference.
        if (m_mainRole == null)
        {
            m_mainRole  = CGameWorld.MainRole();   
        }
        float fRate = 0;
        int iRate = 0;
        int iValue = m_mainRole.GetAttr((int)ERoleAttr.ERA_HP);
        int iMax = m_mainRole.GetValidAttr((int)ERoleAttr.ERA_MAX_HP);
        if (iMax > 0)
        {
            // Integer percentage capped at 100; 57 HP of 200 gives 5700 / 200 = 28.
            iRate = iValue * 100 / iMax;
			if(iRate > 100)
			{
				iRate = 100;
			}
        }
        // The bar and text change only when the percentage changes. m_iOldHpRate starts at -1, so
        // the first call always draws.
        if (m_iOldHpRate != iRate)
        {
            m_iOldHpRate = iRate;
            fRate = iRate / 100.0f;
            RoleHp = fRate;
            // The bar uses the rounded-down value, but the text never shows 0% while any HP
            // remains: 3 of 1000 gives 0, an empty bar and the text "1%".
            if (iRate == 0 && iValue > 0)
            {
                iRate = 1;
            }
            HpRate = string.Format("{0}%", iRate);
        }

        // MP follows the same percentage, caching and 1% text rules as HP.
        iValue = m_mainRole.GetAttr((int)ERoleAttr.ERA_MP);
        iMax = m_mainRole.GetValidAttr((int)ERoleAttr.ERA_MAX_MP);
        if (iMax > 0)
        {
            iRate = iValue * 100 / iMax;
			if(iRate > 100)
			{
				iRate = 100;
			}
        }
        if (m_iOldMpRate != iRate)
        {
            m_iOldMpRate = iRate;
            fRate = iRate / 100.0f;  
            RoleMp = fRate;
            if (iRate == 0 && iValue > 0)
            {
                iRate = 1;
            }
            MpRate = string.Format("{0}%", iRate);
        }
    }

    /// <summary>
    /// These caches start at -1 so the first comparison against a real value differs and forces a
    /// draw.
    /// </summary>
    int m_iOldHpRate = -1;
    int m_iOldMpRate = -1;
    int m_iOldLvl = -1;
    int m_iOldExp = -1;

    #region 主角色等级，经验值
    /// <summary>
    /// 开始经验增加
    /// </summary>
    /// <param name="iExp">经验值</param>
    private void StartAddExp(int iExp)
    {
        // The step is one tenth of the remaining gap (integer division), or the whole gap when it
        // is under 10. UpdateRoleExp calls this every frame the shown value still differs, so the
        // step shrinks as the bar nears its target. For 1000 to 1250 the steps are 25, 22, 20, 18
        // and so on, with the last few points added at once.
        m_iAddExpNum = 0;
        int iAddExp = iExp - m_iOldExp;
        if (iAddExp >= 10)
        {
            m_iAddExp = iAddExp / 10;
        }
        else
        {
            m_iAddExp = iAddExp;
        }
        m_bUpdateAddExp = true;
    }

    /// <summary>
    /// 经验增长控制，目前屏蔽升级时的跳动
    /// </summary>
    private void UpdateRoleExp()
    {
        // On a level change the label is updated and the animation stopped; the experience block
        // below restarts it in the same frame when needed.
        int iLvl = m_mainRole.GetAttr((int)ERoleAttr.ERA_LEVEL);
        if (m_iOldLvl != iLvl)
        {
            
            m_iOldLvl = iLvl;
            RoleLvl = string.Format("{0}", iLvl);
            m_bUpdateAddExp = false;                    //更新玩家等级升级瞬间停止经验条增加，定值在更新经验
        }
                
        int iExp = m_mainRole.GetAttr((int)ERoleAttr.ERA_Experience);

        if (m_iOldExp != iExp)
        {
            // The first change ever records the level and value and draws directly, without
            // animation. Any positive experience shows at least 0.01 of the bar, and a level
            // maximum of 0 draws it empty.
            if (!m_bUpdateOne)
            {
                m_bUpdateOne = true;
                m_iAddExpLvl = iLvl;
                m_iOldExp = iExp;
                int iMaxExp = CGameWorld.GetRoleManager().GetLevelExe(m_iAddExpLvl);
                if (iMaxExp != 0)
                {
                    if (iExp < 1)
                    {
                        RoleExp = 0;
                    }
                    else
                    {
                        float fRate = iExp / (float)iMaxExp;
                        RoleExp = fRate < 0.01f ? 0.01f : fRate;                //最少显示0.1的百分比
                    }
                }
                else
                {
                    RoleExp = 0;                            //经验给0，目前无意义
                }
            }
            else
            {
                // During a level-up m_iAddExpLvl still holds the old level, so the target becomes
                // that level's maximum and the bar fills completely before restarting.
                if (m_iAddExpLvl != iLvl)
                {
                    int iMaxExp = CGameWorld.GetRoleManager().GetLevelExe(m_iAddExpLvl);
                    if (iMaxExp != 0)
                    {
                        iExp = iMaxExp;
                    }
                }
                StartAddExp(iExp);
            }
            
            
        }

        // Advances the shown value by one step and redraws. At the target the animation stops; if
        // a level-up is pending and the old level is full, the bar resets to 0 on the new level
        // and animates toward the current experience. For example, at level 10 (max 5000) with
        // 4800 shown and level 11 reached with 300, the bar eases to 5000, resets to 0, then eases
        // to 300.
        if (m_bUpdateAddExp)
        {
            if (m_iOldExp != iExp)                              
            {
                if (m_iAddExpNum >= 10)
                {
                    m_iOldExp = iExp;
                }
                else
                {
                    m_iOldExp += m_iAddExp;
                }

                int iMaxExp = CGameWorld.GetRoleManager().GetLevelExe(m_iAddExpLvl);
                if (iMaxExp != 0)
                {
                    if (m_iOldExp < 1)
                    {
                        RoleExp = 0;
                    }
                    else
                    {
                        float fRate = m_iOldExp / (float)iMaxExp;
                        RoleExp = fRate < 0.01f ? 0.01f : fRate;                //最少显示0.1的百分比
                    }
                }
                else
                {
                    RoleExp = 0;                            //经验给0，目前无意义
                }
            }
            else
            {
                m_bUpdateAddExp = false;
                m_iAddExp = 0;
                m_iAddExpNum = 0;
                if (m_iAddExpLvl != iLvl)
                {
                    
                    int iMaxExp = CGameWorld.GetRoleManager().GetLevelExe(m_iAddExpLvl);
                    
                    if(m_iOldExp >= iMaxExp)
					{
						IcLog.Log("update exp " + m_iOldExp + "  " + iMaxExp);	
						m_iAddExpLvl = iLvl;
						m_iOldExp = 0;
						RoleExp = 0;
						iExp = m_mainRole.GetAttr((int)ERoleAttr.ERA_Experience);
						StartAddExp(iExp);	
					}
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// 主角色坐标
    /// </summary>
    [SerializeField]
    private UILabel m_roleCoordinate;
    private string RoleCoordinate
    {
        set
        {
            if (m_roleCoordinate != null)
            {
                m_roleCoordinate.text = value;
            }
        }
    }

    IcPlayer m_mainRole;
    Vector3 m_rolePosition; 
    /// <summary>
    /// Shows the position as integer x and z, each truncated to int before doubling, so x 12.7
    /// shows 24. Nothing is rewritten while the position is unchanged.
    /// </summary>
    private void UpdateShowRolePos()
    {
        if (m_mainRole == null)
        {
            m_mainRole = CGameWorld.MainRole();
        }
        if (m_mainRole != null && m_mainRole.GetGameObject() != null)
        {
            if (m_rolePosition == m_mainRole.GetLocalPosition())
            {
                return;
            }
            m_rolePosition = m_mainRole.GetLocalPosition();  
            RoleCoordinate = "(" + ((int)m_rolePosition.x*2).ToString() + "," + ((int)m_rolePosition.z*2) .ToString() + ")";
        }
    }

    /// <summary>
    /// Number of skill slots filled by the last InitSkill; GetCurSkillPos uses it to place the
    /// marker.
    /// </summary>
    int m_iSkillIndex = 0;
    /// <summary>
    /// Hides all nine skill slots; UpdateShowBuff shows the ones that hold a skill again.
    /// </summary>
    private void ClearSkill()
    {
        for (int i = 0; i < 9; i++)
        {
            if (m_skillObjs[i] != null)
            {
                m_skillObjs[i].gameObject.SetActive(false);
            }
        }
    }

    [SerializeField]
    private IcFightSkillUI[] m_skillObjs = new IcFightSkillUI[9];
    private List<vocationalSkills> m_oallSkills;
    bool m_isbiansheng = false;
    /// <summary>
    /// Rebuilds the skill bar. Skills with m_UIshow 0 to 7 go into a nine-entry table at that
    /// index, and the skill from SetZuoQiSkill goes at the index equal to how many were placed. The
    /// table is then packed into consecutive UI slots: m_UIshow 0, 2 and 5 give a count of 3, the
    /// extra skill lands at 3, and UI slots 0 to 3 receive entries 0, 2, 3 and 5. A skill the
    /// player lacks does not advance the UI slot.
    /// </summary>
    public void InitSkill()
    {
        ClearSkill();

        IcRole player = CGameWorld.MainRole();
        if (player == null)
        {
            return;
        }

        vocationalSkills[] allSkillGroup = new vocationalSkills[9];
        m_oallSkills = CGameWorld.GetSkillManager().GetMainRoleSkillList();
        if (m_oallSkills == null)
        {
            return;
        }

        int iSkillCount = m_oallSkills.Count;

        int iUiSkillCount= 0;
        for (int i = 0; i < iSkillCount; i ++)
        {
            int iIndex = m_oallSkills[i].m_UIshow;
            if (iIndex < 0 || iIndex >= 8)
            {
                continue;
            }
            iUiSkillCount ++;
            allSkillGroup[iIndex] = m_oallSkills[i];         
        }

        CBaseSkill zqSkill = CGameWorld.FightRole().GetPSkill().SetZuoQiSkill();
        if (zqSkill != null)
        {
            allSkillGroup[iUiSkillCount] = new vocationalSkills();
            allSkillGroup[iUiSkillCount].m_skillid = zqSkill.m_iTypeId;
            allSkillGroup[iUiSkillCount].m_UIshow = iUiSkillCount;
        }



        m_iSkillIndex = 0;
        CBaseSkill pSkill = null;
        IcFightSkillUI kSkillUI = null;
        for (int i = 0; i < allSkillGroup.Length; i++ )
        {
            if (allSkillGroup[i] == null)
            {
                continue;
            }

            pSkill = player.FindSkill(allSkillGroup[i].m_skillid);

            if (pSkill == null)
            {
                m_skillObjs[m_iSkillIndex].m_pNowSkill = null;
            }
            else
            {
                kSkillUI = m_skillObjs[m_iSkillIndex];
                if (null == kSkillUI)
                {
                    continue;
                }
                // pSkill is never null inside this branch, so the second argument is always the
                // ESkillFlags_UnActiveSkill flag.
                kSkillUI.UpdateInfo(pSkill, pSkill != null ? ((int)CBaseSkill.ESkillFlags.ESkillFlags_UnActiveSkill) : allSkillGroup[i].m_skillid);
                m_iSkillIndex++;
            }
        }
        // Moves the skill-end marker once the new slot count is known.
        if(m_posCanKao2 != null)
        {
            m_posCanKao2.localPosition = GetCurSkillPos();
        }    
    }


    [SerializeField]
    private CBuffShow[] m_oBuffList = new CBuffShow[BUFF_SHOW_COUNT];
    [SerializeField]
    private CBuffShow[] m_oTarBuffList = new CBuffShow[TAR_BUFF_SHOW_COUNT];
    /// <summary>
    /// Each frame, fills the own buff slots with the first BUFF_SHOW_COUNT buffs and resets any
    /// extra slot that is still showing. The collider that opens the full list is enabled only when
    /// there are more buffs than slots.
    /// </summary>
    private void UpdateShowBuff()
    {
        if (m_mainRole == null)
        {
            m_mainRole = CGameWorld.MainRole();
        }

        if (m_mainRole != null)
        {
            List<IcSkillBufServer> buffInfoList = m_mainRole.GetBuff();
            int buffCount = buffInfoList.Count;

            CBuffShow buffShow = null;
            for (int i = 0; i < BUFF_SHOW_COUNT; i++)
            {
                buffShow = m_oBuffList[i];
                if (buffShow != null)
                {
                    if (i < buffCount)
                    {
                        buffShow.SetBuff(buffInfoList[i]);
                    }
                    else if(buffShow.m_bShow)
                    {
                        buffShow.Init();
                    }                    
                }
            }
            if (buffCount > BUFF_SHOW_COUNT)
            {
                m_BuffsCol.enabled = true;
            }
            else 
            {
                m_BuffsCol.enabled = false;
            }
            // Any buff with a type id above 5500 and up to 5600 hides every skill slot that holds
            // a skill, plus the auto button; without one they are shown again. This per-frame
            // check is also what shows skill slots after InitSkill hides them.
            m_isbiansheng = false;
            for (int i = 0; i < buffInfoList.Count; i++)
            {
                if (buffInfoList[i].m_iTypeId > 5500 && buffInfoList[i].m_iTypeId <= 5600)
                {
                    m_isbiansheng = true;
                }
            }
            if (m_isbiansheng)
            {
                for (int i = 0; i < m_skillObjs.Length; i++)
                {
                    if (m_skillObjs[i].m_pNowSkill != null && m_skillObjs[i].gameObject.activeSelf)
                    {
                        m_skillObjs[i].gameObject.SetActive(false);
                    }
                }
                if (m_allBstButtons[(int)Button_Scatter_Type.BDT_AUTO].activeSelf)
                {
                    m_allBstButtons[(int)Button_Scatter_Type.BDT_AUTO].SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < m_skillObjs.Length; i++)
                {
                    if (m_skillObjs[i].m_pNowSkill != null && !m_skillObjs[i].gameObject.activeSelf )
                    {
                        m_skillObjs[i].gameObject.SetActive(true);
                    }
                }
                if (!m_allBstButtons[(int)Button_Scatter_Type.BDT_AUTO].activeSelf)
                {
                    m_allBstButtons[(int)Button_Scatter_Type.BDT_AUTO].SetActive(true);
                }
            }

            // Target buff slots are filled only while the target panel is active.
            IcRole targetRole = null;
            if (m_bShowTarRole)
            {
                targetRole = m_mainRole.GetSelectedRole();

                if (targetRole != null)
                {
                    buffInfoList = targetRole.GetBuff();
                    buffCount = buffInfoList.Count;

                    for (int i = 0; i < BUFF_SHOW_COUNT; i++)
                    {
                        buffShow = m_oTarBuffList[i];
                        if (buffShow != null)
                        {
                            if (i < buffCount)
                            {
                                buffShow.SetBuff(buffInfoList[i]);
                            }
                            else if (buffShow.m_bShow)
                            {
                                buffShow.Init();
                            }
                        }
                    }                  
                }
            }
        }
    }

    [SerializeField]
    private BoxCollider m_BuffsCol;
    /// <summary>
    /// Toggles the full buff list: opening builds one entry per buff, and closing deletes them.
    /// </summary>
    void BuffsColClck(GameObject go)
    {
        if (go == null)
            return;
        if (!m_IsOpenNow)
        {
            m_IsOpenNow = true;
            m_BuffObj.SetActive(true);
            SetAllBuff();
        }
        else
        {
            m_IsOpenNow = false;
            m_BuffObj.SetActive(false);
            CUtil.DeleteAllChildren(m_Buffgrid.gameObject);
        }
    }

    bool m_IsOpenNow = false;
    [SerializeField]
    private GameObject m_BuffObj;
    [SerializeField]
    private UIGrid m_Buffgrid;
    /// <summary>
    /// Clones the first buff slot's template once per buff. The icon is "buff" plus m_iTuJiId when
    /// that is 4 or less, otherwise "buff0", so 3 gives "buff3" and 7 gives "buff0". The label
    /// takes the first character of the buff name.
    /// </summary>
    private void SetAllBuff()
    {
        List<IcSkillBufServer> buffInfoList = m_mainRole.GetBuff();
        int buffCount = buffInfoList.Count;
        CBuffShow buffShow = m_oBuffList[0];
        for(int i = 0; i < buffCount; i++)
        {
            GameObject o = CUtil.AddChild(m_Buffgrid.gameObject, buffShow.m_pBuffShow.gameObject);
            if (o != null)
            {
                if (buffInfoList[i] == null)
                {
                    return;
                }

                UISprite b = o.transform.GetChild(0).GetComponent<UISprite>();
                if (b == null)
                {
                    return;
                }
                UILabel l = o.transform.GetChild(1).GetComponent<UILabel>();
                if (l == null)
                {
                    return;
                }
                b.spriteName = "buff" + (buffInfoList[i].GetSkillInfo().m_iTuJiId <= 4 ? buffInfoList[i].GetSkillInfo().m_iTuJiId : 0);
                l.text = buffInfoList[i].GetSkillInfo().GetName().Substring(0, 1);

            }
        }
        m_Buffgrid.enabled = true;
    }

    #region 更新右下角信息

    /// <summary>
    /// Three tracker rows. GiveUpMainTask and GiveUpViceTask pass 0 and 1, and each row index
    /// matches the task manager's m_nowTasks.
    /// </summary>
    [SerializeField]
    private GameObject[] m_taskObj = new GameObject[3];                     //任务列表
    [SerializeField]
    private GameObject[] m_taskGiveup = new GameObject[3];                  //放弃
    [SerializeField]
    private UILabel[] m_taskName = new UILabel[3];
    [SerializeField]
    private UILabel[] m_taskInfo = new UILabel[3];
    [SerializeField]
    private GameObject[] m_FeiXing = new GameObject[3];     //飞行
    /// <summary>
    /// Slot ids as last drawn; -1 makes the first UpdateTask treat every slot as new. Slot 1 can
    /// hold ETaskConfig_HuoYue when a HuoYue entry replaces the vice task.
    /// </summary>
    private int[] m_iTaskIds = new int[] { -1, -1, -1 };
    /// <summary>
    /// A single cache shared by all three rows; label text is written only when it differs from
    /// this cache.
    /// </summary>
    private string m_strTaskName = string.Empty;
    private string m_taskState = string.Empty;

    [SerializeField]
    private UILabel m_taskMiaoshu;
    public stHuoYueInfo m_pNowHuoYue;
    private int m_iMyHuoyue;
    private int m_iNowTaskId;
    [SerializeField]
    private GameObject m_KuangTishi;

    /// <summary>
    /// The m_FeiXing buttons get their handlers on the first UpdateTask rather than in Start.
    /// </summary>
    private bool isOn = false;

    /// <summary>
    /// Runs every third ready regulator tick. It returns at once while the task manager has not
    /// flagged a change and the main task is valid, so a rebuild needs BChangeNowTask (set by
    /// Clear) or a missing main task.
    /// </summary>
    private void UpdateTask()
    {
        if (!isOn)
        {
            for (int i = 0; i < 3; i++)
            {
                UIEventListener.Get(m_FeiXing[i], i).onClickIndex += DeliveryToTarget;
            }
            isOn = true;
        }
        IcTask task = null;
        task = CGameWorld.GetTaskManager().m_nowTasks[0];
        if (!CGameWorld.GetTaskManager().BChangeNowTask && task != null && task.m_id > 0)
        {
            return;
        }

        if (task != null)
        {
            m_iNowTaskId = task.m_id;
            CGameWorld.GetTaskManager().m_iNowTaskId = m_iNowTaskId;
        }

        CGameWorld.GetTaskManager().BChangeNowTask = false;
        bool bReset = false;
        IcTask kTask = null;
        // A slot counts as changed only when it receives a new positive id; the new id is recorded
        // either way.
        for (int i = 0; i < 3; i++ )
        {
            kTask = CGameWorld.GetTaskManager().m_nowTasks[i];
            if (kTask == null)
            {
                continue;
            }
            if (m_iTaskIds[i] == kTask.m_id )
            {
                continue;
            }

            m_iTaskIds[i] = kTask.m_id;

            if (kTask.m_id < 1)
            {
                continue;
            }
            bReset = true;
        }
        // With no accepted main task, slot 0 falls back to GetAccaptMainTask, and that task's id
        // becomes the current task id.
        if (task == null || task.m_id < 1)
        {
            bReset = true;
            task = CGameWorld.GetTaskManager().GetAccaptMainTask();

            // 重新初始化主线任务ID
            if (task != null)
            {
                m_iTaskIds[0] = task.m_id;
                m_iNowTaskId = task.m_id;
                CGameWorld.GetTaskManager().m_iNowTaskId = m_iNowTaskId;
            }
        }

        m_pNowHuoYue = null;
        // An empty vice slot shows the current HuoYue entry instead, marked with the
        // ETaskConfig_HuoYue id so SetTaskState and SetTaskPos treat it specially.
        IcTask viceTask = CGameWorld.GetTaskManager().m_nowTasks[1];
        if (viceTask == null || viceTask.m_id < 1)
        {
            m_pNowHuoYue = CGameWorld.GetHuoYueData().GetNowHuoYue(out m_iMyHuoyue);
            if (m_pNowHuoYue != null)
            {
                bReset = true;
                m_iTaskIds[1] = (int)IcTask.ETaskConfig.ETaskConfig_HuoYue;         //支线是特殊的活动，标记其ID，不影响之前的代码
            }
        }
        // A positive id in slot 2 forces a relayout on every pass.
        if (this.m_iTaskIds[2] > 0)
        {
            bReset = true;
        }

        

        for (int i = 0; i < 3; ++i)
        {
            kTask = CGameWorld.GetTaskManager().m_nowTasks[i];
            // With no accepted main task, slot 0 draws the fallback task with bNextMain true; the
            // other rows draw whatever m_nowTasks holds.
            if (i == 0)
            {
                if (kTask == null || kTask.m_id < 1)
                {
                    SetTaskState(task, i, true);
                    continue;
                }
            }
            SetTaskState(kTask, i, false);
        }
        if (bReset)
        {
            SetTaskPos();
        }
    }

    /// <summary>
    /// 将两个任务之间的距离统一
    /// </summary>
    private void SetTaskPos()
    {
        // Stacks the visible rows downward from y 80. After row 0 the gap is 65 plus its info
        // label height plus any description height beyond two lines; after the other rows it is 45
        // plus the info height. With a row 0 info height of 40 and a two-line description, the
        // next visible row sits at 80 - 105 = -25. Rows with id 0 or less are hidden.
        int iNum = 0;//任务数量
        int iShiGePos = 0;

        for (int i = 0; i < 3; i++)
		{
			if(this.m_taskObj[i] == null || this.m_taskGiveup[i] == null)
			{
				continue;
			}

            if (m_iTaskIds[i] > 0)
            {
                m_taskObj[i].SetActive(true);
                m_taskObj[i].transform.localPosition = new UnityEngine.Vector3(0, 80 - iShiGePos, 0);
                if (i == 0)
                {
                    iShiGePos += 65;
                }
                else
                {
                    iShiGePos += 45;
                }
                iShiGePos += m_taskInfo[i].height;
                if (i == 0 && m_taskMiaoshu.height > m_taskMiaoshu.fontSize * 2)
                {
                    iShiGePos += m_taskMiaoshu.height - m_taskMiaoshu.fontSize * 2;
                }
                iNum++;

                // The HuoYue entry has no give-up button; real tasks show it when m_bGiveUp is
                // set.
                if (m_iTaskIds[i] == (int)IcTask.ETaskConfig.ETaskConfig_HuoYue)
                {
                    m_taskGiveup[i].SetActive(false);                               //活跃用做支线
                }
                else
                {
                    IcTask kTask = CGameWorld.GetTaskManager().FindTask(m_iTaskIds[i]);
                    if (kTask != null)
                    {
                        m_taskGiveup[i].SetActive(kTask.m_bGiveUp);                     //放弃的按钮
                    }
                }

            }
            else
            {
                m_taskObj[i].SetActive(false);
            }
        }

    }

    [SerializeField]
    private UISlider m_slider;
    [SerializeField]
    private UILabel m_zhangJie;
    [SerializeField]
    private GameObject m_qiangHuaBtnEffectParent;
    /// <summary>
    /// Runs every frame: chapter title, chapter slider, and the effect placed at x = -180 + 185
    /// times the fraction, so 0.5 gives -87.5.
    /// </summary>
    private void UpdateZhenCheng()
    {
        m_zhangJie.text = ShowSliInfo();
        m_slider.value = ShowJinDu();
        m_qiangHuaBtnEffectParent.transform.localPosition = new Vector3(-180 + 185 * ShowJinDu(), 0);
    }
    int chapterIndex = 0;
    int iNowTask = 0;
    /// <summary>
    /// Chapter number = 1 + count of chapter boundaries (m_iTaskGuan) below the current task id.
    /// With no current task it shows the total chapter count. This also sets chapterIndex and
    /// iNowTask, which ShowJinDu reads.
    /// </summary>
    private string ShowSliInfo()
    {
        iNowTask = CGameWorld.GetTaskManager().m_iNowTaskId;
        if (iNowTask == 0)
        {
            return string.Format(Language.Get("Task_MainCityTitle"), (CUtil.GetChinaNumber(CGameWorld.GetTaskManager().m_iTaskGuan.Length)));
        }
        else
        {
            chapterIndex = 0;
            int[] iNum = CGameWorld.GetTaskManager().m_iTaskGuan;
            for (int i = 0; i < iNum.Length; i++)
            {
                if (iNum[i] < iNowTask)
                {
                    chapterIndex++;
                }
            }
            iNum = null;
            return string.Format(Language.Get("Task_MainCityTitle"), (CUtil.GetChinaNumber((chapterIndex + 1))));
        }
    }

    /// <summary>
    /// Fraction of the current chapter completed. With boundaries [10,25] and current task 18
    /// (chapterIndex 1), it gives (18-10)/(25-10) = 8/15. Must run after ShowSliInfo, which sets
    /// chapterIndex.
    /// </summary>
    private float ShowJinDu()
    {
        if (iNowTask == 0)
        {
            return 1;
        }
        // The first chapter uses 0 as its previous boundary: boundaries [10, 25] with task 4 give
        // 4 / 10. A chapter of zero width is treated as width 1.
        int mTask = CGameWorld.GetTaskManager().m_iTaskGuan[chapterIndex];
        int nLastTask = 0;
        float slider = 0;
        
        int mNum = chapterIndex - 1;
        if (mNum >= 0)
        {
            nLastTask = CGameWorld.GetTaskManager().m_iTaskGuan[mNum];
        }
        if (iNowTask >= mTask)
            slider = 1;
        else
        {
            int missionnum = mTask - nLastTask;
            if (missionnum < 1)
            {
                missionnum = 1;
            }
            int lnum = iNowTask - nLastTask;
            if (lnum < 0)
            {
                lnum = 0;
            }
            slider = (float)lnum / missionnum;
        }
        return slider;
    }
    
    /// <summary>
    /// 飞星
    /// </summary>
    /// <param name="go"></param>
    /// <param name="num"></param>
    private void DeliveryToTarget(GameObject go, int num)
    {
        // Handles the m_FeiXing button for a slot; it is ignored during the guide. After tracking
        // starts, a pathfinding task that forbids flying shows a tip. Otherwise, if a map target
        // is set and SendToMapServer accepts it, the role stops, drops its targets, and the target
        // script runs one second later.
        if (CGameWorld.GetGuideManager().IsInNewGuide)
        {
            return;
        }

        if (num == (int)ETaskIndex.Main)
        {
            TakeTaskMain();
        }
        else if (num == (int)ETaskIndex.Vice)
        {
            TakeTaskVice();
        }
		else if (num == (int)ETaskIndex.Daily)
		{
			TakeTaskDaily();
		}
        IcTask task = CGameWorld.GetTaskManager().PATHFINDING_TASK;
        if (task != null && !task.m_bFly)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_MainCity_3"));
            return;
        }
        stMapLevel pMapLevel = IcCommonUIManager.Instance.TaskMapTarget;
        if (pMapLevel != null && CGameWorld.GetSceneManager().SendToMapServer(pMapLevel, false))
        {
            CGameWorld.MainRole().StopMove();
            CGameWorld.MainRole().StopNavigation();
            CGameWorld.MainRole().SetAttackTarget(null);
            CGameWorld.MainRole().SelectedRole(null);
            m_mapLevel = pMapLevel;

            StartCoroutine(DelayShowTask());
        }
    }

    stMapLevel m_mapLevel = null;
    /// <summary>
    /// Waits one second, then reads m_mapLevel, so a later trigger within that second replaces the
    /// target used. A target id of 0 runs nothing.
    /// </summary>
    private IEnumerator DelayShowTask()
    {
        if (m_mapLevel == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(1.0f);
       
        int iTargetId = m_mapLevel.m_iTargetId;
        if (iTargetId != 0)
        {
            IcCommonUIManager.Instance.ExecLua(iTargetId);
        }
    }

    /// <summary>
    /// True while slot 0 shows a level-based achievement instead of a locked main task.
    /// TakeTaskMain then opens that achievement's panel, and Setbcj clears the flag.
    /// </summary>
    bool m_bCj = false;
    /// <summary>
    /// For tasks 16 and 38 the hint flag is raised only on the first in-progress pass; this
    /// remembers that pass, and any other task resets it.
    /// </summary>
    bool m_bisRest = false;
    bool m_bClickTaskForTishi = false;

    /// <summary>
    /// 设置任务状态显示
    /// </summary>
    /// <param name="pTask"></param>
    /// <param name="iIndex"></param>
    private void SetTaskState(IcTask pTask, int iIndex, bool bNextMain)
    {
        // Builds each row's state and name text and writes them only when they differ from the
        // shared caches. The HuoYue entry, a missing task and an id below 1 return early.
        string strState = Language.Get("TipsNoTask");
        string strName = string.Empty;
        string strType = string.Empty;

        if (m_iTaskIds[iIndex] == (int)IcTask.ETaskConfig.ETaskConfig_HuoYue && m_pNowHuoYue != null)
        {
            strName = m_pNowHuoYue.m_strName;
            if (iIndex == (int)ETaskIndex.Main)
            {
                IcLuaEngine.ExecLuaFile(string.Format("otherdata/attrres/task/info/ui{0}", m_iTaskIds[iIndex]));
            }
            // At the target count the state asks the player to claim; otherwise it shows
            // current/max, so 3 of 5 gives "(3/5)".
            if (m_iMyHuoyue >= m_pNowHuoYue.m_iMax)
            {
                strState = string.Format("[ff0000]{0}[-]:("+Language.Get("BtnClickAward")+")\t", m_pNowHuoYue.m_strInfo);
            }
            else
            {
                strState = string.Format("[ff0000]{0}[-]:({1}/{2})\t", m_pNowHuoYue.m_strInfo, m_iMyHuoyue, m_pNowHuoYue.m_iMax);
            }

            if (strState != m_taskState)
            {
                m_taskInfo[iIndex].text = strState;
                m_taskState = strState;
            }

            if (strName != m_strTaskName)
            {
                if (iIndex == (int)ETaskIndex.Main)
                {
                IcLuaEngine.ExecLuaFile(string.Format("otherdata/attrres/task/info/ui{0}", pTask.m_id));

                }
                m_taskName[iIndex].text = strType + strName;
                m_strTaskName = strType + strName;
            }
            return;
        }

        if (pTask == null || m_taskInfo[iIndex] == null)
        {
            if (strState != m_taskState)
            {
                m_taskInfo[iIndex].text = strState;
                m_taskState = strState;
            }
            return;
        }
        // An id below 1 clears the state cache so the next real text is always written, but leaves
        // the labels as they are.
        if (pTask.m_id < 1)
        {
            m_taskState = string.Empty;
            return;
        }

        strName = pTask.m_name;
        if (pTask.m_id == (int)IcTask.ETaskConfig.ETaskConfig_Mine)
        {
            strName = Language.Get("TaskGetMoney") + pTask.m_iItemCount[0];
        }
        int iLvl = CGameWorld.MainRole().GetLevel();

        
        // bNextMain means the fallback main task is not accepted yet. At too low a level the row
        // shows an achievement when ShowCjfinished finds one, otherwise the unlock level, and may
        // queue a guide. At a high enough level it names the start NPC.
        if (bNextMain)
        {
            if (iLvl < pTask.m_level)
            {
                if (this.ShowCjfinished(iIndex))
                {
                    m_bCj = true;
                }
                else
                {
                    m_bCj = false;
                    strState = string.Format(Language.Get("TipsTaskOpenLv"), pTask.m_level);
                }

                int doeventnum = IcCommonUIManager.Instance.GetDoEventNum((int)ERoleAttr.ERA_LEVEL, (int)IcGuide.EGuide.EGuide_FuLao);
                if (doeventnum == 0)
                {
                   
                    if (IcCommonUIManager.Instance.MainCityManage != null && IcCommonUIManager.Instance.GuidePanelManager == null)
                    {
                        CGameWorld.GetGuideManager().SetLaterGuide(NewGuideModule.EGM_FumozheTask);
                    }
                }
               
            }
            else
            {
                m_bCj = false;
                // iPhyle is clamped to 0 or 1 before it indexes the NPC arrays.
                int ilev = CGameWorld.GetTaskManager().iPhyle;
                if (ilev < 0 || ilev > 1)
                {
                    ilev = 0;
                }
                int NpcId = pTask.m_iStartNpc[ilev];
                IcRoleInfo roleTp = CGameWorld.GetRoleManager().FindCreatureTP(NpcId);
                if (roleTp != null)
                {
                    strState = string.Format(Language.Get("TaskFindNPC")+":[u]{0}[/u]", IcColorDB.GetColorFormatStr(IcColorDB.blue, roleTp.GetName()));
                }
            }
        }
        else
        {
            int ilev = CGameWorld.GetTaskManager().iPhyle;
            if (ilev < 0 || ilev >= 2)
            {
                ilev = 0;
            }
            // A task that is not yet accepted hides its row and names its start NPC. Slot 0 falls
            // back to the TaskClear text when the NPC is unknown.
            if (!CGameWorld.GetTaskManager().IsNowTask(pTask.m_id))     //接NPC阶段
            {
                
                m_taskObj[iIndex].SetActive(false);
                int NpcId = pTask.GetStartNpc(ilev);
                
                IcRoleInfo roleTp = CGameWorld.GetRoleManager().FindCreatureTP(NpcId);
                if (roleTp != null)
                {
                    strState = string.Format(Language.Get("TaskFindNPC")+"{0}", IcColorDB.GetColorFormatStr(IcColorDB.blue, roleTp.GetName()));
                }
                else if (iIndex == 0)
                {
                    strState = Language.Get("TaskClear");
                }
                else
                {
                    strState = "接取npc 表填错了吧"; 
                }
            }
            else
            {
                int NpcId = pTask.m_iOverNpc[ilev];
                // A finished task names the hand-in NPC, or shows the click-to-complete text when
                // the NPC id is 0 or less, and raises the hint flag.
                if (pTask.CheckFinished(NpcId))
                {
                    if (NpcId > 0)
                    {
                        IcRoleInfo roleTp = CGameWorld.GetRoleManager().FindCreatureTP(NpcId);

                        if (roleTp != null)
                        {
                            strState = string.Format(Language.Get("TaskFindNPC")+":[u]{0}[/u]", IcColorDB.GetColorFormatStr(IcColorDB.blue, roleTp.GetName()));
                        }
                    }
                    else
                    {
                        strState = Language.Get("BtnClickComplete");
                    }
                    m_bClickTaskForTishi = true;
                }
                else
                {
                    if (pTask.IsType((int)TaskType.ETT_DOING))
                    {
                        strState = pTask.GetTaskState();

                    }
                    if (pTask.m_id == 16 || pTask.m_id == 38)
                    {
                        if (!m_bisRest)
                        {
                            m_bisRest = true;
                            m_bClickTaskForTishi = true;
                        }
                        else
                        {
                            m_bClickTaskForTishi = false;
                        }
                    }
                    else
                    {
                        m_bisRest = false;
                        m_bClickTaskForTishi = false;
                    }
                }
            }
        }

        // The hint frame appears only for main tasks that IsGuideGuan accepts, with the hint flag
        // raised and outside the guide; the spring panel scrolls the list to (0, -15). The flag is
        // then set true for the next pass.
        if (iIndex == (int)ETaskIndex.Main)
        {
            if (CGameWorld.GetTaskManager().IsGuideGuan(pTask.m_id) && m_bClickTaskForTishi && !CGameWorld.GetGuideManager().IsInNewGuide)
            {
                if (m_TaskSprPanel.target != new Vector2(0, -15))
                {

                    m_TaskSprPanel.target = new Vector2(0, -15);
                }
                m_TaskSprPanel.enabled = true;
                m_KuangTishi.SetActive(true);
            }
            else
            {
                m_KuangTishi.SetActive(false);
            }
            m_bClickTaskForTishi = true;
        }
        // In achievement mode ShowCjfinished has already written the labels, so they are left
        // untouched.
        if (m_bCj && iIndex == (int)ETaskIndex.Main)
        { return; }
        if (strState != m_taskState)
        {
            m_taskInfo[iIndex].text = strState;
            m_taskState = strState;
        }
        if (iIndex == (int)ETaskIndex.Main)
        {
            // The main row's UI script runs on every call, not only when the text changes.
            IcLuaEngine.ExecLuaFile(string.Format("otherdata/attrres/task/info/ui{0}", pTask.m_id));
        }
        if (strName != m_strTaskName)
        {
            m_taskName[iIndex].text = strType + strName;
            m_strTaskName = strType + strName;
        }
    }

    /// <summary>
    /// Only the Daily index gets a prefix; every other index returns an empty string.
    /// </summary>
    private string GetTaskType(int iType)
    {
        if (iType == (int)ETaskIndex.Main)
        {
            return string.Empty;
        }
        else if (iType == (int)ETaskIndex.Vice)
        {
            return string.Empty;
        }
        else if (iType == (int)ETaskIndex.Daily)
        {
            return string.Format("{0} - ", Language.Get("Text_Daily"));
        }
        return string.Empty;
    }
    #region 成就
    public void Setbcj()
    {
        m_bCj = false;
    }
    /// <summary>
    /// Sets the main task description and moves row 0's info label down by the height beyond two
    /// lines: font size 20 and height 60 give an offset of 20, placing the label at y -78.9. The
    /// rows are then re-stacked.
    /// </summary>
    public void SetTaskMiaoshu(string str)
    {
        m_taskMiaoshu.text = str;
        float Pos = 0;
        if (m_taskMiaoshu.height > m_taskMiaoshu.fontSize * 2)
        {
            Pos = m_taskMiaoshu.height - m_taskMiaoshu.fontSize * 2;
        }
        m_taskInfo[0].transform.localPosition = new Vector3(10, -58.9f - Pos);
        SetTaskPos();
    }

    int m_bNowTaskId = 0;
    /// <summary>
    /// The achievement id is the level plus 100, so level 35 uses 135. Nothing is drawn and false
    /// is returned when there is no such achievement, when its goto panel id is 220 to 226, or when
    /// it is already claimed. Otherwise the row gets its name and progress, and the method returns
    /// true.
    /// </summary>
    private bool ShowCjfinished(int index)
    {
        int iLevl = CGameWorld.MainRole().GetLevel();
        int iCjId = iLevl + 100;
        stAchievementInfo kAchievementInfo = CGameWorld.GetHuoYueData().FindAchievement(iCjId);            //指定的成就数据
        if (kAchievementInfo == null)
        {
            return false;
        }

        stGetAchievementInfo kGetAchievementInfo = CGameWorld.GetHuoYueData().FindGetAchievement(iCjId);  //完成成就数据

        int igotopanelid = kAchievementInfo.m_GotoPanelId- 200;
        if (igotopanelid >= 20 && igotopanelid < 27)
        {
            return false;
        }
        
        m_taskName[index].text = string.Format("{0} - {1}", Language.Get("TextAchievement"), kAchievementInfo.m_strName);

        m_taskMiaoshu.text = string.Empty;
        // Lower rows are first moved back up by this row's old extra height, then down by the new
        // one after the text changes, so the shift follows the info label's height.
        if (m_taskInfo[index].height > m_taskInfo[index].fontSize)
        {
            for (int i = index + 1; i < 3; i++)
            {
                Vector2 pos = m_taskObj[i].transform.localPosition;
                m_taskObj[i].transform.localPosition = new Vector3(pos.x, pos.y + m_taskInfo[index].height - m_taskInfo[index].fontSize);
            }
        }
        if (kGetAchievementInfo == null)
        {
            m_taskInfo[index].text = string.Format("{0}([FF0000]{1}[-]/{2})", kAchievementInfo.m_discribe, 0, kAchievementInfo.m_iTimeNum);
        }
        else
        {
            if (kGetAchievementInfo.m_istate == 1)      //已领取状态
            {
                return false;
            }
            else if (kGetAchievementInfo.m_iFinishedNum >= kAchievementInfo.m_iTimeNum)
            {
                m_taskInfo[index].text = string.Format("{0}(" + Language.Get("TipsComplete") + ")", kAchievementInfo.m_discribe);
            }
            else
            {
                m_taskInfo[index].text = string.Format("{0}([FF0000]{1}[-]/{2})", kAchievementInfo.m_discribe, kGetAchievementInfo.m_iFinishedNum, kAchievementInfo.m_iTimeNum);
            }
        }

        if (m_taskInfo[index].height > m_taskInfo[index].fontSize)
        {
            for (int i = index + 1; i < 3; i++)
            {
                Vector2 pos = m_taskObj[i].transform.localPosition;
                m_taskObj[i].transform.localPosition = new Vector3(pos.x, pos.y - m_taskInfo[index].height + m_taskInfo[index].fontSize);
            }
        }
        return true;
    }

    /// <summary>
    /// Uses the same achievement lookup as ShowCjfinished. A missing or unfinished progress record
    /// opens the goto panel; finished but unclaimed closes other windows and opens the achievement
    /// window for that id; claimed does nothing.
    /// </summary>
    private void GotoPanel()
    {
        int iLevl = CGameWorld.MainRole().GetLevel();
        int iCjId = iLevl + 100;
        stAchievementInfo kAchievementInfo = CGameWorld.GetHuoYueData().FindAchievement(iCjId);//指定的成就数据
        if (kAchievementInfo == null)
        {
            return;
        }

        stGetAchievementInfo kGetAchievementInfo = CGameWorld.GetHuoYueData().FindGetAchievement(iCjId);    //完成成就数据
        if (kGetAchievementInfo == null)
        {
            OpenPanel(kAchievementInfo.m_GotoPanelId);
        }
        else
        {
            if (kGetAchievementInfo.m_istate == 1)      //已领取状态
            {
                return;
            }
            else if (kGetAchievementInfo.m_iFinishedNum >= kAchievementInfo.m_iTimeNum)
            {
                IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
                IcCommonUIManager.Instance.OpenWindow("AchievementPlane");
                IcCommonUIManager.Instance.m_iFinishedid = iCjId;
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildXuanzhan;
            }
            else
            {
                OpenPanel(kAchievementInfo.m_GotoPanelId);
            }
        }
    }

    /// <summary>
    /// 成就打开面板
    /// </summary>
    /// <param name="igotopanelid">成就ID</param>
    private void OpenPanel(int igotopanelid)
    {
        // Goto ids 100 to 199 open the guild window and 200 and above the activity window; lower
        // ids only set gotoTarget.
        int iGotoMel = igotopanelid;
        IcCommonUIManager.Instance.gotoTarget = (EMaterialDefault)iGotoMel;
        if (IcCommonUIManager.Instance == null)
        {
            return;
        }
        if (iGotoMel >= 100 && iGotoMel < 200)              //门派 跨服PK
        {
            IcCommonUIManager.Instance.OpenWindow("myguildpanel");
        }
        else if (iGotoMel >= 200)                           //活动
        {
            IcCommonUIManager.Instance.OpenWindow("HuodongPanel");
        }
        
    }
    #endregion

    #region 任务追踪
    /// <summary>
    /// Tracks the main row. It is refused on maps that cannot be flown to, and in achievement mode
    /// it opens the achievement panel instead.
    /// </summary>
    public void TakeTaskMain()          //主线任务追踪
    {
        if (!CGameWorld.GetMap().CanBeFly())
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_MainCity_4"));
            return;
        }

        if (m_bCj)
        {
            GotoPanel();   
            return;
        }

        IcTask ktaskMain = CGameWorld.GetTaskManager().m_nowTasks[(int)ETaskIndex.Main];

       
        // For an accepted main task, an unfinished IsGuanTask task asks before entering its
        // battle. The first such task (GuanIndex 0) also checks combat power against 11000 and
        // offers ItemStrengthenPlane as the second button. A finished one needs the current map to
        // be a valid path node before walking to the NPC.
        if (ktaskMain.m_id > 0)
        {        
            if (CGameWorld.GetTaskManager().IsGuanTask(ktaskMain.m_id))
            {
                if (!ktaskMain.CheckFinished(1))
                {
                    int iIndex = CGameWorld.GetTaskManager().GuanIndex(ktaskMain.m_id);
                    if (iIndex == 0)
                    {
                        int battleNum = CGameWorld.MainRole().GetZhanLi();
                        int battleTaskMin = 11000;
                        if (battleNum >= battleTaskMin)
                        {
                            IcMessageBox.ShowMessage(Language.Get("TipsEnterMap"), Language.Get("OK"), Language.Get("Cancel"), IntoMap, null, ktaskMain);             
                        }
                        else
                        {
                            string strBattle = string.Format(Language.Get("TipsBattleNumNotEnough") , battleTaskMin);
                            IcMessageBox.ShowMessage(strBattle, Language.Get("Text_ContinueToFight"), Language.Get("Text_StrengEquip"), IntoMap, GotoQianghua, ktaskMain);     
                        }
                    }
                    else
                    {
                        IcMessageBox.ShowMessage(Language.Get("TipsEnterMap"), Language.Get("OK"), Language.Get("Cancel"), IntoMap, null, ktaskMain);               
                    }
                
                }
                else
                {
                    CMapNodeSearchManage pMapPath = CGameWorld.GetSceneManager().GetMapPath();
                    if (pMapPath != null && CGameWorld.GetMap() != null)
                    {
                        int iFromNode = CGameWorld.GetMap().m_iId;
                        if (!pMapPath.NodeIsValid(iFromNode))
                        {
                            IcMessageQueue.PushMessage(Language.Get("Tips_MainCity_5"));
                            return;
                        }
                    }
                 
                    CGameWorld.GetTaskManager().GoToNpc((int)ETaskIndex.Main);
                }
            }
            else
            {
                CGameWorld.GetTaskManager().GoToNpc((int)ETaskIndex.Main);
               
            }            
        }
        else
        {
            // With no accepted main task, the role walks to the next one's start NPC when the
            // level allows.
            ktaskMain = CGameWorld.GetTaskManager().GetAccaptMainTask();
            int iLvl = CGameWorld.MainRole().GetLevel();
            if (iLvl >= ktaskMain.m_level)
            {
                CGameWorld.GetTaskManager().GoToNpc(ktaskMain, true);        
            }
        }
        
        // Every path that reaches here sets automatic task mode for the main row.
        SetAutoTask(ETaskIndex.Main);

        m_KuangTishi.SetActive(false);
    }

    /// <summary>
    /// Confirmation callback: given one IcTask argument, it sends ECmd_BattleTask with
    /// BattleType_Task, an int 0, and the task id as a short.
    /// </summary>
    private void IntoMap(object[] args)
    {
        if (args.Length == 1)
        {
            IcTask kTask = (IcTask)args[0];
            CG_CmdPacket kPacket = CGameWorld.GetApp().MapNet.BeginWrite();
            kPacket.WriteShort((short)ECmdType.ECmd_BattleTask);
            kPacket.WriteByte((sbyte)BattleType.BattleType_Task);
            kPacket.WriteInt(0);
            kPacket.WriteShort((short)kTask.m_id);
            CGameWorld.GetApp().MapNet.Send(kPacket);
        }
    }

    private void GotoQianghua(object[] args)
    {
        IcCommonUIManager.Instance.OpenWindow("ItemStrengthenPlane");
    }

    /// <summary>
    /// Tracks the vice row. For the HuoYue entry, a completed one opens BoxAward; otherwise it is
    /// traced, unless the map cannot be flown to and its m_iTrack is above 1000.
    /// </summary>
    public void TakeTaskVice()
    {
        if (m_iTaskIds[1] == (int)IcTask.ETaskConfig.ETaskConfig_HuoYue && m_pNowHuoYue != null)
        {
            if (CGameWorld.GetHuoYueData().IsComplete(m_pNowHuoYue.m_eType))
            {
                //获取领取
                CGameWorld.GetUIManager().AddWindow("BoxAward");
            }
            else
            {
                if (!CGameWorld.GetMap().CanBeFly() && m_pNowHuoYue.m_iTrack > 1000)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_MainCity_4"));
                    return;
                }


                CGameWorld.GetHuoYueData().HuoYueTrace(m_pNowHuoYue);

                
            }
            return;
        }

        // On maps that cannot be flown to, only collection tasks and task 805 can be tracked.
        if (!CGameWorld.GetMap().CanBeFly())
        {

            IcTask pTask = CGameWorld.GetTaskManager().m_nowTasks[(int)ETaskIndex.Vice];
            if (pTask == null)
            { 
                return;
            }
            if (pTask.m_type != (int)TaskType.ETT_COLLECTION && pTask.m_id != 805)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_MainCity_4"));
                return;
            }
        }

        IcTask ktaskvice = CGameWorld.GetTaskManager().GetNowTaskByIndex(ETaskIndex.Vice);

        if (ktaskvice != null )
        {
            // A task flagged m_bMysteriousTask only opens its detail window. Task 901 is walked to
            // without automatic task mode.
            if (ktaskvice.m_bMysteriousTask)
            {
                IcCommonUIManager.Instance.OpenWindow("taskdetailpanel");
                return;
            }

            CGameWorld.GetTaskManager().GoToNpc((int)ETaskIndex.Vice);
            if (ktaskvice.m_id != 901)
            {
                SetAutoTask(ETaskIndex.Vice);
            }
        }
    }

    public void TakeTaskDaily()
    {
        // On maps that cannot be flown to, only collection tasks, finished tasks, or tasks whose
        // first kill type is 8037 or 8038 can be tracked.
        if (!CGameWorld.GetMap().CanBeFly())
        {

            IcTask pTask = CGameWorld.GetTaskManager().m_nowTasks[(int)ETaskIndex.Daily];
            if (pTask == null)
            {
                return;
            } 
            if (pTask.m_type != (int)TaskType.ETT_COLLECTION && !pTask.CheckFinished(1))
            {
                int iKillId = pTask.m_iKillType[0];
                if(iKillId != 8037 && iKillId != 8038)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_MainCity_4"));
                    return;
                }
            }
        }
		
		// Automatic task mode is set only when GoToNpc returns false.
		if(!CGameWorld.GetTaskManager().GoToNpc((int)ETaskIndex.Daily))
		{
			SetAutoTask(ETaskIndex.Daily);
		}
    }

    /// <summary>
    /// Looks up the task for the slot and sets it as the role's auto task.
    /// </summary>
    void SetAutoTask(ETaskIndex type)
    {
        IcTask task = CGameWorld.GetTaskManager().GetNowTaskByIndex(type);
        CGameWorld.MainRole().SetAutoTask(task, true);
    }

    #endregion

    #region 放弃任务
    /// <summary>
    /// Asks for confirmation, passing slot 0. GiveUpTask reads the slot's id when OK is pressed,
    /// not when the box opens.
    /// </summary>
    public void GiveUpMainTask()
    {
        int iIndex = 0;
        IcMessageBox.ShowMessage(Language.Get("Tips_MainCity_6"), Language.Get("OK"), Language.Get("Cancel"), GiveUpTask, null, iIndex);

    }

    public void GiveUpViceTask()
    {
        int iIndex = 1;
        IcMessageBox.ShowMessage(Language.Get("Tips_MainCity_6"), Language.Get("OK"), Language.Get("Cancel"), GiveUpTask, null, iIndex);
    }

    public void GiveUpDailyTask()
    {
        int iIndex =(int)ETaskIndex.Daily;
		IcMessageBox.ShowMessage(Language.Get("Tips_MainCity_6"), Language.Get("OK"), Language.Get("Cancel"), GiveUpTask, null, iIndex);
    }

    /// <summary>
    /// Cancels whichever task id m_iTaskIds holds for the given slot at the moment of confirmation.
    /// </summary>
    private void GiveUpTask(object[] arg)
    {
        if (arg.Length != 1)
        {
            return;
        }
        int iIndex = (int)arg[0];
        CGameWorld.GetTaskManager().CancelTask(m_iTaskIds[iIndex]);
    }

    #endregion
    #endregion
    #endregion

    #region 目标信息显示
    [SerializeField]
    private GameObject m_TarRoleIcon;
    [SerializeField]
    private UILabel m_TarRoleName;
    [SerializeField]
    private UILabel m_TarRoleLvl;
    [SerializeField]
    private UISprite m_TarRoleHp;
    [SerializeField]
    private UILabel m_TarhpRate;
    [SerializeField]
    private GameObject m_TarInfo;
    private string TarRoleName
    {
        set
        {
            if (m_TarRoleName != null)
            {
                m_TarRoleName.text = value;
            }
        }
    }

    private string TarRoleLvl
    {
        set
        {
            if (m_TarRoleLvl != null)
            {
                m_TarRoleLvl.text = value;
            }
        }
    }

    private float TarRoleHp
    {
        set
        {
            if (m_TarRoleHp != null)
            {
                m_TarRoleHp.fillAmount = value;
            }
        }
    }

    private string TarHpRate
    {
        set
        {
            if (m_TarhpRate != null)
            {
                m_TarhpRate.text = value;
            }
        }
    }

    /// <summary>
    /// True while a live target is shown; UpdateTarRoleHp and UpdateShowBuff read it.
    /// </summary>
    private bool m_bShowTarRole = false;
    /// <summary>
    /// Fills the target panel for the selected role, or hides it when there is no main role or the
    /// target is missing or dead.
    /// </summary>
    public void SelectRole()
    {
        if (CGameWorld.MainRole() == null)
        {
            m_bShowTarRole = false;
            m_TarInfo.gameObject.SetActive(false);
            return;
        }

        IcRole targetRole = CGameWorld.MainRole().GetSelectedRole();

        if (targetRole == null||!targetRole.IsAlive())
        {
            m_bShowTarRole = false;
            m_TarInfo.gameObject.SetActive(false);
            return;
        }
        m_bShowTarRole = true;
        m_TarInfo.gameObject.SetActive(true);
        TarRoleName = targetRole.BracketsName;                      //显示组合名字带称谓和门派
        m_TarRoleName.color = targetRole.ShowtitleColor();
        bool isPlayer = targetRole.IsPlayer();
        string iconSp = targetRole.IconSprite;

        UISprite tarIconSprite = m_TarRoleIcon.GetComponent<UISprite>();
        if (tarIconSprite == null)
        {    
            return;
        }
        UITexture tarIconTexture = m_TarRoleIcon.GetComponent<UITexture>();
        if (tarIconTexture == null)
        {
            return;
        }
        // These four icon ids come from the sprite atlas. Every other id is loaded as a texture
        // from uipic/Servant/<id>, and only the matching component is enabled.
        if (iconSp == "1001" || iconSp == "1002" || iconSp == "1003" || iconSp == "1004")
        {
            tarIconSprite.enabled = true;
            tarIconTexture.enabled = false;
            tarIconSprite.spriteName = iconSp;
            tarIconSprite.MakePixelPerfect();

        }
        else
        {
            tarIconSprite.enabled = false;
            tarIconTexture.enabled = true;

            string iconsp = string.Format("uipic/Servant/{0}", iconSp);
			MyTxtResources.GetTmpPicCopy(iconsp, tarIconTexture);
        }

        int iRoleLvl = targetRole.GetAttr((int)ERoleAttr.ERA_LEVEL);
        TarRoleLvl = string.Format("{0}", iRoleLvl);
        
        // The HP fraction is clamped to 1, and is 0 when max HP is 0 or less. The text truncates,
        // so 333 of 1000 gives "33%". Raw HP is cached so UpdateTarRoleHp redraws only on change.
        float fRate = 0;
        int iValue = targetRole.GetAttr((int)ERoleAttr.ERA_HP);
        int iMax = targetRole.GetValidAttr((int)ERoleAttr.ERA_MAX_HP);
        if (iMax > 0)
        {
            fRate = (float)iValue / iMax;
            if (fRate > 1f)
            {
                fRate = 1f;
            }
        }
        else
        {
            fRate = 0f;
        }
        TarRoleHp = fRate;

        TarHpRate = string.Format("{0}%", (int)(fRate * 100));
        m_iTarOldAttr = iValue;
    }

    /// <summary>
    /// Hides the panel but leaves m_bShowTarRole set.
    /// </summary>
    public void OffTarInfo()
    {
        if (m_TarInfo != null)
        {
            m_TarInfo.gameObject.SetActive(false);
        }
    }



    int m_iTarOldAttr = 0;
    /// <summary>
    /// Runs every frame. It hides the panel when the target is gone or deleted, and otherwise
    /// redraws only when raw HP differs from the cache.
    /// </summary>
    private void UpdateTarRoleHp()
    {
        if (!m_bShowTarRole || CGameWorld.MainRole() == null)
        {
            m_bShowTarRole = false;
            m_TarInfo.gameObject.SetActive(false);
            return;
        }

        IcRole targetRole = CGameWorld.MainRole().GetSelectedRole();
        if (targetRole == null || targetRole.IsDelete())
        {
            m_bShowTarRole = false;
            m_TarInfo.gameObject.SetActive(false);
            return;
        }
        float fRate = 0;
        int iValue = targetRole.GetAttr((int)ERoleAttr.ERA_HP);
        int iMax = targetRole.GetValidAttr((int)ERoleAttr.ERA_MAX_HP);
        if (m_iTarOldAttr == iValue)
        {
            return;
        }
        if (iMax > 0)
        {
            fRate = (float)iValue / iMax;
            if (fRate > 1f)
            {
                fRate = 1f;
            }
        }
        else
        {
            fRate = 0f;
        }
        TarRoleHp = fRate;
        TarHpRate = string.Format("{0}%", (int)(fRate * 100));
        m_iTarOldAttr = iValue;
    }


    #endregion

    #region 宠物
    [SerializeField]
    private CPetShowInfo[] m_oPetList;
    private int m_iPetStateIndex = 0;
    private bool m_bPetSelectShow = false;
    /// <summary>
    /// 更新宠物状态
    /// </summary>
    private void UpdatePetShow()
    {
        // Runs at most once per half second of accumulated frame time.
        m_iUpdatePetTime += Time.deltaTime;
        if (m_iUpdatePetTime > 0.5f)
        {
            m_iUpdatePetTime = 0;
        }
        else
        {
            return;
        }

        int iPetCount = m_oPetList.Length;
        IcRole kPet = null;
        float fRate = 0;

        // Row i shows m_fightServants[i]; a row without a servant is hidden and its cached HP
        // reset.
        for (int i = 0; i < iPetCount; i ++)
		{
            CPetShowInfo petInfo = m_oPetList[i];
            if(petInfo != null)
            {
                bool bShow = false;
                if (CGameWorld.MainRole().m_fightServants.Count > i)
                {
                    kPet = CGameWorld.MainRole().m_fightServants[i];

                    if (kPet != null)
                    {
                        bShow = true;

                        if (!petInfo.m_bShow)
                        {
                            petInfo.m_oPetList.gameObject.SetActive(true);
                            petInfo.m_bShow = true;
                        }

                        if (kPet != petInfo.m_pPet)
                        {
                            ShowPetInfo(petInfo, kPet);
                        }

                        // The servant record takes its HP from the live scene role when one
                        // exists, and the value is copied back after redrawing, so the slider and
                        // both records agree.
                        IcRole pRole = CGameWorld.GetRoleManager().GetRole(kPet.m_iId);
                        if (pRole != null)
                        {
                            kPet.SetAttr((int)ERoleAttr.ERA_HP, pRole.GetAttr((int)ERoleAttr.ERA_HP));
                        }
                        if (kPet.GetAttr((int)ERoleAttr.ERA_HP) != petInfo.m_iHp)
                        {
                            int iMax = kPet.GetValidAttr((int)ERoleAttr.ERA_MAX_HP);
                            if (iMax > 0)
                            {
                                fRate = (float)kPet.GetAttr((int)ERoleAttr.ERA_HP) / iMax;
                                if (fRate > 1f)
                                {
                                    fRate = 1f;
                                }
                            }
                            else
                            {
                                fRate = 0f;
                            }
                            petInfo.m_PetSli.value = fRate;
                            IcRole trueRole = CGameWorld.GetRoleManager().GetRole(kPet.m_iId);
                            if (trueRole != null)
                            {
                                trueRole.SetAttr((int)ERoleAttr.ERA_HP, kPet.GetAttr((int)ERoleAttr.ERA_HP));
                            }
                        }

                        // A row whose icon texture is missing reloads it on each tick.
                        if (petInfo.m_oPetIcon.mainTexture == null)
                        {
                            ShowPetInfo(petInfo, kPet);
                        }
                    }
                }

                if (!bShow && petInfo.m_bShow)
                {
                    petInfo.m_oPetList.gameObject.SetActive(false);
                    petInfo.m_bShow = false;
                    petInfo.m_iHp = 0;
                }
            }
		}

    }

    /// <summary>
    /// Loads the icon from uipic/Servant/&lt;icon&gt;m (icon 2001 gives uipic/Servant/2001m) and
    /// records the pet. It clears m_bShow so the next tick treats the row as newly shown.
    /// </summary>
    private void ShowPetInfo(CPetShowInfo petShow, IcRole pet)
    {
        if (petShow == null || pet == null)
        {
            return;
        }
        //种族头像           
        string petIconSp = pet.IconSprite;
        string petIconSpa = string.Format("uipic/Servant/{0}", petIconSp);
        petIconSpa =  string.Format("{0}m", petIconSpa);
        
		MyTxtResources.GetTmpPicCopy(petIconSpa, petShow.m_oPetIcon);
        petShow.m_pPet = pet;
        petShow.m_bShow = false;
    }

    /// <summary>
    /// Any mode other than attack or follow-host maps to the stop button.
    /// </summary>
    public void SetPetAttackMode(EAttackModel mode)
    {
        if (mode == EAttackModel.EAM_ATTACK)
        {
            m_iPetStateIndex = (int)Button_PetState_Type.BPET_ZHUDONG;
        }
        else if (mode == EAttackModel.EAM_FOLLOW_HOST)
        {
            m_iPetStateIndex = (int)Button_PetState_Type.BPET_GENSUI;
        }
        else
        {
            m_iPetStateIndex = (int)Button_PetState_Type.BPET_STOP;
        }
    }

    /// <summary>
    /// Every click toggles the selection panel, even when the rest is rejected. It needs a valid
    /// index, at least two pet rows and a pet in row 0; it then stores the index before any server
    /// reply and sends the matching mode for that pet.
    /// </summary>
    public void AllPetStateBdtButtonClick(GameObject go, int iIndex)
    {
        m_bPetSelectShow = !m_bPetSelectShow;
        m_pPetSelectShow.SetActive(m_bPetSelectShow);
        if (iIndex < 0 || iIndex >= MAX_PETSTATE_NUM)
        {
            return ;
        }

        if (m_oPetList == null || m_oPetList.Length < 2)
        {
            return;
        }

        CPetShowInfo showInfo = m_oPetList[0];
        if (showInfo == null || showInfo.m_pPet == null)
        {
            return;
        }

        m_iPetStateIndex = iIndex;
        Button_PetState_Type eType = (Button_PetState_Type)iIndex;
        switch (eType)
        {
            case Button_PetState_Type.BPET_ZHUDONG:
                FigthZhuClick(showInfo.m_pPet);
                break;
            case Button_PetState_Type.BPET_GENSUI:
                FigthGenClick(showInfo.m_pPet);
                break;
            case Button_PetState_Type.BPET_STOP:
                FigthBeiClick(showInfo.m_pPet);
                break;
        }
    }

    /// <summary>
    /// Writes the command id, the attack-mode byte and the pet's data id, then sends without
    /// waiting for a reply. FigthBeiClick and FigthGenClick differ only in the mode byte.
    /// </summary>
    private void FigthZhuClick(IcRole pet)
    {
        if (pet == null) 
        { 
            return; 
        }
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet == null)
        {
            return;
        }
		

		
        CG_CmdPacket writer = mapNet.BeginWrite();
        
        writer.WriteShort((short)ECmdType.ECmd_HeroAttackChange);
        writer.WriteByte((sbyte)IcRole.EAttackModel.EAM_ATTACK);
        writer.WriteInt(pet.m_iDataId);

        mapNet.SendNew(writer, EWaitType.EWaitTypeNone);
    }

    private void FigthBeiClick(IcRole pet)
    {
        if (pet == null)
        { 
            return;
        }
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet == null)
        {
            return;
        }

        CG_CmdPacket writer = mapNet.BeginWrite();
        writer.WriteShort((short)ECmdType.ECmd_HeroAttackChange);
        writer.WriteByte((sbyte)IcRole.EAttackModel.EAM_AVOID_ATTACK);
        writer.WriteInt(pet.m_iDataId);

        mapNet.SendNew(writer, EWaitType.EWaitTypeNone);
    }

    private void FigthGenClick(IcRole pet)
    {
        if (pet == null) 
        {
            return;
        }
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet == null)
        {
            return;
        }

        CG_CmdPacket writer = mapNet.BeginWrite();
        writer.WriteShort((short)ECmdType.ECmd_HeroAttackChange);
        writer.WriteByte((sbyte)IcRole.EAttackModel.EAM_FOLLOW_HOST);
        writer.WriteInt(pet.m_iDataId);
        mapNet.SendNew(writer, EWaitType.EWaitTypeNone);
    }

    [SerializeField]
    private GameObject[] m_pPetSelectStateShow = new GameObject[MAX_PETSTATE_NUM];

    [SerializeField]
    private GameObject[] m_pPetSelectStateShowNo = new GameObject[MAX_PETSTATE_NUM];

    [SerializeField]
    private GameObject m_pPetSelectShow;
    /// <summary>
    /// 显示宠物状态
    /// </summary>
    public void ClickPetShowState()
    {
        // Toggles the selection panel and highlights the current mode: the selected index shows
        // its "on" object and every other index its "off" object. Pairs with a missing object are
        // skipped.
        if (m_pPetSelectShow == null)
        {
            return;
        }
        m_bPetSelectShow = !m_bPetSelectShow;
        m_pPetSelectShow.SetActive(m_bPetSelectShow);
        for (int i = 0; i < MAX_PETSTATE_NUM; ++i)
        {
            if (m_pPetSelectStateShow[i] != null && m_pPetSelectStateShowNo[i] != null)
            {
                if (i == m_iPetStateIndex)
                {
                    m_pPetSelectStateShow[i].SetActive(true);
                    m_pPetSelectStateShowNo[i].SetActive(false);
                }
                else
                {
                    m_pPetSelectStateShow[i].SetActive(false);
                    m_pPetSelectStateShowNo[i].SetActive(true);
                }
            }
        }
    }

    private float m_iUpdatePetTime = 0f;                    //更新宠物时间
    #endregion

    #region 队友
    [SerializeField]
    private CTeamShowInfo[] m_oTeamList;
    private float m_iUpdateTeamTime = 0f;
    
    /// <summary>
    /// With no team, every shown row is hidden at once, without waiting for the half-second
    /// throttle.
    /// </summary>
    private void UpdateTeamShow()
    {
        if (CGameWorld.GetTeamManager().GetTeam() == null)
        {
            for (int n = m_oTeamList.Length, i = 0; i < n; i++)
            {
                if (m_oTeamList[i].m_bShow)
                {
                    m_oTeamList[i].m_pTeamInfo.gameObject.SetActive(false);
                    m_oTeamList[i].ClearAtlas();
                    m_oTeamList[i].m_bShow = false;
                    m_oTeamList[i].m_iHp = 0;
                }
            }
            return;
        }

        m_iUpdateTeamTime += Time.deltaTime;
        if (m_iUpdateTeamTime > 0.5f)
        {
            m_iUpdateTeamTime = 0;
        }
        else
        {
            return;
        }

        IcRole kTeamRole = null;
        float fRate = 0;
        int iStartPos = 0;

        IcRole[] teams = CGameWorld.GetTeamManager().GetTeam().GetAllAvatarRole();
        int infoNum = m_oTeamList.Length;

        bool bShow = false;

        // Each row takes the next of the first three avatars that is not the main role, continuing
        // after the last one used. Avatars [main, B, C] put B in row 0 and C in row 1; rows left
        // without a member are hidden.
        for (int i = 0; i < infoNum; i++)
        {
            bShow = false;
            CTeamShowInfo teamInfo = m_oTeamList[i];
            if (teamInfo != null)
            {
                for (int j = iStartPos; j < 3; j++)
                {
                    kTeamRole = teams[j];
                    if (kTeamRole != null && kTeamRole.m_iDataId != CGameWorld.MainRole().m_iDataId)
                    {
                        bShow = true;
                        if (!teamInfo.m_bShow)
                        {
                            teamInfo.m_pTeamInfo.gameObject.SetActive(true);
                            teamInfo.m_bShow = true;
                        }
                        if (kTeamRole != teamInfo.m_pRole)
                        {
                            ShowTeamInfo(teamInfo, kTeamRole);
                        }
                        // Members who are offline or on another map get the tinted icon; the
                        // second argument says whether they are online.
                        if (!kTeamRole.m_bLine || kTeamRole.m_iMapId != CGameWorld.GetMapId())
                        {
                            teamInfo.SetIconColor(true, kTeamRole.m_bLine);
                        }
                        else
                        {
                            teamInfo.SetIconColor(false, true);
                        }
                        if (kTeamRole.GetAttr((int)ERoleAttr.ERA_HP) != teamInfo.m_iHp)
                        {
                            int iMax = kTeamRole.GetValidAttr((int)ERoleAttr.ERA_MAX_HP);
                            if (iMax > 0)
                            {
                                fRate = (float)kTeamRole.GetAttr((int)ERoleAttr.ERA_HP) / iMax;
                               
                                if (fRate > 1f)
                                {
                                    fRate = 1f;
                                }
                            }
                            else
                            {
                                fRate = 0f;
                            }
                            teamInfo.m_pHpSli.value = fRate;
                        }
                        bShow = true;
                        iStartPos = j + 1;
                        break;

                    }
                }
            }
            if (!bShow && teamInfo.m_bShow)
            {
                teamInfo.m_pTeamInfo.gameObject.SetActive(false);
                teamInfo.ClearAtlas();
                teamInfo.m_bShow = false;
                teamInfo.m_iHp = 0;
            }
        }
    }

    /// <summary>
    /// The icon sprite name is the role's icon plus "m".
    /// </summary>
    private void ShowTeamInfo(CTeamShowInfo teamShow, IcRole role)
    {
        if (teamShow == null || role == null)
        {
            return ;
        }

        teamShow.ClearAtlas();
        string spName = string.Format("{0}m", role.IconSprite);
        teamShow.m_pTeamIcon.spriteName = spName;

        teamShow.m_pRole = role;
    }

    public void OnClickTeam0()
    {
        ClickTeamScelet(0);
    }

    public void OnClickTeam1()
    {
        ClickTeamScelet(1);
    }

    /// <summary>
    /// Selects the current scene role found by the stored data id, not the cached reference itself.
    /// </summary>
    private void ClickTeamScelet(int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_oTeamList.Length)
        {
            return;
        }

        if (m_oTeamList[iIndex] != null && m_oTeamList[iIndex].m_pRole != null)
        {
            IcRole pTeamRole = CGameWorld.GetRoleManager().GetRoleByDataId(m_oTeamList[iIndex].m_pRole.m_iDataId);
            if (pTeamRole != null)
            {
                CGameWorld.MainRole().SelectedRole(pTeamRole);
            }
        }
    }
    #endregion
	
	#region 采集进度
	[SerializeField]
	private UISprite m_collectProgress;
    public IcRole m_pSelRole = null;
    /// <summary>
    /// A negative collect status hides the bar; any other value becomes the fill amount.
    /// </summary>
    private void UpdateCollectProgress()
    {
        if (m_collectProgress == null)
        {
            return;
        }

        float fStatus = CGameWorld.MainRole().GetCollectStatus();
        if (fStatus < 0)
        {
            m_collectProgress.gameObject.SetActive(false);
        }
        else
        {
            m_collectProgress.gameObject.SetActive(true);
            m_collectProgress.fillAmount = fStatus;
        }      
    }
	#endregion

    #region 任务采集交互

    [SerializeField]
    private UISlider m_taskProgress;
    private float m_iTaskTime = 0f;
    private bool m_startCollect = false;
    public int m_iReadingDoingId = 0;

    /// <summary>
    /// 开始任务交互
    /// </summary>
    /// <param name="pRole">NPC对象</param>
    public void StartTaskReading(IcRole pRole, bool bBoCaiJi = true,int iDongId = 0)
    {
        // A target that has finished collecting, or is not visible, is ignored. A bag with no
        // empty slot shows a message box instead.
        if (pRole != null)
        {
            if (pRole.m_bEndCollect)
            {
                return;
            }
            if (!pRole.isVisible)
            { 
                return; 
            }
        }

        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            IcMessageBox.ShowMessage(Language.Get("Tips_MainCity_7"), Language.Get("OK"), string.Empty, null);
            return;
        }

        if (bBoCaiJi)
        {
            CGameWorld.MainRole().StartCollectAni(pRole);       
        }
        // The doing id is stored even while a reading runs, but only the first call starts the
        // timer and records the target role.
        m_iReadingDoingId = iDongId;
        if (m_startCollect)
        {
            return;
        }
        
        TaskProgressEnable = true;
        m_startCollect = true;
        m_iTaskTime = 0;
        TaskProgressVal = 0;
        m_pSelRole = pRole;
    }

    private float TaskProgressVal
    {
        set
        {
            if (m_taskProgress != null)
            {
                m_taskProgress.value = value;
            }
        }
    }

    private bool TaskProgressEnable
    {
        set
        {
            if (m_taskProgress != null)
            {
                m_taskProgress.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Fills over 3 s, so 1.5 s gives 0.5. After 3 s, SendReadingToServer runs once and clears
    /// m_startCollect.
    /// </summary>
    private void UpdateTaskProgress()
    {
        if (m_taskProgress == null)
        {
            return;
        }
        if (m_startCollect)
        {
            if (m_iTaskTime <= 3.0f)
            {
                TaskProgressVal = m_iTaskTime / 3.0f;
                m_iTaskTime += Time.deltaTime;
            }
            else
            {
                SendReadingToServer();
            }
        }
    }
    /// <summary>
    /// Interrupts the reading: the timer stops and the bar is hidden.
    /// </summary>
    public void ByDaDuan()
    {
        m_startCollect = false;
        ClearTaskReading();
    }
    private void ClearTaskReading()
    {
        m_iTaskTime = 0;
        TaskProgressEnable = false;
    }

    /// <summary>
    /// Finishes a reading. With a doing id it runs that id's Lua script and stops. Otherwise it
    /// marks the NPC as finished and reports each current task whose first kill type matches this
    /// reading NPC through AddReadingTask. On success it either runs the NPC's special command, or
    /// removes the NPC after its death effect, its die animation, or at once.
    /// </summary>
    private void SendReadingToServer()
    {
        m_startCollect = false;
        CGameWorld.MainRole().StopCollectAni();
        if (m_iReadingDoingId > 0)
        {
            IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/readingend/{0}", m_iReadingDoingId));
            ClearTaskReading();
            m_iReadingDoingId = 0;
            return;
        }

        if (m_pSelRole == null)
        {
            return;
        }
  
        m_pSelRole.m_bEndCollect = true;       
        IcTask pTask = null;
        for (int i = 0; i < 3; i++)
        {
            pTask = CGameWorld.GetTaskManager().m_nowTasks[i];
            if (pTask == null)
            {
                continue;
            }
            if (pTask.m_id < 1)
            {
                continue;
            }
            if (!m_pSelRole.IsNpcDoType((int)E_NpcDoType.ED_NPC_Reading))
            {
                continue;
            }
            if (pTask.m_iKillType[0] != m_pSelRole.GetTypeId())
            {
                continue;
            }
            if (CGameWorld.GetTaskManager().AddReadingTask(pTask.m_id, m_pSelRole.m_iId))
            {
                if (m_pSelRole.IsNpcDoType((int)E_NpcDoType.ED_NPC_Reading) && m_pSelRole.GetRoleInfo() != null)
                {
                    int otherAction = m_pSelRole.GetTeShuNum();
                    if (otherAction > 0)
                    {
                        CGameWorld.GetTaskManager().m_iAwardNpcId = m_pSelRole.m_iId;
                        IcCommonUIManager.Instance.DeleteWindow("citychat", true);
                        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
                        IcCmdParser.instance.Excecute(IcCmdDatabase.instance.QueryCmd(otherAction));          
                    }
                    else
                    {
                        int effectOnDead = m_pSelRole.GetRoleInfo().GetEffectOnDead();
                        if (effectOnDead > 0)
                        {
                            IcEffectParam effect = CGameWorld.GetEffectManager().GetEffectParam(effectOnDead);
                            if (effect != null)
                            {
                                m_pSelRole.DeleteDelay(effect.m_duration);
                                CGameWorld.MainRole().DeselectRole();
                            }
                        }
                        else if (m_pSelRole.GetAnimatorStateInfo(eAnimatorState.die) != null)
                        {
                            float timespan = m_pSelRole.GetTimeSpan(eAnimatorState.die);
                            m_pSelRole.DeleteDelay(timespan);
                        }
                        else
                        {
                            m_pSelRole.Delete();
                        }
                        m_pSelRole.ChangeAnimatorState(eAnimatorState.die);
                    }
                }
                ClearTaskReading();
            }
        }
    }

    /// <summary>
    /// Collectable roles that were announced near the player; UpdateKuangTishi drops those out of
    /// range.
    /// </summary>
    private List<IcRole> m_caijiRoleAll = new List<IcRole>();
    /// <summary>
    /// Each frame, a role more than 5 server units away, or flagged m_bEndShowCaiji, hides the
    /// collect button and is removed from the list.
    /// </summary>
    private void UpdateKuangTishi()
    {
        for(int i = 0; i < m_caijiRoleAll.Count; i++)
        {
            if (m_caijiRoleAll[i] == null)
            {
                continue;
            }
            if (!CUtil.CheckRoundIn(CGameWorld.MainRole().m_serverPositionX, CGameWorld.MainRole().m_serverPositionZ, m_caijiRoleAll[i].m_serverPositionX, m_caijiRoleAll[i].m_serverPositionZ, 5) || m_caijiRoleAll[i].m_bEndShowCaiji)
            {
                ShowCaijibtn(false);
                m_caijiRoleAll.RemoveAt(i);
            }
        }
    }

    [SerializeField]
    private GameObject m_caijiBtn;
    /// <summary>
    /// Shows or hides the collect button and remembers the role for CaiJiClick, adding it to the
    /// list when it is not already there.
    /// </summary>
    public void ShowCaijibtn(bool bshow,IcRole role = null)
    {
        m_caijiBtn.SetActive(bshow);
        if (!m_caijiRoleAll.Contains(role))
        {
            m_caijiRoleAll.Add(role);
        }
        m_caijiRole = role;
    }
    private IcRole m_caijiRole;
    /// <summary>
    /// Starts the reading without the collect animation, and only when the task manager reports a
    /// reading kill target.
    /// </summary>
    private void CaiJiClick(GameObject go)
    {
        if (CGameWorld.GetTaskManager().IsTaskkillTarReading())
        {
            StartTaskReading(m_caijiRole, false, 0);
        }
        else
        {
				IcMessageQueue.PushMessage(Language.Get("Tips_MainCity_8"));
        }
    }
    #endregion

    #region PVP
    [SerializeField]
    private UnityEngine.Transform m_pPkBackInfo;
    
    /// <summary>
    /// Values are slot indices in the PVP arrays: BPK_PKMODE toggles the mode panel and the others
    /// select a mode.
    /// </summary>
    public enum Button_Pk_Type
    {
        BPK_PKMODE = 0,
        BPK_HEPING,
        BPK_SHANE,
        BPK_GONGHUI,
        BPK_QUANTI,
        BPK_MAX
    }

    [SerializeField]
    private UILabel[] m_pPkLableInfo = new UILabel[MAX_PVP_NUM];

    /// <summary>
    /// BPK_PKMODE and any unlisted button give 0.
    /// </summary>
    public static int GetPkStateByButton(Button_Pk_Type e)
    {
        int i = 0;
        switch (e)
        {
            case Button_Pk_Type.BPK_HEPING:
                i = (int)IcRole.EPkModel.EPM_PEACE;
                break;
            case Button_Pk_Type.BPK_SHANE:
                i = (int)IcRole.EPkModel.EPM_EVIL;
                break;
            case Button_Pk_Type.BPK_GONGHUI:
                i = (int)IcRole.EPkModel.EPM_GANG;
                break;
            case Button_Pk_Type.BPK_QUANTI:
                i = (int)IcRole.EPkModel.EPM_GROUP;
                break;
            default:
                break;
        }
        return i;
    }

	/// <summary>
	/// Inverse mapping; an unknown state gives the peace button.
	/// </summary>
	public static Button_Pk_Type GetPkButtonByState(int state)
	{
        Button_Pk_Type e = Button_Pk_Type.BPK_HEPING;
		switch(state)
		{
			case (int)IcRole.EPkModel.EPM_PEACE:
                e = Button_Pk_Type.BPK_HEPING;
				break;
			case (int)IcRole.EPkModel.EPM_EVIL:
				e = Button_Pk_Type.BPK_SHANE;
				break;
			case (int)IcRole.EPkModel.EPM_GANG:
				e = Button_Pk_Type.BPK_GONGHUI;
				break;
			case (int)IcRole.EPkModel.EPM_GROUP:
				e = Button_Pk_Type.BPK_QUANTI;
				break;
			default:
				break;
		}
		return e;
	}
	
	/// <summary>
	/// Needs level 30. Index 0 only toggles the panel; every other valid index sends its mode and
	/// closes the panel.
	/// </summary>
	public void AllPvpBdtButtonClick(GameObject go, int iIndex)
	{
		if (CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL) < 30)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_MainCity_9"));
			return; 
		}
		
		if(iIndex < 0 || iIndex >= MAX_PVP_NUM)
		{
			return;
		}
		int stateId;
        Button_Pk_Type buttonId = (Button_Pk_Type)iIndex;
		switch (buttonId)
		{
			case Button_Pk_Type.BPK_PKMODE:
				if (m_pPkBackInfo != null)
				{
					m_pPkBackInfo.gameObject.SetActive(!m_pPkBackInfo.gameObject.activeSelf);
				}
				return;
			default:
				stateId = GetPkStateByButton((Button_Pk_Type)iIndex);
				CGameWorld.MainRole().UpdatePkState(stateId);
			   
				break;
		}
		m_pPkBackInfo.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Copies the chosen mode's text and colour from its label into label 0; unknown indices leave
	/// label 0 as it is.
	/// </summary>
	public void ShowPvpButtonInfo(int iIndex)
	{
        switch ((Button_Pk_Type)iIndex)
		{
			case Button_Pk_Type.BPK_HEPING:
				m_pPkLableInfo[0].color = m_pPkLableInfo[1].color;
				m_pPkLableInfo[0].text = m_pPkLableInfo[1].text;
				break;
			case Button_Pk_Type.BPK_SHANE:
				m_pPkLableInfo[0].color = m_pPkLableInfo[2].color;
				m_pPkLableInfo[0].text = m_pPkLableInfo[2].text;
				break;
			case Button_Pk_Type.BPK_GONGHUI:
				m_pPkLableInfo[0].color = m_pPkLableInfo[3].color;
				m_pPkLableInfo[0].text = m_pPkLableInfo[3].text;
				break;
			case Button_Pk_Type.BPK_QUANTI:
				m_pPkLableInfo[0].color = m_pPkLableInfo[4].color;
				m_pPkLableInfo[0].text = m_pPkLableInfo[4].text;
				break;
			default:
				break;
		}
	}
    #endregion

    #region 双倍经验时间 服务器同步
    int m_iShengyuTime = -1;

    [SerializeField]
    private UILabel m_DoubelExpTimeLab;

    int m_iAllDoubleExpTime;
    /// <summary>
    /// Counts down one second per call. A changed saved value resets the remaining seconds to the
    /// difference from the last value divided by 1000, so 0 to 90000 gives 90. When the count drops
    /// below zero, the label group is hidden and the saved value cleared.
    /// </summary>
    public void ShowDoubelExpTime()
    {
        int m_iTime = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_ProtectExpTime);

        if (m_iTime > 0)
        {
            if (m_iTime != m_iAllDoubleExpTime)
            {
                m_iShengyuTime = (m_iTime - m_iAllDoubleExpTime) / 1000;
                m_iAllDoubleExpTime = m_iTime;
            }
            m_iShengyuTime--;
            if (m_iShengyuTime < 0)
            {
                m_iShengyuTime = 0;
                m_DoubelExpTimeLab.transform.parent.gameObject.SetActive(false);
                m_iAllDoubleExpTime = 0;
                CGameWorld.MainRole().SetSaveAttr((int)EPlayerSaveAttr.EPSA_ProtectExpTime, 0);
                return;
            }
            m_DoubelExpTimeLab.transform.parent.gameObject.SetActive(true);

            string strTimeInfo = CUtil.GetFromTimeNum(m_iShengyuTime);
            m_DoubelExpTimeLab.text = string.Format("{0}{1}", "", strTimeInfo);
        }
        else
        {
            m_DoubelExpTimeLab.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces the remaining seconds with the value passed in.
    /// </summary>
    public void  TongbuDoubleTime(int iTime)
    {
        m_iShengyuTime = iTime;
    }
    #endregion

    #region 攻略活动
    [SerializeField]
    private GameObject m_liuGuangObj;
    /// <summary>
    /// 自动攻略活动
    /// </summary>
    public bool ShowEffect
    {
        set
        {
            if (m_liuGuangObj != null)
            {
                m_liuGuangObj.SetActive(value);
            }
        }
    }
    #endregion

    #region 在线奖励

    [SerializeField]
    private UILabel m_serverTimeLabel;
    /// <summary>
    /// Formats server time as zero-padded hours, minutes and seconds, so 9:05:03 becomes 09:05:03.
    /// </summary>
    public void ServerTime()
    {
        System.DateTime pTime = CGameWorld.GetApp().GetServerTime();
        m_serverTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", pTime.Hour, pTime.Minute, pTime.Second);
    }

    [SerializeField]
    private GameObject m_StartOnlineAwardBtn;
    [SerializeField]
    private UISlider m_sli;
    bool isGetTime = false;
    int m_iNowJishiTime = 0;
    int m_iStartTime = 0;
    /// <summary>
    /// Hides the award group below the minimum level or without the jizhanHuodong activity.
    /// Otherwise the slider shows elapsed fight time: fight time 600 with 150 s left gives 450 /
    /// 600 = 0.75. Once server time passes the saved time, the slider is full and hidden, the icon
    /// changes, the effect plays and the button becomes clickable.
    /// </summary>
    public void ShowOnlineTime()
    {
        if (CGameWorld.MainRole().GetLevel() < CGameWorld.g_iMinShangGuoLvl )
        {
            m_StartOnlineAwardBtn.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            if (!IcOpActivityData.HasActivity(eOperatingActivity.jizhanHuodong))
            {
                m_StartOnlineAwardBtn.transform.parent.gameObject.SetActive(false);
                return;
            }
            m_StartOnlineAwardBtn.transform.parent.gameObject.SetActive(true);

            int iTen = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_ShangGuo);
            int iThis = CGameWorld.GetApp().serverTime;
            if (iThis > iTen)
            {
                m_sli.value = 1;
            }
            else
            {
                int itun = iTen - iThis;
                itun = CGameWorld.g_iShangGuoFightTime - itun;
                m_sli.value = (float)itun / CGameWorld.g_iShangGuoFightTime;
            }

            if (iThis > iTen)
            {
                m_StartOnlineAwardBtn.GetComponent<UISprite>().spriteName = "icon_124";
                m_sli.gameObject.SetActive(false);
                ShowEffect = true;
                m_bclickJizhan = true;  
            }
            else
            {
                m_StartOnlineAwardBtn.GetComponent<UISprite>().spriteName = "icon_123";
                m_sli.gameObject.SetActive(true);
                ShowEffect = false;
                m_bclickJizhan = false;  
            }
        }
    }

    public void TongbuLuckTime()
    {
        isGetTime = false;
    }

    /// <summary>
    /// Moves the award button to the pointer, converted through the UI camera.
    /// </summary>
    private void m_StartOnlineAwardBtnDrag(GameObject go, Vector2 delta)
    {
        Vector3 v3 = CGameWorld.GetSceneManager().GetUICamera().ScreenToWorldPoint(Input.mousePosition);
        m_StartOnlineAwardBtn.transform.position = v3;
    }
    public void ClickJizhanBtn()
    {
        StartOnlineAwardClick(m_StartOnlineAwardBtn);
    }

    bool m_bclickJizhan = false;
    /// <summary>
    /// Needs five empty bag slots and m_bclickJizhan. It then clears the item-tip flag, restarts
    /// the 60-tick item-tip counter, stops the role and sends the reward request.
    /// </summary>
    void StartOnlineAwardClick(GameObject go)
    {
        int iBackNum = 5;
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount()  < iBackNum)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }
        if (!m_bclickJizhan)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildDuoChengXuanZhanTimeUnReach"));//集战未开启
            return;
        }

        IcCommonUIManager.Instance.m_bGetItemTishi = false;
        m_iStartTime = 0;
        CGameWorld.FightRole().StopMoveForce();
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet == null)
        {
            return;
        }

        CG_CmdPacket kCmd = mapNet.BeginWrite();
        if (kCmd == null)
        {
            return;
        }
        kCmd.WriteShort((short)ECmdType.ECmd_Reward);
        kCmd.WriteByte((sbyte)ERewardSub.ERS_SHANGGUO);                        //领取挑战上国奖励ReWard
        mapNet.Send(kCmd);
    }
    #endregion

    #region 技能Atlas

    [SerializeField]
    private GameObject m_pSceneSkillLog;
    bool m_bShowSceneSkillLog = false;

    [SerializeField]
    private GameObject m_listParent;

    UIAtlas m_Atla = null;
    /// <summary>
    /// Cached skill atlas; null until LoadAtlas succeeds.
    /// </summary>
    public UIAtlas LogeAtla()
    {
        return m_Atla;
     
    }

    /// <summary>
    /// Loads uipic/skillatlas/skill&lt;number&gt; synchronously (number 3 gives skill3), but only
    /// when no atlas is cached. Once an atlas is held, a different number is not loaded.
    /// </summary>
    public void LoadAtlas(int number)
    {
        string strAltas = string.Format("uipic/skillatlas/skill{0}", number);
        if (m_Atla == null)
        {
            OnPicCallBacks(Resources.Load(strAltas));
        }
    }

    /// <summary>
    /// Accepts only a GameObject that carries a UIAtlas; on success it caches the atlas and
    /// rebuilds the skills.
    /// </summary>
    private void OnPicCallBacks(Object asset)
    {
        if (asset == null)
        {
            return;
        }
        GameObject atlasObject = asset as GameObject;
        if (atlasObject == null)
        {
            return;
        }
        m_Atla = atlasObject.GetComponent<UIAtlas>();
        if (m_Atla == null)
        {
            return;
        }
        InitSkill();
    }

    #endregion 技能Atlas

    /// <summary>
    /// Nearer roles sort first by XZ distance; null entries sort before the others.
    /// </summary>
    private int SortRole(IcRole role1, IcRole role2)
    {
        if (role1 == null)
        {
            return -1;
        }
        if (role2 == null)
        {
            return 1;
        }

        float fDis1 = IcMathUtil.MagnitudeXZ(CGameWorld.MainRole().moveTransform.position, role1.moveTransform.position);
        float fDis2 = IcMathUtil.MagnitudeXZ(CGameWorld.MainRole().moveTransform.position, role2.moveTransform.position);
        if (fDis1 < fDis2)
        {
            return -1;
        }
        return 1;
    }

    /// <summary>
    /// Ids already chosen by the select button, so repeated clicks step through nearby roles
    /// instead of picking the nearest again.
    /// </summary>
    List<long> m_oSelectRole = new List<long>();
    private bool IsInSelectRole(long id)
    { 
        for(int i = m_oSelectRole.Count, n = 0; n < i; n++)
        {
            if(id == m_oSelectRole[n])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects roles within 14 units, sorts them by distance, walks g_oSelectRoleType in order and
    /// selects the nearest match not yet chosen. When nothing qualifies, it clears the history and
    /// runs once more with bOne false, which prevents a further retry.
    /// </summary>
    private void AutoSelectRole(bool bOne = true)
    {
        List<IcRole> roleList = CGameWorld.GetRoleManager().GetSceneRoleList();
        List<IcRole> bakList = new List<IcRole>();
        int iCount = roleList.Count;
        for (int n = 0; n < iCount; n++)
        {
            IcRole pRole = roleList[n];
            if (pRole != null && pRole.moveTransform != null && pRole != CGameWorld.MainRole())
            {
                float fDis1 = IcMathUtil.MagnitudeXZ(CGameWorld.MainRole().moveTransform.position, pRole.moveTransform.position);
                if (fDis1 < 14.0f)
                {
                    bakList.Add(roleList[n]);
                }
            }
        }

        bakList.Sort(SortRole);

        iCount = bakList.Count;

        bool bFind = false;
        for (int i = 0; i < g_oSelectRoleType.Length; i ++ )
        { 
            for (int n = 0; n < iCount; n++)
            {
                IcRole pRole = bakList[n];
                if (pRole != null && pRole.GetRoleInfo() != null)
                {
                    if (g_oSelectRoleType[i] == pRole.GetRoleInfo().GetPlayerType() || g_oSelectRoleType[i] == 0)
                    {
                        bool bNext = false;
                        // Player entries are split by index: 0 needs the opposite sex, 1 the same
                        // sex with ERA_POSY of 2000 or more, and any other player entry the same
                        // sex with less than 2000. Non-player types match on type alone.
                        if (g_oSelectRoleType[i] == ERoleType.EROLE_PLAYER)
                        {
                            if (i == 0)
                            {
                                if (pRole.GetAttr((int)ERoleAttr.ERA_SEX) != CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_SEX))
                                {
                                    bNext = true;
                                }
                            }
                            else if (i == 1)
                            {
                                if (pRole.GetAttr((int)ERoleAttr.ERA_SEX) == CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_SEX) &&
                                  pRole.GetAttr((int)ERoleAttr.ERA_POSY) >= 2000)
                                {
                                    bNext = true;
                                }

                            }
                            else
                            {
                                if (pRole.GetAttr((int)ERoleAttr.ERA_SEX) == CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_SEX) &&
                                 pRole.GetAttr((int)ERoleAttr.ERA_POSY) < 2000)
                                {
                                    bNext = true;
                                }
                            }
                        }
                        else
                        {
                            bNext = true;
                        }
                        
                        if (bNext && !IsInSelectRole(pRole.m_iId))
                        {
                            bFind = true;
                            m_oSelectRole.Add(pRole.m_iId);
                            CGameWorld.MainRole().SelectedRole(pRole);
                            break;
                        }
                    }
                }
            }
            if (bFind)
            {
                break;
            }
        }
        if (!bFind && bOne)
        {
            m_oSelectRole.Clear();
            AutoSelectRole(false);
        }
    }

    #region PK表	(BUFF，PK区域，目标显示)

    
    /// <summary>
    /// 更新
    /// </summary>
    private void UpdateSceneSkillLog()
    {
    }   
    #endregion

	#region 战力值显示
	
	[SerializeField]
	private UILabel m_pZhanLiShow;
	[SerializeField]
	private UISpriteAnimation m_pZhanLiEffect;
	
	public Transform GetZhanLiShow()
	{
		return m_pZhanLiShow.transform;
	}
	
	/// <summary>
	/// m_iRoleTmpZhanLi is static and seeded only while it is still -1, so its value carries across
	/// HUD instances.
	/// </summary>
	public void InitZhanLi()
	{
		if(m_iRoleTmpZhanLi < 0)
		{
			m_iRoleTmpZhanLi = CGameWorld.MainRole().GetZhanLi();
		}
		m_pZhanLiShow.text = m_iRoleTmpZhanLi.ToString();
	}
	
	/// <summary>
	/// Starts the count animation toward the new value. The step is one twentieth of the gap, or
	/// the whole gap when it is under 20, so 1000 to 1450 steps by 22. The fly-up effect plays only
	/// for an increase.
	/// </summary>
	public void StartUpdateZhanLi(int iZhanLi)
	{
		m_bUpdateZhanli = true;
		m_iAddZhanLiNum = 0;
        m_iUpdateZhanLiAddTime = 0;
		m_iNowZhanLi = iZhanLi;
		int iNum = Mathf.Abs(m_iNowZhanLi - m_iRoleTmpZhanLi);
		if(iNum >= 20)
		{
			m_iAddZhanLi = iNum / 20;
		}
		else
		{
			m_iAddZhanLi = iNum;
		}
        if (m_iNowZhanLi > m_iRoleTmpZhanLi)
        {
            CGameWorld.GetItemUiMoveManage().AddItemUiMove(EItemUiMove.EItem_ZhanLi, null, m_iAddZhanLi, 2.0f);
        }
		if(m_pZhanLiEffect != null)
		{
			m_pZhanLiEffect.Play();
		}
	}
	/// <summary>
	/// Displayed combat power, shared by all instances.
	/// </summary>
	public static int m_iRoleTmpZhanLi = -1;	//玩家战斗力值
	private bool m_bUpdateZhanli = false;		//是否更新战斗力
	
	private int m_iNowZhanLi = 0;				//战斗力
	private int m_iAddZhanLi = 0;				//每次增加多少
	private int m_iAddZhanLiNum = 0;			//增加的次数
	
	private float m_iUpdateZhanLiTime = 0;		//更新战斗力数据时间
	private float m_iUpdateZhanLiAddTime = 0;	//增加战斗力时间
	/// <summary>
	/// While idle, once more than a second has built up and the main city window is shown, a
	/// changed value starts an animation. While animating, after 1.2 s the label moves one step per
	/// frame and snaps to the target after 20 steps. For 1000 to 1450 by 22, that reaches 1440
	/// after 20 steps and then snaps to 1450.
	/// </summary>
	private void UpdateZhanLi()
	{
		if(!m_bUpdateZhanli)
		{
            m_iUpdateZhanLiTime += Time.deltaTime;
            if (m_iUpdateZhanLiTime > 1)
            {
                if (!CGameWorld.GetUIManager().IsWindowShow("maincityPanel"))
                {
                    return;
                }
                int zhanli = CGameWorld.MainRole().GetZhanLi();
                if (m_iRoleTmpZhanLi != zhanli)
                {
                    StartUpdateZhanLi(zhanli);
                }
                m_iUpdateZhanLiTime = 0;
            }
		}
		else
		{
			m_iUpdateZhanLiAddTime += Time.deltaTime;
			if(m_iUpdateZhanLiAddTime < 1.2f)
			{
				return;
			}
			if(m_iRoleTmpZhanLi != m_iNowZhanLi)
			{
				if(m_iAddZhanLiNum >= 20)
				{
					m_iRoleTmpZhanLi = m_iNowZhanLi;
				}
				else
				{
					if(m_iRoleTmpZhanLi > m_iNowZhanLi)
					{
						m_iRoleTmpZhanLi -= m_iAddZhanLi;
					}
					else
					{
						m_iRoleTmpZhanLi += m_iAddZhanLi;
					}
				}
				m_pZhanLiShow.text = m_iRoleTmpZhanLi.ToString();
				m_iAddZhanLiNum ++;
			}
			else
			{
				m_bUpdateZhanli = false;
			}
		}
	}
	#endregion 战力值显示
    /// <summary>
    /// Fills localized texts by child path. PVP slots 1 to 4 need "Label" and "Label 1" children,
    /// and every team row needs m_pLiXian.
    /// </summary>
    private void SetLanguage()
    {
        m_allPVPBdtButtons[1].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextPVPHeping");
        m_allPVPBdtButtons[2].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextPVPShane");
        m_allPVPBdtButtons[3].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextPVPHanghui");
        m_allPVPBdtButtons[4].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextPVPQuanti");
        m_allPVPBdtButtons[1].transform.FindChild("Label 1").GetComponent<UILabel>().text = Language.Get("TextPVPHepingInfo");
        m_allPVPBdtButtons[2].transform.FindChild("Label 1").GetComponent<UILabel>().text = Language.Get("TextPVPShaneInfo");
        m_allPVPBdtButtons[3].transform.FindChild("Label 1").GetComponent<UILabel>().text = Language.Get("TextPVPHanghuiInfo");
        m_allPVPBdtButtons[4].transform.FindChild("Label 1").GetComponent<UILabel>().text = Language.Get("TextPVPQuantiInfo");
        m_allPVPBdtButtons[1].transform.parent.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextPVPInfo").Replace("\\n","\n");
        transform.FindChild("infos/left_anchor/uipa/accept/sli/Thumb 1/Label").GetComponent<UILabel>().text = Language.Get("TextTaskTitle");
        m_pPetSelectShow.transform.FindChild("heping/Label").GetComponent<UILabel>().text = Language.Get("TextServantAttack1");
        m_pPetSelectShow.transform.FindChild("shane/Label").GetComponent<UILabel>().text = Language.Get("TextServantAttack2");
        m_pPetSelectShow.transform.FindChild("hanghui/Label").GetComponent<UILabel>().text = Language.Get("TextServantAttack3");
        m_AutoSelectLabel.text = Language.Get(CGameWorld.MainRole().IsControlledByAI() ? "city_auto_yes" : "city_auto_no");
        m_SysExpObj.transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("Tips_MainCity_10");
        m_pPkBackInfo.transform.FindChild("Label (1)").GetComponent<UILabel>().text = Language.Get("Tips_ChangeModeCD");
        foreach (CTeamShowInfo i in m_oTeamList)
        {
            i.m_pLiXian.text = Language.Get("TextOffLine");
        }
    }
}
