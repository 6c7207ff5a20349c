/*
 * Drives a skill window with three tabs: combat skills in a nine-slot grid, production ("living")
 * skills with a list of craftable recipes, and summon skills, which only appear when role
 * attribute 26 equals 4. Awake localizes labels, caches the icon prefabs and loads the recipe
 * table into the static m_skillsCompound. OnEnable copies the role's skill list into the static
 * m_vocationalSkills and opens a tab through onButtons. Unity runs OnEnable before Start, so
 * Initialize already has that list when it builds the icons. Icon clicks fill the detail panel
 * through Valuation, or the recipe list through Valuations. Forging runs as a loop: IsDuanzhao
 * checks, Playdonghua plays the progress bar, SendAmessage sends the request, and PlanPlayTX(0)
 * leads to PlaySuccess, which starts the next round while m_counts remains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class IcSkillUI : MonoBehaviour
{
    /// <summary>
    /// Each value is an index into m_button. Initialize registers m_button[i] with index i, so
    /// onButtons switches on these positions, and reordering the values changes which button does
    /// what.
    /// </summary>
    public enum Button : int
    {
        But_Jineng = 0,
        But_Shenhuo,
        But_Summon,
        But_Colos,
        But_Zidong,
        But_Xuexi,
        But_XuexiSH,
        But_MIX,
        But_MAX,
        But_Minus,
        But_Plus,
        But_Forge,
        But_Max,
    }
    /// <summary>
    /// Awake first writes "SkillUI_" plus the index into every entry, then overwrites entries 5 and
    /// 7 to 12 with specific keys. Entry 6 is hidden for passive skills and for skill 1310 in
    /// Valuation.
    /// </summary>
    [SerializeField]
    UILabel[] m_languageList = new UILabel[7];
    /// <summary>
    /// Holds the nine combat skill slots, indexed by each table row's m_keng. Initialize fills them
    /// with instantiated icons, and Donhua lays all nine out as a 3x3 grid.
    /// </summary>
    [SerializeField]
    IcSingleSkillUI[] m_SingleSkillUI = new IcSingleSkillUI[9];
    /// <summary>
    /// Indexed by the Button enum, and it needs at least 12 entries because Awake labels
    /// m_button[11].
    /// </summary>
    [SerializeField]
    GameObject[] m_button = new GameObject[12];
    /// <summary>
    /// Two-state auto-use toggle. Entry 0 is active when auto-use is on and entry 1 when it is off;
    /// Valuation and the But_Zidong case keep exactly one of them active.
    /// </summary>
    [SerializeField]
    GameObject[] m_switch = new GameObject[2];
    /// <summary>
    /// Holds the parents of the four m_templateSlot icons. Index 0 holds the recipe product and 1
    /// to 3 hold up to three materials.
    /// </summary>
    [SerializeField]
    Transform[] m_iconList = new Transform[4];
    [SerializeField]
    UITexture[] m_uiText = new UITexture[2];
    /// <summary>
    /// Filled in Initialize from table rows 12 onward: summon slot i reads row i + 12.
    /// </summary>
    [SerializeField]
    IcSingleSkillUI[] m_summonSkillList = new IcSingleSkillUI[5];
    [SerializeField]
	UITexture[] m_zhaoHuanBG = new UITexture[2];
	public const int MAX_LABEL_LIST = 7;
    public const int MAX_DUANZHAO_ICON = 4;
    //--------------------------
    [SerializeField]
    IcItemSof m_IcItemSof;
    [SerializeField]
    GameObject m_jineng;

    [SerializeField]
    GameObject m_shenghuo;

    [SerializeField]
    GameObject m_summon;

    [SerializeField]
    GameObject m_xuanzhong;

    [SerializeField]
    GameObject m_summinXuanzhong;

    [SerializeField]
    UISprite m_icon;

    /// <summary>
    /// Setposition reads this label's width to place m_level just after the name.
    /// </summary>
    [SerializeField]
    UILabel m_name;

    [SerializeField]
    UILabel m_level;

    [SerializeField]
    UILabel m_cd;

    [SerializeField]
    UILabel m_levelUp;

    [SerializeField]
    UILabel m_shuliandu;

    [SerializeField]
    UILabel m_miaosu;

    [SerializeField]
    UILabel m_miaosus;

    [SerializeField]
    UISprite m_zidong;

    [SerializeField]
    UILabel m_xiaohaoMP;

    [SerializeField]
    GameObject m_beidong;

    [SerializeField]
    UILabel m_zhiye;

    [SerializeField]
    UILabel m_shulian;

    [SerializeField]
    UISprite m_xuexispr;

    [SerializeField]
    UILabel m_uilabel;

    [SerializeField]
    GameObject m_skillUp;

    [SerializeField]
    GameObject m_danzhao;

    [SerializeField]
    UIGrid m_jinengGrid;

    [SerializeField]
    GameObject m_xuanzhong2;

    [SerializeField]
    GameObject m_xuanzhong3;

    [SerializeField]
    UIGrid m_sofgGrid;

    [SerializeField]
    SpringPanel m_SpringPanel;

    /// <summary>
    /// Holds the crafting cost as plain digits from Compound.m_count. IsDuanzhao parses it back
    /// with int.Parse, so any other text here throws.
    /// </summary>
    [SerializeField]
    UILabel m_money;

    [SerializeField]
    UILabel m_ivename;

    [SerializeField]
    UILabel m_ivenameUp;

    [SerializeField]
    UITexture m_iveicon ;

    [SerializeField]
    UITexture m_iveicons ;

    [SerializeField]
    UILabel m_ivemiaosu;

    [SerializeField]
    UILabel m_ivemiaosus;

    [SerializeField]
    UILabel m_iveshulian;

    [SerializeField]
    UILabel m_iveshulians;

    [SerializeField]
    UISprite m_ivexuexispr ;

    [SerializeField]
    UILabel m_ivexuexilabel;

    [SerializeField]
    Transform m_slotPa;

    [SerializeField]
    Transform m_iveslotPa;

    /// <summary>
    /// Shows m_iTime, the number of forges requested.
    /// </summary>
    [SerializeField]
    UILabel m_time;

    [SerializeField]
    GameObject m_premise;

    [SerializeField]
    UILabel m_jinengName;

    [SerializeField]
    UILabel m_jinengLevel;

    [SerializeField]
    Transform m_liziTXpa;

    /// <summary>
    /// The forge progress bar. Playdonghua sets its x scale to 0, then tweens it to 1 over two
    /// seconds.
    /// </summary>
    [SerializeField]
    Transform m_tweenObj;

    [SerializeField]
    GameObject m_jindutiao;

    /// <summary>
    /// Active only while a forge loop runs; onButtons, PlaySuccess and Playdonghua switch it off
    /// when the loop ends.
    /// </summary>
    [SerializeField]
    GameObject m_boxcollids;

    [SerializeField]
    UILabel m_duanzhaoLabel;

    [SerializeField]
    UILabel m_shuxing;

    /// <summary>
    /// Shown when the next skill book item exists. m_zuigaoji is shown instead when Search finds no
    /// item for m_skillbookID; the m_ive pair does the same for the production panel.
    /// </summary>
    [SerializeField]
    GameObject m_zongde;

    [SerializeField]
    GameObject m_zuigaoji;

    [SerializeField]
    GameObject m_ivezongde;

    [SerializeField]
    GameObject m_ivezuigaoji;

    [SerializeField]
    GameObject m_skillGrid;

    [SerializeField]
    UITexture m_texture;

    [SerializeField]
    GameObject m_rule;

    [SerializeField]
    GameObject m_particulars;//详细信息面板

    [SerializeField]
    UILabel m_nameLab;             //角色名称

    [SerializeField]
    UISprite m_PhyNameIcon;        //角色称号

    [SerializeField]
    UISprite m_chibangIcon;        //翅膀Icon

    /// <summary>
    /// The recipe row currently selected, set by onSofButton. Change, Refresh, the But_MAX/But_Plus
    /// cases and IsDuanzhao read its m_itime as the upper bound for m_iTime.
    /// </summary>
    private IcItemSof m_currentIcItemSof;
    /// <summary>
    /// Recipe number from Compound.m_number, sent as the int payload in SendAmessage.
    /// </summary>
    public   int m_number;
    /// <summary>
    /// Premise skill level of the selected recipe. PlayTX compares it with the skill's level.
    /// </summary>
    public int m_duanzhaoLvl;
    public IcSlot m_slot;
    public IcSlot m_iveslot;
    /// <summary>
    /// Item id of the book the learn buttons consume. Valuation and Valuations recompute it for
    /// every skill they show.
    /// </summary>
    public int m_skillbookID;
    private int m_skillId;
    private GameObject m_objicon;
    private GameObject m_skillicon;
    /// <summary>
    /// Skill container of the fight role. FindSkill returning non-null is what the code treats as
    /// "learned"; unlearned skills fall back to the skill manager.
    /// </summary>
    private CSkillContainer skillCon;
    vocationalSkills vSkills;
    public bool m_isDuanzhao = false;
    public UISlider m_slider;
    /// <summary>
    /// Result of GetTmpPic for m_texture. OnDisable unloads the texture's asset only when this is
    /// false.
    /// </summary>
    private bool m_isToLoad;
    private string strLoadingFile;
    /// <summary>
    /// Index of the last clicked production skill. ruleButton turns it into a rule file number.
    /// </summary>
    private int m_count;
    private bool m_isDaKaiToLoad;
    /// <summary>
    /// Recipes for the selected production skill, as built by GetSkillPropList. Position i lines up
    /// with m_skillsItemSof[i] and with the index passed to onSofButton; it is null when the skill
    /// is not learned.
    /// </summary>
    private List<Compound> skillCompound;
    private Compound m_datas;
    /// <summary>
    /// Built once by LoadLivingSkills' guard in LivingSkills, holding one icon per table row with
    /// m_page == 1, in table order.
    /// </summary>
    private List<IcSingleSkillUI> m_livingSkill = new List<IcSingleSkillUI>();
    /// <summary>
    /// Created only in LivingSkills, so RightValuation relies on the production tab having been
    /// opened first.
    /// </summary>
    private GameObject[] m_templateSlot = new GameObject[4];
    /// <summary>
    /// Number of forges requested. Refresh clamps it to 0..m_currentIcItemSof.m_itime, and the +/-
    /// buttons keep it at 1 or above.
    /// </summary>
    public int m_iTime = 1;
    #region 静态
    /// <summary>
    /// Static, so every window shares it. OnEnable replaces it from the skill manager and LoadSkill
    /// rebuilds it from a CSV file; Initialize returns early while it is null.
    /// </summary>
    public static List<vocationalSkills> m_vocationalSkills = null;
    public static List<Compound> m_skillsCompound = new List<Compound>();
    /// <summary>
    /// Static list of cloned recipe rows that outlives a single window. Rows destroyed with an old
    /// window compare equal to null in Unity, and Valuations prunes them before reuse.
    /// </summary>
    public static List<IcItemSof> m_skillsItemSof = new List<IcItemSof>();
    #endregion

    /// <summary>
    /// Points at the most recently awakened window.
    /// </summary>
    private static IcSkillUI instance = null;
    public static IcSkillUI Instance
    {
        get { return instance; }
    }
    void Awake()
    {
        // The texture path is built from attribute 26; for example a value of 3 gives
        // "uipic/skill/3". OnEnable reloads the same path.
        int phyle = CGameWorld.MainRole().GetAttr(26);
        strLoadingFile = string.Format("uipic/skill/{0}", phyle);
        m_isToLoad = MyTxtResources.GetTmpPic(strLoadingFile, m_texture);

        // Count() here is the Linq extension over the serialized array, so it covers every
        // assigned entry, not the declared 7.
        for (int i = 0; i < m_languageList.Count(); i++)
        {
            m_languageList[i].text = Language.Get("SkillUI_" + i);
        }
        m_languageList[5].text = Language.Get("SkillUI_5");
        m_languageList[7].text = Language.Get("SkillUI_3");
        m_languageList[8].text = Language.Get("SkillUI_4");
        m_languageList[9].text = Language.Get("SkillUI_5");
        m_languageList[10].text = Language.Get("SkillUI_12");
        m_languageList[11].text = Language.Get("SkillUI_11");
        m_languageList[12].text = Language.Get("SkillUI_13");
        m_switch[0].transform.FindChild("zidong (1)").GetComponent<UILabel>().text = Language.Get("TextClose");
        m_switch[0].transform.FindChild("zidong (2)").GetComponent<UILabel>().text = Language.Get("TextOpen");
        m_switch[1].transform.FindChild("zidong (1)").GetComponent<UILabel>().text = Language.Get("TextClose");
        m_switch[1].transform.FindChild("zidong (2)").GetComponent<UILabel>().text = Language.Get("TextOpen");
        m_button[5].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("SkillUI_9");
        m_button[6].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("SkillUI_9");
        m_rule.transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("TextBtnRules");
        transform.FindChild("xuexi 3/label").GetComponent<UILabel>().text = Language.Get("SkillUI_10");
        m_summon.transform.FindChild("frames/bg_left 5/name 1").GetComponent<UILabel>().text = Language.Get("TipsSummonSkillLearn");
        m_jindutiao.transform.FindChild("label 2").GetComponent<UILabel>().text = Language.Get("TipsIsMakingItem");

        m_button[11].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("TextSkillMakeItem");
        // Set only after the labels are filled, so Instance is null until the first window has
        // woken.
        instance = this;
        skillCon = CGameWorld.FightRole().GetPSkill();
        m_objicon = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        m_skillicon = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/SkillUI/Skillicon.prefab");

        // A failed load is only logged. m_skillsCompound then keeps the rows read before the
        // failure, and the window still opens.
        if (!LoadCompound())
        {
            IcLog.LogError(@"evolutionitem.txt读取错误", null);
        }
        // The NGUI EventDelegate finds Change by its name string, so renaming that method silently
        // breaks the slider.
        EventDelegate ed = new EventDelegate(this, "Change");
        m_slider.onChange.Add(ed);

        // The rule button needs no index; ruleButton uses m_count instead.
        UIEventListener.Get(m_rule).onClickIndex += ruleButton;
    }


    /// <summary>
    /// Initialize needs m_vocationalSkills, which OnEnable has already set by the time Start runs.
    /// </summary>
    void Start()
    {
        Initialize();
        SetPhyIcon();
    }
    /// <summary>
    /// 初始化
    /// </summary>
    void Initialize()
    {
        // Returning here also skips every listener registration below, leaving the buttons dead
        // for this window.
        if (m_vocationalSkills == null)
        {
            return;
        }
        // Only table rows 0 to 8 are read for the grid. Each row's m_keng picks the slot, and rows
        // whose m_keng is outside the array are skipped.
        for (int i = 0; i < 9; i++)//九个技能格
        {
            // A table with fewer entries ends the grid loop here.
            if (i >= m_vocationalSkills.Count)
                break;
            vSkills = m_vocationalSkills[i];
            if (vSkills != null && vSkills.m_keng >= 0 && vSkills.m_keng < m_SingleSkillUI.Length)
            {
                m_SingleSkillUI[vSkills.m_keng] = AddIcon(m_skillGrid.transform, m_skillicon).GetComponent<IcSingleSkillUI>();
                CIsItem item = CGameWorld.GetItemManager().Search(vSkills.m_bookid);
                // The use level defaults to 1 when the book item is not in the item table.
                int useLvl = 1;
                if (item != null)
                {
                    useLvl = item.m_iUseLvl;
                }
                m_SingleSkillUI[vSkills.m_keng].UpUseLvl(useLvl);
                m_SingleSkillUI[vSkills.m_keng].Valuation(vSkills.m_skillid);
                // Slots start far off-screen at (-1000, -1000) until Donhua moves them into the
                // grid.
                m_SingleSkillUI[vSkills.m_keng].transform.localPosition=new Vector3(-1000f, -1000f);

            }
        }
        int phyle = CGameWorld.MainRole().GetAttr(26);
        // The summon tab button is hidden by default and shown only in the branch below.
        m_button[2].SetActive(false);
        if (phyle == 4) //魔武士显示召唤技能
        {
            for (int i = 0; i < m_summonSkillList.Length; i++)
            {
                // Summon skills are read from table entries 12 onward. Running out of entries ends
                // this loop early.
                if (i + 12 >= m_vocationalSkills.Count)
                    break;
                vSkills = m_vocationalSkills[i + 12];
                if (vSkills != null && vSkills.m_keng >= 0)
                {
                    CIsItem item = CGameWorld.GetItemManager().Search(vSkills.m_bookid);
                    int useLvl = 1;
                    if (item != null)
                    {
                        useLvl = item.m_iUseLvl;
                    }
                    m_summonSkillList[i].UpUseLvl(useLvl);
                    m_summonSkillList[i].Valuation(vSkills.m_skillid);
                }
            }
			// The background is loaded once and shared with the second texture; a texture already
			// assigned is left alone.
			if(m_zhaoHuanBG[0].mainTexture == null)
			{
				MyTxtResources.GetTmpPic ("uipic/skill/callSkill",m_zhaoHuanBG[0]);
				m_zhaoHuanBG[1].mainTexture = m_zhaoHuanBG[0].mainTexture;
			}
            m_button[2].SetActive(true);
        }
        for (int i = 0; i < m_SingleSkillUI.Length; i++)
        {
            if (m_SingleSkillUI[i] != null && m_SingleSkillUI[i].gameObject != null)
            {
                // Each listener carries its slot index, but the handlers read the skill id from
                // the clicked icon rather than from the index.
                UIEventListener.Get(m_SingleSkillUI[i].gameObject, i).onClickIndex += onClickButtons;
            }
        }
        for (int i = 0; i < m_summonSkillList.Length; i++)
        {
            if (m_summonSkillList[i] != null && m_summonSkillList[i].gameObject != null)
            {
                UIEventListener.Get(m_summonSkillList[i].gameObject, i).onClickIndex += OnSummomClick;
            }
        }
        for (int i = 0; i < m_button.Length; i++)
        {
            if (m_button[i] != null && m_button[i].gameObject != null)
            {
                UIEventListener.Get(m_button[i].gameObject, i).onClickIndex += onButtons;
            }
        }
        // Preselects slot 0 so the detail panel is filled when the window opens.
        if (m_SingleSkillUI[0] != null && m_SingleSkillUI[0].gameObject != null)
        {
            onClickButtons(m_SingleSkillUI[0].gameObject, 0);
        }
        int phylea = CGameWorld.MainRole().GetAttr(26);
        m_zhiye.text = CGameWorld.GetUIDataManager().GetRolePhyle(phylea, true);
        // The premise hint is hidden once either of these two skills is in the fight role's
        // container.
        CBaseSkill ski1 = skillCon.FindSkill(1302);
        CBaseSkill ski2 = skillCon.FindSkill(1305);
        if (ski1 != null || ski2 != null)
        {
            m_premise.SetActive(false);
        }
    }
	/// <summary>
	/// Lays the nine slots out as three rows of three: column j at x = 140 * j, row i at y = -150 *
	/// i. Each slot starts at y = 150 and tweens down over 0.12 * (i + 1) s; for example i = 1, j =
	/// 2 moves from (280, 150) to (280, -150) in 0.24 s. All nine entries are accessed.
	/// </summary>
	IEnumerator Donhua()
	{
		yield return new WaitForSeconds(0.3f);
		int n = 0;
		for(int i = 0;i < 3;i++)
		{
			for(int j = 0;j < 3;j++)
			{
				m_SingleSkillUI[n].transform.localPosition = new Vector3(140 * j,-150 * i + 150 *(i + 1));
				TweenPosition.Begin(m_SingleSkillUI[n].gameObject,0.12f *(i + 1),new Vector3(140 * j,-150 * i));
				n++;
			}
		}
		yield return new WaitForSeconds(0.5f);
	}

    /// <summary>
    /// The button effect is scaled to zero while it spawns and shown only after a short delay.
    /// m_bhaveShow then stops it replaying until the window is disabled or the skill icons are
    /// hidden.
    /// </summary>
    IEnumerator CreateQiangHuaBtnEffect()
    {
        if (m_qiangHuaBtnEffectParent != null)
        {
            yield return new WaitForSeconds(0.5f);
            m_qiangHuaBtnEffectParent.transform.localScale = Vector3.zero;
            SetEffect(5020, m_qiangHuaBtnEffectParent.transform);
            yield return new WaitForSeconds(0.3f);
            m_qiangHuaBtnEffectParent.transform.localPosition = Vector3.zero;
            m_qiangHuaBtnEffectParent.transform.localScale = Vector3.one;
            m_qiangHuaBtnEffectParent.SetActive(true);
            yield return new WaitForSeconds(0.15f);
            // The wing icon stays disabled by SetPhyIcon and OnDisable until this point.
            m_chibangIcon.enabled = true;
            m_bhaveShow = true;

        }
    }
    /// <summary>
    /// True once the effect has played. The But_Jineng case replays Donhua and the effect only
    /// while this is false, and ClearEffect and OnDisable reset it.
    /// </summary>
    private bool m_bhaveShow = false;
    [SerializeField]
    GameObject m_qiangHuaBtnEffectParent;
	void LivingSkills()
	{
        // Builds the production page only once per window; later calls return here.
        if (m_livingSkill != null && m_livingSkill.Count > 0)
            return;
        int count = 0;
        for (int i = 0; i < m_vocationalSkills.Count; i++)
        {
            vSkills = m_vocationalSkills[i];
            if (vSkills != null && vSkills.m_page == 1)
            {
                IcSingleSkillUI m_tempSkillUI = AddIcon(m_jinengGrid.transform, m_skillicon).GetComponent<IcSingleSkillUI>();
                m_livingSkill.Add (m_tempSkillUI);
				
				CIsItem item = CGameWorld.GetItemManager().Search(vSkills.m_bookid);
				int useLvl = 1;
				if(item != null)
				{
					useLvl = item.m_iUseLvl;
				}
				m_tempSkillUI.UpUseLvl(useLvl);
                m_tempSkillUI.Valuation(vSkills.m_skillid);
                // The listener index is the icon's position in m_livingSkill, not its table row.
                // onLivingButton stores it in m_count.
                UIEventListener.Get(m_livingSkill[count].gameObject, count).onClickIndex += onLivingButton;
            
                count++;
            }
        }
        // Each call creates the four recipe slots under their m_iconList parents and hides them
        // until RightValuation shows them.
        for (int i = 0; i < m_templateSlot.Length; i++)
        {
            m_templateSlot[i] = AddIcon(m_iconList[i], m_objicon);
            m_templateSlot[i].SetActive(false);
        }
        m_jinengGrid.enabled = true;
	}
    /// <summary>
    /// Maps the slider to a count by truncating value * m_itime. The tiny offset keeps products
    /// such as 0.6 * 5, which can come out as 2.9999, from dropping to 2, so slider 0.6 with
    /// m_itime 5 gives 3.
    /// </summary>
    void Change()
    {
        m_iTime = (int)((m_slider.value + 0.0000001) * m_currentIcItemSof.m_itime);
        m_time.text = m_iTime.ToString();
    }
    /// <summary>
    /// Clamps m_iTime into 0..m_itime, then mirrors it on the label and slider. For example m_iTime
    /// 7 with m_itime 5 becomes 5 with the slider at 1.0; when m_itime is 0 the slider goes to 0
    /// instead of dividing by zero.
    /// </summary>
    private void Refresh()
    {
        if (m_currentIcItemSof == null)
        {
            return;
        }
        int itemMaxTime = m_currentIcItemSof.m_itime;
        if (m_iTime < 0)
        {
            m_iTime = 0;
        }
        if (m_iTime > itemMaxTime)
        {
            m_iTime = itemMaxTime;
        }
        m_time.text = m_iTime.ToString();
        if (itemMaxTime == 0)
        {
            m_slider.value = 0.0F;
        }
        else
        {
            m_slider.value = m_iTime / ((float)itemMaxTime);
        }
    }
    private void ruleButton(GameObject go, int iIndex)
    {
        // Rule files are numbered from 29 plus the selected production skill index; index 2 runs
        // "otherdata/lua/rule/31".
        IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 29 + m_count));
    }
    /// <summary>
    /// Dispatches every m_button click by its Button index. After the switch, the count label is
    /// refreshed when the production tab and forge panel are both visible. The early returns in
    /// But_Zidong and But_Forge skip that tail.
    /// </summary>
    private void onButtons(GameObject go, int iIndex)
    {
        switch (iIndex)
        {
            // The combat tab highlights its button, shows the grid and detail panel, and reselects
            // slot 0. It refreshes every slot, and plays the grid animation and button effect only
            // if they are not already shown.
            case (int)Button.But_Jineng:                       //技能
                {
                    IcCommonUIManager.Instance.AlterButtonState(m_button[(int)Button.But_Jineng].GetComponent<UISprite>(), true);
                    IcCommonUIManager.Instance.AlterButtonState(m_button[(int)Button.But_Shenhuo].GetComponent<UISprite>(), false);
                    IcCommonUIManager.Instance.AlterButtonState(m_button[(int)Button.But_Summon].GetComponent<UISprite>(), false);
                    m_shenghuo.SetActive(false);
                    m_summon.SetActive(false);
                    m_particulars.SetActive(true);
                    m_jineng.SetActive(true);
                    if (m_SingleSkillUI[0] != null && m_SingleSkillUI[0].gameObject != null)
                    {
                        onClickButtons(m_SingleSkillUI[0].gameObject, 0);
                    }
                    for (int i = 0; i < m_SingleSkillUI.Length; i++)
                    {
                        if (m_SingleSkillUI[i] != null)
                        {
                            m_SingleSkillUI[i].Refresh();
                        }

                    }
                    if (!m_bhaveShow)
                    {
                        StartCoroutine(Donhua());
                        StartCoroutine(CreateQiangHuaBtnEffect());
                    }

                }
                break;
            // LivingSkills builds the production icons on first use, and the first production
            // skill is then selected through onLivingButton.
            case (int)Button.But_Shenhuo://生产技能
                {
                    m_qiangHuaBtnEffectParent.SetActive(false);
                    LivingSkills();
                    IcCommonUIManager.Instance.AlterButtonState(m_button[(int)Button.But_Jineng].GetComponent<UISprite>(), false);
                    IcCommonUIManager.Instance.AlterButtonState(m_button[(int)Button.But_Shenhuo].GetComponent<UISprite>(), true);
                    IcCommonUIManager.Instance.AlterButtonState(m_button[(int)Button.But_Summon].GetComponent<UISprite>(), false);
                    m_summon.SetActive(false);
                    m_jineng.SetActive(false);
                    m_particulars.SetActive(false);
                    m_shenghuo.SetActive(true);

                    if (m_livingSkill.Count > 0 && m_livingSkill[0] != null && m_livingSkill[0].gameObject != null)
                    {
                        onLivingButton(m_livingSkill[0].gameObject, 0);
                    }
                    for (int i = 0; i < m_summonSkillList.Length; i++)
                    {
                        if (m_summonSkillList[i] != null)
                        {
                            m_summonSkillList[i].Refresh();
                        }
                    }
                }
                break;
            // The first summon icon goes through onClickButtons, which moves m_xuanzhong and fills
            // the shared detail panel through Valuation. The summon textures are loaded until
            // GetTmpPic reports true.
            case (int)Button.But_Summon:
                {
                    m_qiangHuaBtnEffectParent.SetActive(false);
                    IcCommonUIManager.Instance.AlterButtonState(m_button[(int)Button.But_Jineng].GetComponent<UISprite>(), false);
                    IcCommonUIManager.Instance.AlterButtonState(m_button[(int)Button.But_Shenhuo].GetComponent<UISprite>(), false);
                    IcCommonUIManager.Instance.AlterButtonState(m_button[(int)Button.But_Summon].GetComponent<UISprite>(), true);
                    m_jineng.SetActive(false);
                    m_shenghuo.SetActive(false);
                    m_summon.SetActive(true);
                    m_particulars.SetActive(true); 

                    if (m_SingleSkillUI[0] != null && m_SingleSkillUI[0].gameObject != null)
                    {
                        onClickButtons(m_summonSkillList[0].gameObject, 0);
                    }
                    if (!m_isDaKaiToLoad)
                    {
                        for (int i = 0; i < m_uiText.Length; i++)
                        {
                            m_isDaKaiToLoad = MyTxtResources.GetTmpPic("uipic/skill/callSkill", m_uiText[i]);
                        }
                    }
                }

                break;
            case (int)Button.But_Colos:                       //关闭
                {
                    IcCommonUIManager.Instance.DeleteWindow("SkillUI");
                    // After the window is deleted, the window state for the current map type is
                    // turned back on.
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true);

                }
                break;
            case (int)Button.But_Zidong:                       //自动释放开关
                {
                    // Only skills in the fight role's container can be toggled; anything else
                    // returns without touching the switch. The new setting is saved per role data
                    // id and skill id.
                    if (skillCon != null)
                    {
                        CBaseSkill bs = skillCon.FindSkill(m_skillId);
                        if (bs == null)
                        {
                            return;
                        }
                        if (m_switch[0].activeSelf == true)
                        {
                            bs.m_bAutoUseSkill = false;
                            m_switch[0].SetActive(false);
                            m_switch[1].SetActive(true);
                        }
                        else
                        {
                            bs.m_bAutoUseSkill = true;
                            m_switch[0].SetActive(true);
                            m_switch[1].SetActive(false);
                        }
                        IcSystemConfig.SaveRoleSkill(CGameWorld.MainRole().m_iDataId, m_skillId, bs.m_bAutoUseSkill);
                    }
                }
                break;
            case (int)Button.But_Xuexi:                       //学习
                {
                    // Both learn buttons use the first backpack item of type m_skillbookID. It is
                    // used only if TryUseItem passes and the item's use level is at most the
                    // role's level.
                    CIsObject item1 = CGameWorld.MainRole().GetBackPack().GetFirstType(m_skillbookID);
                    IcRole mainRole = CGameWorld.MainRole();

                    if ((CGameWorld.MainRole().TryUseItem(item1, false, 1)) && (item1.m_pItem.m_iUseLvl <= mainRole.GetAttr((int)ERoleAttr.ERA_LEVEL)))
                    {
						CGameWorld.MainRole().UseItem(item1, 1, 0);
                        // This one book id additionally plays an effect on the parent of the fifth
                        // summon slot.
                        if (m_skillbookID == 19671)
                        {
                            SetEffect(5009, m_summonSkillList[4].transform.parent);
                        }
                    }
                }
                break;
            case (int)Button.But_XuexiSH:                       //学习
                {
                    CIsObject item1 = CGameWorld.MainRole().GetBackPack().GetFirstType(m_skillbookID);
                    IcRole mainRole = CGameWorld.MainRole();

                    if ((CGameWorld.MainRole().TryUseItem(item1, false, 1)) && (item1.m_pItem.m_iUseLvl <= mainRole.GetAttr((int)ERoleAttr.ERA_LEVEL)))
                    {
						CGameWorld.MainRole().UseItem(item1, 1, 0);
                    }
                }
                break;
            case (int)Button.But_MIX:
                m_iTime = 1;
                Refresh();
                break;
            // Sets the count to m_itime, or 1 when m_itime is below 1. Refresh then clamps it, so
            // m_itime 0 ends as 0.
            case (int)Button.But_MAX:
                if (m_currentIcItemSof != null)
                {
                    if (m_currentIcItemSof.m_itime >= 1)
                    {
                        m_iTime = m_currentIcItemSof.m_itime;
                    }
                    else
                    {
                        m_iTime = 1;
                    }
                }
                Refresh();
                break;
            // The minus button never goes below 1; the plus button stops at m_itime.
            case (int)Button.But_Minus:
                if (m_iTime > 1)
                {
                    m_iTime--;
                }
                Refresh();
                break;
            case (int)Button.But_Plus:
                if (m_currentIcItemSof != null)
                {
                    if (m_iTime < m_currentIcItemSof.m_itime)
                    {
                        m_iTime++;
                    }
                }
                Refresh();
                break;
            case (int)Button.But_Forge:
                // Starting copies m_iTime into m_counts as the remaining rounds, blocks input with
                // m_boxcollids and relabels the button "Stop". Stopping hides the bar and calls
                // StopAllCoroutines, which cancels Playdonghua along with Donhua and the effect
                // coroutine if they are running. A PlaySuccess already scheduled by Invoke is not
                // a coroutine and still runs.
                if (!m_isDuanzhao)
                {
                    if (!IsDuanzhao())
                    {
                        return;
                    }
                    m_boxcollids.SetActive(true);
                    m_isDuanzhao = true;
                    m_counts = m_iTime;
                    m_duanzhaoLabel.text = Language.Get("Stop");
                    StartCoroutine(Playdonghua());
                }
                else
                {

                    m_boxcollids.SetActive(false);
                    m_jindutiao.SetActive(false);
                    m_isDuanzhao = false;
                    StopAllCoroutines();
                    m_duanzhaoLabel.text = Language.Get("DuanZhao");
                }
                break;
            case (int)Button.But_Max:

            default:
                break;
        }
        if (m_shenghuo.activeSelf == true && m_danzhao.activeSelf == true)
        {
            m_time.text = m_iTime.ToString();
        }
    }


    private void ShowSkill()
    {
        // Activates the fifth summon slot.
        m_summonSkillList[4].gameObject.SetActive(true);
    }

    /// <summary>
    /// Updates every icon showing skillid on each visible tab, then refreshes that tab's detail
    /// panel. On the combat tab, the first empty slot returns from the whole method, so later slots
    /// and the detail panel are left as they were.
    /// </summary>
    public void Refresh(int skillid)
    {
        if (m_jineng.activeSelf)
        {
            for (int i = 0; i < m_SingleSkillUI.Length; i++)
            {
                IcSingleSkillUI tempUI = m_SingleSkillUI[i];
                if (tempUI == null)
                {
                    return;
                }
                if (tempUI.m_skillid == skillid)
                {
                    tempUI.Valuation(skillid);
                }
            }
            Valuation(skillid);
        }
        if (m_shenghuo.activeSelf)
        {
            for (int i = 0; i < m_livingSkill.Count; i++)
            {
                if (m_livingSkill[i].m_skillid == skillid)
                {
                    m_livingSkill[i].Valuation(skillid);
                }
            }
            Valuations(skillid);
        }
        if (m_summon.activeSelf)
        {
            for (int i = 0; i < m_summonSkillList.Length; i++)
            {
                if (m_summonSkillList[i].m_skillid == skillid)
                {
                    m_summonSkillList[i].Valuation(skillid);
                }
            }
            Valuation(skillid);
        }
    }
    void onLivingButton(GameObject go, int iIndex)
    {
        // Re-valuates every production icon in table order. The filter matches LivingSkills, so n
        // lines up with m_livingSkill positions. The right side switches to the skill-up view, and
        // the recipe selector is pushed out of view at z 2000.
        m_count = iIndex;
        int n = 0;
        for (int i = 0; i < m_vocationalSkills.Count && n < m_livingSkill.Count; i++)
        {
            vSkills = m_vocationalSkills[i];
            if (vSkills != null && vSkills.m_page == 1)
            {
                m_livingSkill[n].gameObject.SetActive(true);
                m_livingSkill[n].Valuation(vSkills.m_skillid);
                n++;
            }
        }
        m_skillUp.SetActive(true);
        m_danzhao.SetActive(false);
        m_xuanzhong2.transform.localPosition = go.transform.localPosition;
        m_xuanzhong3.transform.localPosition = new Vector3(0, 0, 2000);

        Valuations(go.GetComponent<IcSingleSkillUI>().m_skillid);
    }
    void onSofButton(GameObject go, int iIndex)
    {
        // A new recipe selection always starts from a count of 1. The selector sits 128 units to
        // the right of the clicked row.
        m_iTime = 1;
        if (m_shenghuo.activeSelf == true && m_danzhao.activeSelf == true)
        {
            m_time.text = m_iTime.ToString();
        }
        m_skillUp.SetActive(false);
        m_danzhao.SetActive(true);
        m_xuanzhong3.transform.localPosition = go.transform.localPosition + new Vector3(128, 0);
        // iIndex was fixed when the row was created in Valuations, so it indexes the current
        // skillCompound at the same position.
        RightValuation(skillCompound[iIndex]);
        m_currentIcItemSof = go.GetComponent<IcItemSof>();
        Refresh();
    }
    void onClickButtons(GameObject go, int iIndex)
    {
        m_xuanzhong.transform.localPosition = go.transform.localPosition;
        Valuation(go.GetComponent<IcSingleSkillUI>().m_skillid);
    }
    void OnSummomClick(GameObject go, int iIndex)
    {
        m_summinXuanzhong.transform.localPosition = go.transform.localPosition;
        Valuation(go.GetComponent<IcSingleSkillUI>().m_skillid);
    }
    /// <summary>
    /// Fills the combat and summon detail panel and stores the skill in m_skillId for the auto-use
    /// toggle. When the skill is unlearned, its definition comes from the skill manager and the
    /// table's base book id is used. If neither source knows the skill, the method returns with the
    /// panel unchanged.
    /// </summary>
    public void Valuation(int skillId)
    {
        m_skillId = skillId;
        CBaseSkill bs = skillCon.FindSkill(skillId);
        m_skillbookID = Getbookid(skillId);
        if (bs == null)
        {
            bs = CGameWorld.GetSkillManager().FindSkill(skillId);
        }
        else
        {
            // A learned skill points at the next book: the base id plus m_iShuLvl + 1. For example
            // base 5000 with m_iShuLvl 2 gives 5003.
            m_skillbookID = Getbookid(skillId) + bs.m_iShuLvl + 1;
        }
        if (bs == null)
        {
            return;
        }
        m_name.text = bs.GetName();
        m_level.text = string.Format(Language.Get("FormatLvl"), bs.m_iLevel);
        // The level value is divided by 1000 and shown in seconds, so 1500 displays as "CD:1.5s".
        m_cd.text = string.Format("CD:{0}s", bs.m_pAttrInfo.GetLevelInfo(3) / 1000f);
        m_levelUp.text = string.Format(Language.Get("FormatLvl"), bs.m_iLevel + 1);
        m_icon.atlas = IcCommonUIManager.Instance.MainCityManage.LogeAtla();
        m_icon.spriteName = bs.m_pAttrInfo.GetIconName();
        m_miaosu.text = bs.GetCurInfo();
        m_miaosus.text = bs.GetSkillCurInfoByLvl(bs.m_iLevel + 1);
        m_shulian.text = string.Format(Language.Get("SkillExp"), bs.m_iExp, bs.UseMaxExp());
        
        // Setposition runs on a short delay and places the level label from m_name.width.
        Invoke("Setposition", 0.01f);
        if (m_slot == null)
        {
            GameObject prefab = AddIcon(m_slotPa, m_objicon);
            m_slot = prefab.GetComponent<IcSlot>();
        }
        bool hasPotentiate = bs.IsPotentiate();
        int SkillValidAttr = bs.GetValidAttr(0);
        // MP cost comes from the skill's valid attribute 0, falling back to level info 0 when that
        // is zero or less.
        if (SkillValidAttr <= 0 && bs.m_pAttrInfo != null)
            SkillValidAttr = bs.m_pAttrInfo.GetLevelInfo(0);
        m_xiaohaoMP.text = string.Format("{0}：{1}",Language.Get("TextUseMP"),SkillValidAttr);
        // Passive skills (IsPotentiate) show the passive marker and hide the auto-use toggle,
        // cooldown and label 6.
        m_zidong.gameObject.SetActive(!hasPotentiate);
        m_beidong.SetActive(hasPotentiate);
        m_cd.gameObject.SetActive(!hasPotentiate);
		m_languageList[6].gameObject.SetActive(!hasPotentiate);
        if (skillId == 1310)
        {
            m_languageList[6].gameObject.SetActive(false);
        }

        if (bs.m_bAutoUseSkill == false)
        {
            m_switch[0].SetActive(false);
            m_switch[1].SetActive(true);
        }
        else
        {
            m_switch[0].SetActive(true);
            m_switch[1].SetActive(false);
        }
        CIsItem item = CGameWorld.GetItemManager().Search(m_skillbookID);
        // With no next book item, the panel shows the top-level marker and returns before the slot
        // and learn button are updated.
        if (item == null)
        {
            m_zongde.SetActive(false);
            m_zuigaoji.SetActive(true);
            return;
        }
        m_zongde.SetActive(true);
        m_zuigaoji.SetActive(false);
        CIsObject itemObj = new CIsObject();
        if (itemObj.BCreateCIsObject(item, 1))
        {
            m_slot.ServedObj = itemObj;
        }
        m_slot.SetTrace(1);
        // The learn button lights only when the book is in the backpack and the role meets the use
        // level. It also needs one of three conditions: the skill is unlearned, it is passive, or
        // its exp is full and the next level is a multiple of 10. So a level 9 skill with full exp
        // lights the button, while level 8 with full exp does not.
        int WindowCount = CGameWorld.MainRole().GetBackPack().Count(m_skillbookID);
        if (WindowCount > 0)
        {
			Debug.Log (string.Format ("{0},{1},{2}",bs.m_iExp,bs.UseMaxExp(),bs.m_iLevel+1));
            if (((bs.m_iExp >= bs.UseMaxExp()) && (((bs.m_iLevel + 1) % 10 == 0) || (skillCon.FindSkill(skillId) == null))) || ((hasPotentiate == true) || (skillCon.FindSkill(skillId) == null)))
            {
                IcRole mainRole = CGameWorld.MainRole();
                if (item.m_iUseLvl <= mainRole.GetAttr((int)ERoleAttr.ERA_LEVEL))
                {
                    m_xuexispr.spriteName = "icon_006";
                    if (m_uilabel) m_uilabel.color = Color.white;
                }
                else
                {
                    m_xuexispr.spriteName = "button_hui";
                    if(m_uilabel)m_uilabel.color = Color.gray;
                }
            }
            else
            {
                m_xuexispr.spriteName = "button_hui";
                if (m_uilabel) m_uilabel.color = Color.gray;
            }
        }
        else
        {
            m_xuexispr.spriteName = "button_hui";
            if (m_uilabel) m_uilabel.color = Color.gray;
        }


    }
    /// <summary>
    /// Production counterpart of Valuation. It rebuilds the recipe rows for the skill, fills the
    /// m_ive panel, and finally recounts how many times each recipe can be made.
    /// </summary>
    public void Valuations(int skillId)
    {
        m_skillId = skillId;
        skillCompound = GetSkillPropList(skillId);

        int cOff = m_skillsItemSof.Count;
        // Walks backwards so that removing a destroyed row does not shift entries still to be
        // visited. Surviving rows are hidden first and reshown below only as needed.
        for (int i = cOff - 1; i >= 0; i--)
        {
            if (m_skillsItemSof[i] == null)
            {
                m_skillsItemSof.Remove(m_skillsItemSof[i]);
            }
            else
            {
                m_skillsItemSof[i].gameObject.SetActive(false);
            }
        }
        if (skillCompound != null)
        {
            IcItemSof itemSof;
            for (int i = 0; i < skillCompound.Count; i++)
            {
                // Rows are created only when the cache is too short, and each gets a click
                // listener with its fixed position i. A recipe list of 4 after one of 6 reuses
                // rows 0 to 3 and leaves 4 and 5 hidden.
                if (i >= m_skillsItemSof.Count)
                {
                    itemSof = GameObject.Instantiate(m_IcItemSof);
                    itemSof.gameObject.SetActive(true);
                    itemSof.transform.parent = m_sofgGrid.transform;
                    itemSof.transform.localScale = Vector3.one;
                    m_skillsItemSof.Add(itemSof);
                    UIEventListener.Get(itemSof.gameObject, i).onClickIndex += onSofButton;
                }
                m_skillsItemSof[i].gameObject.SetActive(true);
                m_skillsItemSof[i].Valuation(skillCompound[i].m_propid, skillCompound[i].m_quality);
            }
            m_sofgGrid.enabled = true;
            // Scrolls the list back to a fixed resting point each time it is rebuilt.
            m_SpringPanel.target = new Vector3(-364, 156, 0);
            m_SpringPanel.enabled = true;
        }

        CBaseSkill bs = skillCon.FindSkill(skillId);
        m_skillbookID = Getbookid(skillId);
        if (bs == null)
        {
            bs = CGameWorld.GetSkillManager().FindSkill(skillId);
        }
        else
        {
            m_skillbookID = Getbookid(skillId) + bs.m_iShuLvl + 1;
        }
        if (bs == null)
        {
            return;
        }
        m_ivename.text = string.Format(Language.Get("NameandLvl"), bs.GetName(), bs.m_iLevel);
        m_ivenameUp.text = string.Format(Language.Get("NameandLvl"), bs.GetName(), bs.m_iLevel + 1);
        m_jinengName.text = bs.GetName();
        m_jinengLevel.text = string.Format(Language.Get("FormatLvl"), bs.m_iLevel);
        MyTxtResources.GetTmpPicCopy(bs.m_pAttrInfo.GetIconNamePic(), m_iveicon);
        MyTxtResources.GetTmpPicCopy(bs.m_pAttrInfo.GetIconNamePic(), m_iveicons);
        m_ivemiaosu.text = bs.GetCurInfo();
        m_ivemiaosus.text = bs.GetSkillCurInfoByLvl(bs.m_iLevel + 1);
        m_iveshulian.text = string.Format(Language.Get("SkillExp"), bs.m_iExp, bs.UseMaxExp());
        m_iveshulians.text = string.Format(Language.Get("SkillExp"), bs.m_iExp, bs.UseMaxExp());
        if (m_iveslot == null)
        {
            GameObject prefab = AddIcon(m_iveslotPa, m_objicon);
            m_iveslot = prefab.GetComponent<IcSlot>();
        }
        CIsItem item = CGameWorld.GetItemManager().Search(m_skillbookID);
        if (item == null)
        {
            m_ivezongde.SetActive(false);
            m_ivezuigaoji.SetActive(true);
            return;
        }
        m_ivezongde.SetActive(true);
        m_ivezuigaoji.SetActive(false);
        CIsObject itemObj = new CIsObject();
        if (itemObj.BCreateCIsObject(item, 1))
        {
            m_iveslot.ServedObj = itemObj;
        }
        ShowNum();
        int WindowCount = CGameWorld.MainRole().GetBackPack().Count(m_skillbookID);
        if (WindowCount > 0)
        {
            // Unlike Valuation, the production learn button needs only full exp or an unlearned
            // skill, plus the book in the backpack. The role level is not compared here.
            if ((bs.m_iExp >= bs.UseMaxExp()) || (skillCon.FindSkill(skillId) == null))
            {
                m_ivexuexispr.spriteName = "icon_006";
                if (m_ivexuexilabel) m_ivexuexilabel.color = Color.white;
            }
            else
            {
                m_ivexuexispr.spriteName = "button_hui";
                if (m_ivexuexilabel) m_ivexuexilabel.color = Color.gray;
            }
        }
        else
        {
            m_ivexuexispr.spriteName = "button_hui";
            if (m_ivexuexilabel) m_ivexuexilabel.color = Color.gray;
        }
        // Here m_zidong is shown for passive skills, the reverse of Valuation.
        m_zidong.gameObject.SetActive(bs.IsPotentiate());
        CalculateNumberOfSynthetic();

    }
    public void ShowNum()
    {
        m_iveslot.SetTrace(1);
    }
    /// <summary>
    /// Shows one recipe: the product in slot 0, its attribute ranges, up to three materials with
    /// required counts, and the cost in m_money. The recipe is stored in m_datas so PlaySuccess can
    /// redraw it after each forge.
    /// </summary>
    public void RightValuation(Compound data)
    {
        if (data == null)
        {
            return;
        }
        m_datas = data;
        m_number = data.m_number;
        m_duanzhaoLvl = data.m_premiseSkillLvl;
        List<int> templateId = data.m_materialId;
        List<int> count = data.m_materialCount;

        m_templateSlot[0].SetActive(true);
        IcSlot slot = m_templateSlot[0].GetComponent<IcSlot>();
        if (slot == null)
        {
            return;
        }
        CIsItem item = CGameWorld.GetItemManager().Search(data.m_propid);
        if (item == null)
        {
            return;
        }
        if (item.m_iRoleAttr1 != 0)
        {
            string attrName = CRoleDefine.GetRoleAttrString(item.m_iRoleAttr1);
            m_shuxing.text = string.Format("{0}: {1}~{2}", attrName, item.m_iAttrNum1.Min, item.m_iAttrNum1.Max);
        }
        // The second attribute range is appended to whatever m_shuxing already holds.
        if (item.m_iRoleAttr2 != 0)
        {
            string attrName = CRoleDefine.GetRoleAttrString(item.m_iRoleAttr2);
            m_shuxing.text += string.Format("        {0}: {1}~{2}", attrName, item.m_iAttrNum2.Min, item.m_iAttrNum2.Max);
        }
        CIsObject itemObj = new CIsObject();
        if (itemObj.BCreateCIsObject(item, 1))
        {
            slot.ServedObj = itemObj;
        }
        for (int i = 1; i < m_templateSlot.Length; i++)
        {
            m_templateSlot[i].SetActive(false);
        }
        // Material i goes into slot i + 1, and count[i] is read at the same index. LoadCompound
        // reads three pairs, which matches the three material slots.
        for (int i = 0; i < templateId.Count; i++)
        {
            if (templateId[i] <= 0)
                continue;
            slot = m_templateSlot[i + 1].GetComponent<IcSlot>();
            m_templateSlot[i + 1].SetActive(true);
            item = CGameWorld.GetItemManager().Search(templateId[i]);
            // An unknown material item returns early, leaving later slots hidden and m_money with
            // its previous text.
            if (item == null)
            {
                return;
            }
            itemObj = new CIsObject();
            if (itemObj.BCreateCIsObject(item, 1))
            {
                slot.ServedObj = itemObj;
            }
            slot.SetTrace(count[i]);
        }
        m_money.text = data.m_count.ToString();
    }

    void Setposition()
    {
        // x = 160 + name width - 80 and y = 27; a name 120 pixels wide puts the level label at
        // (200, 27).
        m_level.gameObject.transform.localPosition = new Vector3(m_initialValue + m_name.width - m_excursion, m_position_y);
    }
    int m_initialValue = 160;
    int m_excursion = 80;
    int m_position_y = 27;
    /// <summary>
    /// 读取技能表格数据
    /// </summary>
    /// <returns></returns>
    public static bool LoadSkill()
    {
        // The list is replaced before reading, so on failure it keeps only the rows read up to
        // that point. Rows follow the keyword "yinku" and a row count. Each holds five ints in
        // this order: skill id, UI show flag, grid slot (m_keng), book id, page.
        m_vocationalSkills = new List<vocationalSkills>();
        int phyle=CGameWorld.MainRole().GetAttr(26);
        string fileName = "otherdata/attrres/skillui"+phyle.ToString();
        IcResources resources = CGameWorld.GetResources();
        IcCSVFile csvFile = resources.GetCSVFile(fileName, false);
        if (csvFile == null)
        {
            return false;
        }

        if (!csvFile.SkipToKeyWord("yinku"))
        {
            return false;
        }
        int count = 0;
        if (!csvFile.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int i = 0;
        for (i = 0; i < count; i++)
        {
            vocationalSkills skill = new vocationalSkills();
            if (!csvFile.TextGetInt(out skill.m_skillid))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out skill.m_UIshow))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out skill.m_keng))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out skill.m_bookid))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out skill.m_page))
            {
                return false;
            }
            m_vocationalSkills.Add(skill);
            csvFile.NextLine();
        }
        if (i != count)
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// 读取进化表中的数据
    /// </summary>
    /// <returns></returns>
    public static bool LoadCompound()
    {
        // Each row after "yinku" and the count holds the recipe number, product id, premise skill
        // id and premise level. Then come three material id/count pairs, each value kept only if
        // above 0. These are followed by the cost, the panel, five ints that are read and
        // discarded, and the quality.
        m_skillsCompound = new List<Compound>();
        string fileName = "otherdata/attrres/item/evolutionitem";
        IcResources resources = CGameWorld.GetResources();
        IcCSVFile csvFile = resources.GetCSVFile(fileName, false);
        if (csvFile == null)
        {
            return false;
        }

        if (!csvFile.SkipToKeyWord("yinku"))
        {
            return false;
        }
        int count = 0;
        if (!csvFile.TextGetInt(out  count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int i = 0;
        for (i = 0; i < count; i++)
        {
            Compound sp = new Compound();
            if (!csvFile.TextGetInt(out sp.m_number))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out sp.m_propid))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out sp.m_premiseSkillId))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out sp.m_premiseSkillLvl))
            {
                return false;
            }
            int temp = 0;
            for (int j = 0; j < 3; j++)
            {
                if (!csvFile.TextGetInt(out temp))
                {
                    return false;
                }
                if (temp > 0)
                    sp.m_materialId.Add(temp);
                if (!csvFile.TextGetInt(out temp))
                {
                    return false;
                }
                if (temp > 0)
                    sp.m_materialCount.Add(temp);
            }
            if (!csvFile.TextGetInt(out sp.m_count))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out sp.m_panel))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out temp))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out temp))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out temp))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out temp))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out temp))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out sp.m_quality))
            {
                return false;
            }
            m_skillsCompound.Add(sp);
            csvFile.NextLine();
        }
        if (i != count)
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// 根据技能获取技能面板信息
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public List<Compound> GetSkillPropList(int skillId)
    {
        // Returns null for skills the fight role has not learned. Otherwise it returns the recipes
        // whose premise skill matches and whose premise level is at most the current level,
        // highest premise level first.
        CBaseSkill baseSkill = skillCon.FindSkill(skillId);
        if (baseSkill == null)
            return null;

        List<Compound> tempCompounds = new List<Compound>();
        for (int i = 0; i < m_skillsCompound.Count; i++)
        {
            if (m_skillsCompound[i].m_premiseSkillId == skillId && m_skillsCompound[i].m_premiseSkillLvl <= baseSkill.m_iLevel)
            {
                tempCompounds.Add(m_skillsCompound[i]);
            }
        }
        tempCompounds.Sort(fun);
        return tempCompounds;
    }
    int Getbookid(int skillID)
    {
        // Returns the book id of the first matching row, or 0 when the skill is not in the table.
        for (int i = 0; i < m_vocationalSkills.Count; i++)
        {
            if (m_vocationalSkills[i] != null && m_vocationalSkills[i].m_skillid == skillID)
            {
                return m_vocationalSkills[i].m_bookid;
            }
        }
        return 0;
    }
    /// <summary>
    /// Sorts in descending order of premise level: premise levels 5, 10 and 1 come out as 10, 5, 1.
    /// </summary>
    int fun(Compound xobj, Compound yobj)
    {
        int xvalue = xobj.m_premiseSkillLvl;
        int yvalue = yobj.m_premiseSkillLvl;
        if (yvalue > xvalue)
        {
            return 1;
        }
        else if (yvalue < xvalue)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
    GameObject AddIcon(Transform paren, GameObject obj)
    {
        // Instantiates a copy under the parent, then resets its local scale and position, which
        // may have changed on reparenting.
        GameObject gameobj = GameObject.Instantiate(obj);
        gameobj.transform.parent = paren.transform;
        gameobj.transform.localScale = Vector3.one;
        gameobj.transform.localPosition = Vector3.zero;
        return gameobj;
    }
    public void PlanPlayTX(int Msg_Succes)
    {
        // Only result 0 continues the forge loop. Any other value leaves the forge state as it is.
        if (Msg_Succes == 0)
        {
            PlayTX(Msg_Succes);
        }
    }
    void PlayTX(int Msg_Succes)
    {
        ClearEffect();
        SetEffect(5001, m_liziTXpa);
        CBaseSkill bs = skillCon.FindSkill(m_skillId);
        if (bs != null)
        {
            // Adds exp only while the skill level minus 2 is below the recipe's premise level.
            // With premise 5, level 6 gains exp (4 < 5) and level 7 does not.
            if (bs.m_iLevel -2 < m_duanzhaoLvl)
            {
                bs.ExpPlusPlus(true);
            }
        }
        // The success effect and next round follow one second later.
        Invoke("PlaySuccess", 1f);
    }
    void PlaySuccess()
    {
        ClearEffect();
        SetEffect(5002, m_liziTXpa);
        if (m_currentIcItemSof != null)
        {
            // After a success, the row's own count is decremented, material counts are recomputed,
            // and m_iTime drops by one (not below 1). The recipe slots are then redrawn, and the
            // next round starts only if IsDuanzhao still passes.
            m_currentIcItemSof.Subtract();
        }
        CalculateNumberOfSynthetic();
        if (m_iTime > 1)
        {
            m_iTime--;
        }
        m_time.text = m_iTime.ToString();
        Refresh();
        RightValuation(m_datas);
        if (IsDuanzhao())
        {
            StartCoroutine(Playdonghua());
        }
        else
        {
            m_isDuanzhao = false;
            m_duanzhaoLabel.text = Language.Get("DuanZhao");
            m_boxcollids.SetActive(false);
        }
    }
        /// <summary>
        /// Parks every combat slot at (-1000, -1000) and clears m_bhaveShow, so the next combat tab
        /// visit replays Donhua.
        /// </summary>
        void ClearEffect()
    {
            for (int i = 0; i < m_SingleSkillUI.Length; i++)
            {
                if (m_SingleSkillUI[i] != null)
                    m_SingleSkillUI[i].transform.localPosition = new Vector3 (-1000f ,-1000f );
            }
            m_bhaveShow = false;

    }
    void OnEnable()
    {
        // The table is refreshed on every enable, so each opening sees the current skill list.
        m_vocationalSkills = CGameWorld.GetSkillManager().GetMainRoleSkillList();
        // gotoTarget picks the opening tab. -1 and values past the button array fall back to the
        // combat tab, and only indices 0 and 1 open a tab here. It is reset afterwards so the next
        // opening defaults again.
        int c = (int)IcCommonUIManager.Instance.gotoTarget;
        if (c == -1)
        {
            c = (int)Button.But_Jineng;
        }

        if (c >= m_button.Length)
        {
            c = (int)Button.But_Jineng;
        }

        if (c == (int)Button.But_Jineng)
        {
            onButtons(m_button[(int)Button.But_Jineng].gameObject, (int)Button.But_Jineng);
        }

        if (c == (int)Button.But_Shenhuo)
        {
            onButtons(m_button[(int)Button.But_Shenhuo].gameObject, (int)Button.But_Shenhuo);
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        m_isToLoad = MyTxtResources.GetTmpPic(strLoadingFile, m_texture);

        // m_isDaKaiToLoad keeps only the result for the last texture.
        for (int i = 0; i < m_uiText.Length; i++)
        {
            m_isDaKaiToLoad = MyTxtResources.GetTmpPic("uipic/skill/callSkill", m_uiText[i]);
        }

    }
    /// <summary>
    /// 计算可合成次数
    /// </summary>
    private void CalculateNumberOfSynthetic()
    {
        // For each recipe, the count is the smallest "backpack count / required count" over its
        // materials, using integer division. Needing 3 of A with 10 owned (3) and 2 of B with 5
        // owned (2) gives 2. A recipe without materials keeps 999. Results go to m_skillsItemSof
        // at the same index.
        if (skillCompound == null)
        {
            return;
        }
        for (int i = 0; i < skillCompound.Count; i++)
        {
            int temp = 999;
            for (int j = 0; j < skillCompound[i].m_materialId.Count; j++)
            {
                if (skillCompound[i].m_materialId[j] <= 0)
                {
                    continue;
                }
                int  itemId = skillCompound[i].m_materialId[j];
                int itemRequiredNumber = skillCompound[i].m_materialCount[j];
                int itemDigit = CGameWorld.MainRole().GetBackPack().Count(itemId) / itemRequiredNumber;
                if (temp > itemDigit)
                {
                    temp = itemDigit;
                }
       
            }
            if (m_skillsItemSof[i] != null)
            {
                m_skillsItemSof[i].SetTime(temp);
            }
        }
    }
	/// <summary>
	/// Remaining forge rounds; each Playdonghua run decrements it.
	/// </summary>
	private int m_counts = 0;
    IEnumerator Playdonghua()
    {
		// With no rounds left or forging stopped, the state is reset. StopAllCoroutines then ends
		// this coroutine at its first yield, so nothing is sent.
		if(m_counts < 1|| !m_isDuanzhao)
		{
			m_isDuanzhao = false;
            m_duanzhaoLabel.text = Language.Get("DuanZhao");
            StopAllCoroutines();
            m_boxcollids.SetActive(false);
		}
		m_tweenObj.localScale = new Vector3(0,1,1);
        yield return new WaitForSeconds(0.2f);
        m_jindutiao.SetActive(true);
		m_counts--;
		TweenScale.Begin(m_tweenObj.gameObject,2,Vector3.one);
        yield return new WaitForSeconds(2f);
		m_jindutiao.SetActive(false);
		SendAmessage();
    }

    private bool IsDuanzhao()
    {
        // Checks run in order and stop at the first failure with its message: the row's m_itime
        // must be positive, the cost parsed from m_money must be affordable, and the backpack
        // needs an empty slot.
        if (m_currentIcItemSof.m_itime <= 0)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_202"));
            return false;
        }
        if (!CGameWorld.MainRole().TryUseTongBan(int.Parse(m_money.text)))
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_201"));
            return false;
        }
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }
        return true;
    }
    private void SendAmessage()
    {
        // The packet is a short command, a byte sub-command and the int recipe number. The wait
        // state starts only if Send succeeds.
        CNet tcp = CGameWorld.GetApp().MapNet;
        CG_CmdPacket cmd = tcp.BeginWrite();
        if (cmd != null)
        {
            cmd.WriteShort(CmdDefine.c2r_do_item);
            cmd.WriteByte(CmdDefine.CMD_ITEM_ADVANCE);
            cmd.WriteInt(m_number);
            if (tcp.Send(cmd))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem);
            }
        }
    }
    void OnDisable()
    {
        m_qiangHuaBtnEffectParent.SetActive(false);
        m_chibangIcon.enabled = false;
        IcCommonUIManager.Instance.RolePanelManage = null;
        IcCommonUIManager.Instance.m_itemInfoRole = null;
        if (m_texture != null)
        {
            // The texture asset is unloaded only when GetTmpPic returned false. Either way the
            // reference is cleared, and OnEnable reloads it.
            if (!m_isToLoad)
                Resources.UnloadAsset(m_texture.mainTexture);
            m_texture.mainTexture = null;

        }
        m_bhaveShow = false;
        ClearEffect();
    }
    public void SetPhyIcon()
    {
        IcRole m_role = CGameWorld.MainRole();
        if (m_role == null)
        {
            return;
        }
        // Attribute 43 selects the title style. Style 1 shows the text label; any other style
        // shows the title sprite, with the wing sprite shown only for styles above 3. The wing
        // stays disabled until CreateQiangHuaBtnEffect enables it.
        int namestyle = m_role.GetAttr(43);
        int phyle = m_role.GetAttr(26);
        if (namestyle == 1)
        {
            m_nameLab.gameObject.SetActive(true);
            m_nameLab.text = string.Format("{0}", CGameWorld.GetUIDataManager().GetRolePhyle(m_role.GetAttr(26), false));
            m_PhyNameIcon.gameObject.SetActive(false);
        }
        else
        {
            m_nameLab.gameObject.SetActive(false);
            m_PhyNameIcon.gameObject.SetActive(true);
            if (namestyle <= 3)
            {
                m_chibangIcon.gameObject.SetActive(false);
            }
            else
            {
                m_chibangIcon.gameObject.SetActive(true);
            }
            m_chibangIcon.enabled = false;
        }
        string t_spriteName = m_role.GetChenHaoSpriteName(phyle, namestyle);
        string t_bitriName = m_role.GetChengHaoSpriteDi(namestyle);

        if (this.m_PhyNameIcon.gameObject.activeSelf)
        {
            m_PhyNameIcon.spriteName = t_spriteName;
            m_PhyNameIcon.MakePixelPerfect();
        }

        if (this.m_chibangIcon.gameObject.activeSelf)
        {
            m_chibangIcon.spriteName = t_bitriName;
            m_chibangIcon.MakePixelPerfect();
        }
        int iTitleId = m_role.GetValidAttr(43);
    }
    void SetEffect(int effectId, Transform transformObj)
    {
        // The effect is placed at the origin, then reparented, reset to scale 1 and local zero,
        // and played.
        IcEffectFixPosition effectPosition = CGameWorld.GetEffectManager().AddEffectPosition(effectId, Vector3.zero, 2.0f, Quaternion.identity);
        if (effectPosition != null)
        {
            effectPosition.CreateEffect();//新创建的特效是被隐藏的，需显示出来
            effectPosition.SetParant(transformObj, true, true);
            effectPosition.SetScale(1.0f);
            effectPosition.localPosition = Vector3.zero;
            effectPosition.PlayEffect();
        }
    }
}
