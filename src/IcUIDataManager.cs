/*
 * Keeps UI-wide state that many windows share: flags, selected objects, guide progress, pending
 * callbacks, and a cache of normal and gray versions of each known atlas and the shared font.
 * Atlases and the font are registered once through SetAtlas and SetFont; the gray versions are
 * built on first request from a cloned atlas with a gray shader, and SetSpritesAtlas and
 * SetLabelFont swap whole panels between the two by matching each atlas's trimmed name. A UI
 * callback is stored per Delegate_Type by AddDelegate and fired once by OnCallBack, which then
 * removes it. Time-window checks compare the server clock, packed as hour*100+minute, against
 * limits in the same format. Guest account binding sets m_eUserBandType, sends a signed GET
 * request from a coroutine, and onComplete reads that type to decide how to handle the reply, then
 * resets it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Text;

/// <summary>
/// Several methods below reach shared state through CGameWorld.GetUIDataManager() rather than this,
/// so they read and write whichever manager the world returns.
/// </summary>
public class IcUIDataManager
{
    private const string URL_LPREQUEST = "http://interface.bindservice.example/Mobile/UserBand.aspx?"; 

    public delegate void Callback(object[] args);

    public int m_iDoTaskType = (int)TaskWindowType.TASK;

    public int m_iDoTaskId = 1;

    /// <summary>
    /// Filled by HandleNpcOperateEvent just before it opens taskdialogpanel, so that panel can read
    /// the dialog text when it opens.
    /// </summary>
    public string m_strTaskDialog = string.Empty;

    public stNpcDialog m_pNpcDialog = new stNpcDialog();

    public int m_iXiShouItemId = 0;

    /// <summary>
    /// Chosen by other code before a guide tip is shown; DeleteGuideTipPanel maps it to the window
    /// to close and then resets it to ECT_None.
    /// </summary>
    public ECloseType closeType = ECloseType.ECT_None;
    //选择橙色装备
    public stMaterialStruct MatStruct = stMaterialStruct.Default;

    //是否可点击menu栏按钮
    private bool m_shrinkMenuEnable = false;

    //是否进入新人引导
    private bool m_isNewGuide = false;

    /// <summary>
    /// Last toggle results of GetMainCityIsSwitch and GetMainCityIsFolder; each call flips its flag
    /// unless the matching lock property below is set.
    /// </summary>
    public bool BClick = false;
    public bool BFolderClick = false;

    /// <summary>
    /// While true, the matching GetMainCity... method reports false and leaves its toggle flag
    /// unchanged.
    /// </summary>
    public bool BIsMainCitySwitchClicked { get; set; }
    public bool BIsMainCityFolderClicked { get; set; }

    //TaskWindowType类型
    private bool m_isTask = true;

    //是否完成了技能升级动画
    private bool m_isSkillUpSuccess = false;

    public bool BLvlUp = false;

    public bool BActivityWorldBoss = false;

    //是否是国战活动
    public bool BActivityGuoZhan = false;

    public EHeiShiType HeiShiType = EHeiShiType.EHS_HeiShi_Guild;

    public bool BRemoveBlacklist = false;
    //新手引导是否换位置
    public bool BNewGuideChangePos = false;
    /// <summary>
    /// Starts at -1 and is written through INewFunctionId, whose setter also resets
    /// INewFunctionKeyId to 0.
    /// </summary>
    private int iNewFunctionId = -1;       //活动界面用于新手引导
    public StNewGuideChange stGuideChange = StNewGuideChange.Default;

    public int RedEnvelopeLeftNum = 0;

    private Callback mCallback;
    private object[] mArgs;
    /// <summary>
    /// Holds at most one pending callback per Delegate_Type; a later registration for the same type
    /// replaces the earlier one, and OnCallBack removes an entry once it has fired.
    /// </summary>
    private Dictionary<Delegate_Type, CallBackDelegate> m_callBacks = new Dictionary<Delegate_Type, CallBackDelegate>();

    /// <summary>
    /// Fight guide targets, keyed in practice by stepId: AddGuideData keeps the first entry for
    /// each step and ignores later ones.
    /// </summary>
    private List<GuideFightData> allGuideDatas = new List<GuideFightData>();

    public delegate void GradeGuideDelegate(EGuideStep step, Vector3 v);
    public GradeGuideDelegate OnGuide = null;
    /// <summary>
    /// Grade guide targets grouped by the main role's level at the moment AddGradeGuide was called,
    /// and within a level by step type.
    /// </summary>
    private Dictionary<int, List<GradeGuideData>> m_allGradeGuides = new Dictionary<int, List<GradeGuideData>>();
    /// <summary>
    /// A static field, so at most one gem-check effect is tracked across all managers;
    /// CreateInstance destroys the previous one before it creates another.
    /// </summary>
    public static GameObject GemEffect;

    public int KoreaPayId = -1;
    public bool BKoreanLoginOut = false;

    public bool BClickSwitchAccount = false; //点击多区切换账号功能

    public bool BClickShop = true;
    public IcRole EquipSelRole;

    /// <summary>
    /// Returns false with bClick false while BIsMainCitySwitchClicked locks it; otherwise it flips
    /// BClick and returns true with the new value. For example, BClick false gives bClick true, and
    /// the next call gives false.
    /// </summary>
    public bool GetMainCityIsSwitch(out bool bClick)
    {
        bClick = false;
        if (BIsMainCitySwitchClicked)
        {
            return false;
        }
        else
        { 
            bClick = !BClick;
            BClick = bClick;
            return true;
        }
    }

    /// <summary>
    /// Same toggle pattern as GetMainCityIsSwitch, but it uses BFolderClick and is locked by
    /// BIsMainCityFolderClicked.
    /// </summary>
    public bool GetMainCityIsFolder(out bool bClick)
    {
        bClick = false;
        if (BIsMainCityFolderClicked)
        {
            return false;
        }
        else
        {
            bClick = !BFolderClick;
            BFolderClick = bClick;
            return true;
        }
    }

    public bool ShrinkMenuEnable
    {
        get
        {
            return m_shrinkMenuEnable;
        }
        set
        {
            m_shrinkMenuEnable = value;
        }
    }

    public bool IsNewGuide
    {
        get
        {
            return m_isNewGuide;
        }
        set
        {
            m_isNewGuide = value;
        }
    }

    /// <summary>
    /// Falls back to 1 when CGameWorld.FightRole() is null; otherwise it reports the level of
    /// CGameWorld.MainRole().
    /// </summary>
    public int RoleLvl
    {
        get
        {
            if(CGameWorld.FightRole() != null)
            {
                return CGameWorld.MainRole().GetLevel();
            }
            return 1;
        }
    }

    public bool IsTask
    {
        get
        {
            return m_isTask;
        }
        set
        {
            m_isTask = value;
        }
    }

    public bool IsSkillUpSuccess
    {
        get
        {
            return m_isSkillUpSuccess;
        }
        set
        {
            m_isSkillUpSuccess = value;
        }
    }

    public int CurrentLvl { get; set; }

    public int CurrentPvpRank { get; set; }

    public IcRole SelectRole { get; set; }

    public CIsObject SelectItem { get; set; }

    public CBaseCreature SelectCreature { get; set; }

    public CBaseCreature SelEctSkillCreature { get; set; }

    //聊天动态显示特殊字符
    public string ChatSpecialObjName { get; set; }

    //是否打开了邮件窗口 
    public bool IsOpenUpdateUI { get; set; }

    public bool IsWinOrLose { get; set; }

    //成就面板记录私聊
    public string PrivateRoleName { get; set; }

    //记录被邀请入会面板记录会伿
    public string InviteHuiZhangName { get; set; }

    //记录是否处理帮会红点
    public bool IsHasGuildRequestMsg { get; set; }

    //记录刷新队伍成员信息
    public bool IsRefreshDuoChengMember { get; set; }

    //记录新手引导点击按钮位置
    public bool IsSaveButtonGuide { get; set; }

    //记录新手引导点击按钮步骤
    public int SaveButtonGUide { get; set; }

    //记录鸾章贡献
    public int LuanZhangGongXianNum { get; set; }

	//记录帮会列表面板保存的搜索关键字
	public string GuildListSearchContent { get; set; }

    //记录创建帮会的信息
    public stGuildCreateInfo GuildCreateInfo { get; set; }

    //记录邀请加入帮会的信息
    public stGuildYaoQingData GuildYaoQingData { get; set; }

    //记录跳转功能对应的引导类型
    public EFunctionGuideType FunctionGuideType { get; set; }

    //用于新手引导
    public int INewFunctionId
    {
        get { return iNewFunctionId; }
        // Any new function id restarts the key step at 0, so SetNewGuideKeyId counts steps from
        // the start of the newly chosen guide.
        set { iNewFunctionId = value; INewFunctionKeyId = 0; }
    }
    public int INewFunctionKeyId { get; set; }



    /// <summary>
    /// Static and shared by every manager; GetWebUrl reads it with a bounds check.
    /// </summary>
    public static List<stWebUrl> m_strWebUrl = new List<stWebUrl>();

    //所有引导界面
    private Dictionary<EFunctionGuideType, GameObject> m_allFunctionGuides = new Dictionary<EFunctionGuideType, GameObject>();

    public bool IsGradeGuide
    {
        get;
        set;
    }

    #region UIAtlas Manage

    /// <summary>
    /// Each pair holds an atlas as registered and its gray copy; the normal one is written once by
    /// SetAtlas, the gray one is built on demand by the Gray... getters.
    /// </summary>
    private UIAtlas m_normalShareAtlas;
    private UIAtlas m_grayShareAtlas;

    private UIAtlas m_normalMapUIAtlas;
    private UIAtlas m_grayMapUIAtlas;

    private UIAtlas m_normalServantUIAtlas;
    private UIAtlas m_grayServantUIAtlas;

    private UIAtlas m_normalWindowTopAtlas;
    private UIAtlas m_grayWindowTopAtlas;

    private UIAtlas m_normalSkillAtlas;
    private UIAtlas m_graySkillAtlas;

    private UIAtlas m_normalMenuUIAtlas;
    private UIAtlas m_grayMenuUIAtlas;

    private UIAtlas m_normalItem2Atlas;
    private UIAtlas m_grayIteme2Atlas;

    private UIAtlas m_normalLiBaoUIAtlas;
    private UIAtlas m_grayLiBaoUIAtlas;

    private UIAtlas m_normaOpActivityUIAtlas;
    private UIAtlas m_grayOpActivityUIAtlas;

    private UIAtlas m_normaKOShareUIAtlas;
    private UIAtlas m_grayKOShareUIAtlas;

	private UIAtlas m_normaFuMoYuLeUIAtlas;
	private UIAtlas m_grayFuMoYuLeUIAtlas;

	//七日
	private UIAtlas m_normaQiRiActivityUIAtlas;
	private UIAtlas m_grayQiRiActivityUIAtlas;

    /// <summary>
    /// The setter only accepts a value while the field is null, so the first atlas registered under
    /// a name stays and later assignments, null included, are ignored; every Normal...Atlas setter
    /// below follows this rule.
    /// </summary>
    public UIAtlas NormalShareAtlas
    {
        get { return m_normalShareAtlas; }
        set
        {
            if (m_normalShareAtlas == null)
            {
                m_normalShareAtlas = value;
            }
        }
    }

    /// <summary>
    /// Each Gray... getter hands its cache field to GetGrayAtlas by ref, so a clone built or
    /// rebuilt there is stored back into the field.
    /// </summary>
    public UIAtlas GrayShareAtlas
    {
        get { return GetGrayAtlas(ref m_grayShareAtlas,NormalShareAtlas); }
    }

    public UIAtlas NormalMapUIAtlas
    {
        get { return m_normalMapUIAtlas; }
        set
        {
            if (m_normalMapUIAtlas == null)
            {
                m_normalMapUIAtlas = value;
            }
        }
    }

    public UIAtlas GrayMapUIAtlas
    {
        get { return GetGrayAtlas(ref m_grayMapUIAtlas, NormalMapUIAtlas); }
    }

    public UIAtlas NormalServantUIAtlas
    {
        get { return m_normalServantUIAtlas; }
        set
        {
            if (m_normalServantUIAtlas == null)
            {
                m_normalServantUIAtlas = value;
            }
        }
    }

    public UIAtlas GrayServantUIAtlas
    {
        get { return GetGrayAtlas(ref m_grayServantUIAtlas, NormalServantUIAtlas); }
    }

    public UIAtlas NormalWindowTopAtlas
    {
        get { return m_normalWindowTopAtlas; }
        set
        {
            if (m_normalWindowTopAtlas == null)
            {
                m_normalWindowTopAtlas = value;
            }
        }
    }

    public UIAtlas GrayWindowTopAtlas
    {
        get { return GetGrayAtlas(ref m_grayWindowTopAtlas, NormalWindowTopAtlas); }
    }

    public UIAtlas NormalSkillAtlas
    {
        get { return m_normalSkillAtlas; }
        set
        {
            if (m_normalSkillAtlas == null)
            {
                m_normalSkillAtlas = value;
            }
        }
    }

    public UIAtlas GraySkillAtlas
    {
        get { return GetGrayAtlas(ref m_graySkillAtlas, NormalSkillAtlas); }
    }

    public UIAtlas NormalMenuUIAtlas
    {
        get { return m_normalMenuUIAtlas; }
        set
        {
            if (m_normalMenuUIAtlas == null)
            {
                m_normalMenuUIAtlas = value;
            }
        }
    }

    public UIAtlas GrayMenuUIAtlas
    {
        get { return GetGrayAtlas(ref m_grayMenuUIAtlas, NormalMenuUIAtlas); }
    }

    public UIAtlas NormalItem2Atlas
    {
        get { return m_normalItem2Atlas; }
        set
        {
            if (m_normalItem2Atlas == null)
            {
                m_normalItem2Atlas = value;
            }
        }
    }

    public UIAtlas GrayItem2Atlas
    {
        get { return GetGrayAtlas(ref m_grayIteme2Atlas, NormalItem2Atlas); }
    }

    public UIAtlas NormalLiBaoUIAtlas
    {
        get { return m_normalLiBaoUIAtlas; }
        set
        {
            if (m_normalLiBaoUIAtlas == null)
            {
                m_normalLiBaoUIAtlas = value;
            }
        }
    }

    public UIAtlas GrayLiBaoUIAtlas
    {
        get { return GetGrayAtlas(ref m_grayLiBaoUIAtlas, NormalLiBaoUIAtlas); }
    }

    public UIAtlas NormalOpActivityUIAtlas
    {
        get { return m_normaOpActivityUIAtlas; }
        set
        {
            if (m_normaOpActivityUIAtlas == null)
            {
                m_normaOpActivityUIAtlas = value;
            }
        }
    }

    public UIAtlas GrayOpActivityUIAtlas
    {
        get { return GetGrayAtlas(ref m_grayOpActivityUIAtlas, NormalOpActivityUIAtlas); }
    }

	public UIAtlas NormalKOShareUIAtlas
	{
		get { return m_normaKOShareUIAtlas; }
		set
		{
			if (m_normaKOShareUIAtlas == null)
			{ 
				m_normaKOShareUIAtlas = value;
			}
		}
	}

	public UIAtlas GrayKOShareUIAtlas
	{ 
		get{ return GetGrayAtlas(ref m_grayKOShareUIAtlas, NormalKOShareUIAtlas); }
	}

	public UIAtlas NormalFuMoYuLeUIAtlas
	{
		get { return m_normaFuMoYuLeUIAtlas; }
		set
		{
			if (m_normaFuMoYuLeUIAtlas == null)
			{
				m_normaFuMoYuLeUIAtlas = value;
			}
		}
	}

	public UIAtlas GrayFuMoYuLeUIAtlas
	{
		get{ return GetGrayAtlas(ref m_grayFuMoYuLeUIAtlas, NormalFuMoYuLeUIAtlas); }
	}

	public UIAtlas NormalQiRiActivityUIAtlas
	{
		get { return m_normaQiRiActivityUIAtlas; }
		set
		{
			if (m_normaQiRiActivityUIAtlas == null)
			{
				m_normaQiRiActivityUIAtlas = value;
			}
		}
	}

	public UIAtlas GrayQiRiActivityUIAtlas
	{
		get{ return GetGrayAtlas(ref m_grayQiRiActivityUIAtlas, NormalQiRiActivityUIAtlas); }
	}

    /// <summary>
    /// Returns the cached gray atlas if it is still usable, or else builds one from original and
    /// caches it; if original is null the cache stays null and null is returned.
    /// </summary>
    private UIAtlas GetGrayAtlas(ref UIAtlas gray, UIAtlas original)
    {
        if (gray != null)
        {
            // A cached clone whose material or texture has gone is destroyed and dropped, so the
            // next step rebuilds it from the current normal atlas instead of returning a broken
            // one.
            if (gray.spriteMaterial == null || gray.spriteMaterial.mainTexture == null)
            {
                CUtil.Destroy(gray.gameObject);
                gray = null;
            }
        }
        if (gray == null)
        {
            gray = GetGrayAtlas(original);
        }
        return gray;
    }

    private UIFont m_normaFont;
    private UIFont m_grayFont;

    public UIFont NormalFont
    {
        get { return m_normaFont; }
        set
        {
            if (m_normaFont == null)
            {
                m_normaFont = value;
            }
        }
    }

    /// <summary>
    /// The gray font is built on the first read from NormalFont and then kept; unlike the atlases
    /// it is never checked and rebuilt. Its setter is also write-once.
    /// </summary>
    public UIFont GrayFont
    {
        get
        {
            if (m_grayFont == null)
            {
                m_grayFont = GetGrayFont(NormalFont);
            }
            return m_grayFont;
        }
        set
        {
            if (m_grayFont == null)
            {
                m_grayFont = value;
            }
        }
    }

    /// <summary>
    /// Registers atlas as the normal atlas for its trimmed name; names not listed are ignored, and
    /// because the setters are write-once, registering a second atlas for a name changes nothing.
    /// </summary>
    public void SetAtlas(UIAtlas atlas)
    {
        if (atlas != null)
        {
            // Trimming lets clone names match: "shareUI(Clone)" and a gray copy named
            // "shareUI(gray)" both reduce to "shareUI".
            string atlasName = GetTrimName(atlas.name);
            switch (atlasName)
            {
                case "shareUI":
                    NormalShareAtlas = atlas;
                    break;
                case "mapui":
                    NormalMapUIAtlas = atlas;
                    break;
                case "servantUI":
                    NormalServantUIAtlas = atlas;
                    break;
                case "window_top":
                    NormalWindowTopAtlas = atlas;
                    break;
                case "skill":
                    NormalSkillAtlas = atlas;
                    break;
                case "item2":
                    NormalItem2Atlas = atlas;
                    break;
                case "MenuUI":
                    NormalMenuUIAtlas = atlas;
                    break;
                case "libaoUI":
                    NormalLiBaoUIAtlas = atlas;
                    break;
                case "opActivityUI":
                    NormalOpActivityUIAtlas = atlas;
                    break;
				case "KO_ShareUI":
					NormalKOShareUIAtlas = atlas;
					break;
				case "fumppkAtlas":
					NormalFuMoYuLeUIAtlas = atlas;
					break;
                default:
                    break;
            }
        }
    }

    public void SetFont(UIFont font)
    {
        NormalFont = font;
    }

    /// <summary>
    /// Finds the cached normal or gray atlas whose name matches the trimmed name of the atlas
    /// passed in, so a gray atlas passed with gray false returns its normal twin. Names not in the
    /// switch return null, as does a null input.
    /// </summary>
    public UIAtlas GetAtlas(UIAtlas atlas, bool gray)
    {
        UIAtlas retAtlas = null;
        if (atlas == null)
        {
            return retAtlas;
        }
        string atlasName = GetTrimName(atlas.name);
        switch (atlasName)
        {
            case "shareUI":
                retAtlas = gray ? GrayShareAtlas : NormalShareAtlas;
                break;
            case "mapui":
                retAtlas = gray ? GrayMapUIAtlas : NormalMapUIAtlas;
                break;
            case "servantUI":
                retAtlas = gray ? GrayServantUIAtlas : NormalServantUIAtlas;
                break;
            case "window_top":
                retAtlas = gray ? GrayWindowTopAtlas : NormalWindowTopAtlas;
                break;
            case "skill":
                retAtlas = gray ? GraySkillAtlas : NormalSkillAtlas;
                break;
            case "item2":
                retAtlas = gray ? GrayItem2Atlas : NormalItem2Atlas;
                break;
            case "MenuUI":
                retAtlas = gray ? GrayMenuUIAtlas : NormalMenuUIAtlas;
                break;
            case "libaoUI":
                retAtlas = gray ? GrayLiBaoUIAtlas : NormalLiBaoUIAtlas;
                break;
            case "opActivityUI":
                retAtlas = gray ? GrayOpActivityUIAtlas : NormalOpActivityUIAtlas;
                break;
			case "KO_ShareUI":
				retAtlas = gray ? GrayKOShareUIAtlas : NormalKOShareUIAtlas;
				break;
			case "fumppkAtlas":
				retAtlas = gray ? GrayFuMoYuLeUIAtlas : NormalFuMoYuLeUIAtlas;
				break;
            //有些文字图集直接加载的；
            default:
                // Unlisted names fall through here with retAtlas still null.
                break;
        }
        return retAtlas;
    }

    /// <summary>
    /// Only checks that font is not null; any font maps to the single shared NormalFont or
    /// GrayFont.
    /// </summary>
    public UIFont GetAtlas(UIFont font, bool gray)
    {
        UIFont retFont = null;
        if (font == null)
        {
            return retFont;
        }
        retFont = gray ? GrayFont : NormalFont;
        return retFont;
    }

    /// <summary>
    /// Cuts the name at the first '(', full-width '(' or space character found; with none of these,
    /// the name comes back whole. For example, "skill (Instance)" becomes "skill", and a null or
    /// empty name becomes an empty string.
    /// </summary>
    private string GetTrimName(string name)
    {
        string newName = string.Empty;
        if (string.IsNullOrEmpty(name) == false)
        {
            newName = name;
            char[] chars = new char[]
            {
                '(',
                '（',
                ' ',
                ' '
            };
            int index = name.IndexOfAny(chars);
            if (index >= 0)
            {
                newName = name.Remove(index);
            }
        }
        return newName;
    }

    /// <summary>
    /// Clones atlas and gives the clone a new material built from the original's properties and the
    /// gray shader; the source atlas is not changed.
    /// </summary>
    public UIAtlas GetGrayAtlas(UIAtlas atlas)
    {
        if (atlas == null)
        {
            return null;
        }
        UIAtlas retAtlas = null;
        // If the gray shader cannot be found, null is returned and the caller's cache stays empty,
        // so the next request tries again.
        Shader shader = Shader.Find("Unlit/Transparent Colored (Gray)");
        if (shader != null)
        {
            Material material = new Material(shader);
            material.CopyPropertiesFromMaterial(atlas.spriteMaterial);
            // The gray shader is set again after the property copy so the new material ends up
            // using it.
            material.shader = shader;
            retAtlas = GameObject.Instantiate(atlas);
            retAtlas.spriteMaterial = material;
            // The "(gray)" suffix is removed by GetTrimName, so GetAtlas can still map the clone
            // back to its name.
            retAtlas.name = atlas.name + "(gray)";
        }
        return retAtlas;
    }

    public UIFont GetGrayFont(UIFont font)
    {
        if (font == null)
        {
            return null;
        }
        UIFont retFont = null;
        Shader shader = Shader.Find("Unlit/Dynamic Font (Gray)");
        if (shader != null)
        {
            Material material = new Material(shader);
            material.CopyPropertiesFromMaterial(font.material);
            material.shader = shader;
            retFont = GameObject.Instantiate(font);
            retFont.material = material;
            retFont.name = font.name + "(gray)";
        }
        return retFont;
    }

    /// <summary>
    /// Same gray clone as above, but it loads the atlas through the resource manager by path and
    /// names the clone "gray"; that name matches no case in GetAtlas, so the clone is not cached or
    /// resolved by these tables.
    /// </summary>
    public UIAtlas GetGrayAtlas(string path)
    {
        UIAtlas atlas = CGameWorld.GetResources().GetAtlas(path);
        if (atlas == null)
        {
            return null;
        }
        UIAtlas retAtlas = null;
        Shader shader = Shader.Find("Unlit/Transparent Colored (Gray)");
        if (shader != null)
        {
            Material material = new Material(shader);
            material.CopyPropertiesFromMaterial(atlas.spriteMaterial);
            material.shader = shader;
            retAtlas = GameObject.Instantiate(atlas);
            retAtlas.spriteMaterial = material;
            retAtlas.name = "gray";
        }
        return retAtlas;
    }

    //当没有改变效果给面板加个置灰的编辑器
    public void SetSpritesAtlas(GameObject go,bool gray)
    {
        // A null root does nothing; otherwise every UISprite under go, the root included, has its
        // atlas swapped.
        if (go != null)
        {
            UISprite[] sprites = go.GetComponentsInChildren<UISprite>();

            if (sprites != null && sprites.Length > 0)
            {
                
                for (int i = 0,icount = sprites.Length; i < icount; i++)
                {
                    // Each sprite is resolved by the trimmed name of its current atlas, so calling
                    // this with true and then false swaps back and forth; a sprite whose atlas
                    // name is not in GetAtlas's table is given null.
                    sprites[i].atlas = GetAtlas(sprites[i].atlas,gray);
                }
            }
        }
    }

    /// <summary>
    /// Same walk as SetSpritesAtlas, but over UILabel bitmap fonts; every label gets the single
    /// shared normal or gray font.
    /// </summary>
    public void SetLabelFont(GameObject go, bool gray)
    {
        if (go != null)
        {
            UILabel[] labels = go.GetComponentsInChildren<UILabel>();

            if (labels != null && labels.Length > 0)
            {
                for (int i = 0,icount = labels.Length; i < icount; i++)
                {
                    labels[i].bitmapFont = GetAtlas(labels[i].bitmapFont, gray);
                }
            }
        }
    }


    /// <summary>
    /// Changes only the label tint: gray for true, white for false, so a label's own color is
    /// replaced and not restored.
    /// </summary>
    public void SetLableGray(GameObject go, bool gray)
    {
        if (go != null)
        {
            UILabel[] labels = go.GetComponentsInChildren<UILabel>();

            if (labels != null && labels.Length > 0)
            {
                for (int i = 0,icount = labels.Length; i < icount; i++)
                {
                    labels[i].color = gray ? Color.gray : Color.white;
                }
            }
        }
    }

    #endregion

    //新手引导，返回button类型
    public void HandleGradeGuide(string currentPanel, int index)
    {
        // The panel that is currently open is deleted first, so the target window or guide opens
        // in its place.
        if (string.IsNullOrEmpty(currentPanel) == false)
        {
            IcCommonUIManager.Instance.DeleteWindow(currentPanel, true);
        }

        // Index 0 opens the shop, 1 the equipment panel and 3 the gift panel; 13, 16 and 17 start
        // level guides through SetNewGuide; any other index, 2 included, returns to the current
        // map window.
        switch (index)
        {
            case 0:
                IcCommonUIManager.Instance.OpenWindow("shoppanel", false, true);
                break;
            case 1:
                IcCommonUIManager.Instance.OpenWindow("equippanel", false, true);
                break;
            case 3:
                IcCommonUIManager.Instance.OpenWindow("libaopanel", false, true);
                break;
            case 13:      //60级跳转到社交界面添加好友
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_Sociality, Guide_State.EGS_LvlGuide);
                break;
            case 16:      //60级跳转到帮会创建界面
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_GongHui, Guide_State.EGS_LvlGuide);
                break;
            case 17:      //60级跳转到副魔任务界面
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_FuMoRenWu, Guide_State.EGS_LvlGuide);
                break;
            default:
                IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false);
                break;
        }
    }

    void OnFinished()
    {
    }

    //等级限制
    public bool IsConformOpenLevel(int lvl)
    {
        // True when the main role's level is at least lvl; for example, level 30 against lvl 30
        // passes.
        int mainLvl = CGameWorld.MainRole().GetLevel();
        if (mainLvl < lvl)
        {
            return false;
        }
        return true;
    }

    //某个系统时间限制,时间格式 14：30  1430   22：30  2230  18：30  1830   36：30 3630  24:30 2430   
    public bool IsInLimitTime(int startTime,int endTime,out int leftTime)
    {
        // Returns true when the server time, packed as hour*100+minute, lies within [startTime,
        // endTime] inclusive. Otherwise leftTime holds the minutes until the next start; seconds
        // are ignored.
        leftTime = 0;
        System.DateTime dt = CGameWorld.GetApp().GetServerTime();
        int hour = dt.Hour;
        int minute = dt.Minute;
        int sumTime = hour * 100 + minute;
        if(sumTime >= startTime && sumTime <= endTime)
        {
            return true;
        }
        else
        {
            if (sumTime <= startTime)
            {
                    // Only reached when the time is before the start. For 13:45 (1345) and a 14:30
                    // start: (14-13)*60 + (30-45) = 45 minutes; a negative minute difference is
                    // offset by the hour term.
                    leftTime = (startTime / 100 - sumTime / 100) * 60 + (startTime % 100 - sumTime % 100);
            }
            else if (sumTime > endTime)
            {
                // After the end, the start is moved to the next day by adding 2400. For start 1430
                // and 23:00 (2300): (38-23)*60 + (30-0) = 930 minutes.
                leftTime = ((startTime + 2400) / 100 - sumTime / 100) * 60 + ((startTime + 2400) % 100 - sumTime % 100);
            }   
        }
        return false;
    }
    //活动系统专用 //某个系统时间限制,时间格式 14：30  1430   22：30  2230  18：30  1830   36：30 3630  24:30 2430  
    public bool IsInActivityLimitTime(int startTime, int endTime, out int leftTime)
    {
        // Same window test as IsInLimitTime, but leftTime is in seconds, for the activity system.
        leftTime = 0;
        System.DateTime dt = CGameWorld.GetApp().GetServerTime();
        int hour = dt.Hour;
        int minute = dt.Minute;
        int sumTime = hour * 100 + minute;
        if (sumTime >= startTime && sumTime <= endTime)
        {
            return true;
        }
        else
        {
            if (sumTime < startTime)
            {
                // For 13:45 and a 14:30 start: (14-13)*3600 + (30-45)*60 = 2700 seconds.
                leftTime = (startTime / 100 - sumTime / 100) * 3600 + (startTime % 100 - sumTime % 100) * 60;
            }
            else if (sumTime > endTime)
            {
                // For a 14:30 start at 23:00: (38-23)*3600 + (30-0)*60 = 55800 seconds, which is
                // 15.5 hours.
                leftTime = ((startTime+2400) / 100 - sumTime / 100 ) * 3600 + ((startTime+2400) % 100 - sumTime %100)*60 ;
            }
                
        }
        return false;
    }


    //注册委托
    public void AddDelegate(Callback hander, params object[] args)
    {
        // Registers under Delegate_Type.DT_Normal, the same slot that OnCallBack uses by default.
        AddDelegate(hander, Delegate_Type.DT_Normal, args);
    }

    /// <summary>
    /// Args are stored with the handler, so OnCallBack can fall back to them when it is called
    /// without arguments.
    /// </summary>
    public void AddDelegate(Callback hander, Delegate_Type type, params object[] args)
    {
        CallBackDelegate data = new CallBackDelegate();
        data.mCallback = hander;
        data.mArgs = args;
        m_callBacks[type] = data;
    }

    /// <summary>
    /// Another way to register a DT_Normal callback; it replaces any pending one.
    /// </summary>
    public void CallBackUI(Callback callBack, params object[] args)
    {
        AddDelegate(callBack, args);
    }

    /// <summary>
    /// Does nothing if no callback is registered for type. Because args is a params array, a call
    /// with no extra arguments arrives as an empty array and uses the stored ones.
    /// </summary>
    public void OnCallBack(Delegate_Type type = Delegate_Type.DT_Normal,params object[] args)
    { 
        CallBackDelegate data;
        if (m_callBacks.TryGetValue(type, out data))
        {
            // 如果当前的参数为空，则需要从之前存储的参数进行设值
            // 这么设定的用处是每次打开界面时，不一定需要逻辑层设定参数 -_-b
            // 可以在UI打开的时候设定好数据
            if (args == null || args.Length == 0)
            {
                args = data.mArgs;
            }
            // The entry is cleared and removed after the call, so each registration fires at most
            // once; if the callback itself registers the same type again, that new registration is
            // removed here too.
            data.mCallback(args);
            data.mCallback = null;
            m_callBacks.Remove(type);
        }
    }

    /// <summary>
    /// Each stored handler is nulled before the dictionary is emptied, so entries that other code
    /// still holds cannot be invoked.
    /// </summary>
    public void ClearCallBack()
    {
        foreach (KeyValuePair<Delegate_Type, CallBackDelegate> keyValue in m_callBacks)
        {
            keyValue.Value.mCallback = null;
        }
        m_callBacks.Clear();
    }

    //判断按钮是否已存储
    public bool IsContainGuideButtonId(int id)
    {
        // Searches the role manager's horizontal button guides first and then the vertical ones,
        // returning true on the first m_iGuideId match in either.
        List<IcButtonGuide> tempList;
        tempList = CGameWorld.GetRoleManager().HorizontalButtonGuides;

        for (int i = 0; i < tempList.Count; i++)
        {
            if (tempList[i].m_iGuideId == id)
            {
                return true;
            }
        }

        tempList = CGameWorld.GetRoleManager().VerticalButtonGuides;
        for (int i = 0; i < tempList.Count; i++)
        {
            if (tempList[i].m_iGuideId == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Registers a fight guide target only if no entry exists for stepId, so the first registration
    /// of a step wins.
    /// </summary>
    public void AddGuideData(GameObject go, Vector3 size, int stepId, int fingerId)
    {
        GuideFightData data;
        if (GetGuideData(stepId) == null)
        {
            data = new GuideFightData();
            data.go = go;
            data.size = size;
            data.stepId = stepId;
            data.fingerId = fingerId;
            allGuideDatas.Add(data);
        }
    }

    /// <summary>
    /// Linear search that returns the first entry with this stepId, or null when none exists.
    /// </summary>
    public GuideFightData GetGuideData(int stepId)
    {
        for (int i = 0; i < allGuideDatas.Count; i++)
        {
            if (allGuideDatas[i].stepId == stepId)
            {
                return allGuideDatas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Sends nothing if there is no map connection or BeginWrite returns null.
    /// </summary>
    public void GetLineShopData()
    {
        CNet netCmd = CGameWorld.GetApp().MapNet;
        if (netCmd != null)
        {
            CG_CmdPacket packet = netCmd.BeginWrite();
            if (packet != null)
            {
                // The field order (command short, int 0, operation byte) is the layout written to
                // the packet; changing it changes what is sent.
                packet.WriteShort((short)UserCmdType.eC2S_Shop);
                packet.WriteInt(0); //服务器转换用户号
                packet.WriteByte((sbyte)eShopOperateType.eShopOP_GetLimitShopData);
                netCmd.Send(packet);
            }
        }
    }

    /// <summary>
    /// Levels are taken from the main role at call time, so the same step registered at different
    /// levels ends up in different lists.
    /// </summary>
    public void AddGradeGuide(GameObject go,Vector3 size,Grade_Type stepType,int fingerId)
    {
        int iLvl = CGameWorld.MainRole().GetLevel();

        // Skipped when the role manager has no entry for this level from GetGuildByLvl.
        if (CGameWorld.GetRoleManager().GetGuildByLvl(iLvl) == null)
        {
            return;
        }

        // Skipped when the role manager already reports this step as contained for this level.
        if (  CGameWorld.GetRoleManager().IsContainGradeStep(iLvl,stepType) ==true)
        {
            return;
        }

        // Creates the level's list on first use.
        if (m_allGradeGuides.ContainsKey(iLvl) == false)
        {
            List<GradeGuideData> firstLvl = new List<GradeGuideData>();
            m_allGradeGuides.Add(iLvl, firstLvl);
        }

        if (m_allGradeGuides.ContainsKey(iLvl) == true)
        {
            GradeGuideData data = new GradeGuideData();

            // An entry already present for this level and step type is kept, and the call returns
            // without adding another.
            if (GetGradeGuide(iLvl, stepType, out data) == true)
            {
                return;
            }

            data.go = go;
            data.size = size;
            data.stepType = stepType;
            data.fingerId = fingerId;
            m_allGradeGuides[iLvl].Add(data);
        }
    }

    /// <summary>
    /// Returns true with the first entry of this type in the level's list; an unknown level or a
    /// type not found gives false and data null.
    /// </summary>
    public bool GetGradeGuide(int iLvl,Grade_Type type,out GradeGuideData data)
    {
        data = null;
        if (m_allGradeGuides.ContainsKey(iLvl) == false)
        {
            return false;
        }

        int iCount = m_allGradeGuides[iLvl].Count;
        for (int i = 0; i < iCount; i++)
        {
            if (m_allGradeGuides[iLvl][i].stepType == type)
            {
                data = m_allGradeGuides[iLvl][i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Does nothing without the guide UI instance. A new-player guide needs the main city panel to
    /// be showing; a city guide first switches to the map window if that panel is hidden; other
    /// states, such as the level guide, go straight on.
    /// </summary>
    public void SetNewGuide(ENewGuideType type, Guide_State state = Guide_State.EGS_NewGuide)
    {
        if (IcNewGuideManagerUI.Instance == null)
            return;

        if (state == Guide_State.EGS_NewGuide)
        {
            if (CGameWorld.GetUIManager().IsWindowShow("maincityPanel") == false)
                return;
        }
        else if (state == Guide_State.EGS_CityGuide)
        {
            if (CGameWorld.GetUIManager().IsWindowShow("maincityPanel") == false)
            {
                IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false);
            }
        }
        
        // Assigning the id also resets INewFunctionKeyId to 0 before the guide UI refreshes, so
        // every guide shown here starts from its first step.
        CGameWorld.GetUIDataManager().INewFunctionId = (int)type;
        IcNewGuideManagerUI.Instance.SetNewFunctionGuide();
    }

    //记录需切换的新手引导界面状态的id
    public void SetNewGuideKeyId(EFunctionGuideType type)
    {
        // Advances the current function guide by one step, but only when the caller's type matches
        // the recorded FunctionGuideType.
        if (IcNewGuideManagerUI.Instance == null)
            return;

        if (FunctionGuideType != type)
        {
            return;
        }
            

        // The guild exchange guide is deleted instead of advanced while the main role has a guild
        // id below 1.
        if (INewFunctionId == (int)ENewGuideType.EGT_GuildDuiHuan)
        {
            if (CGameWorld.MainRole().m_iGuildId < 1)
            {
                IcNewGuideManagerUI.Instance.DeleteFunctionGuide(true, EFunctionGuideType.EFT_GuildDuiHuan);
                return;
            }
        }
        else if (INewFunctionId == (int)ENewGuideType.EGT_Sociality)
        {
            // The social guide is hidden and then still advanced by the increment below.
            IcNewGuideManagerUI.Instance.HideFunctionGuide();
        }
        else if (INewFunctionId == (int)ENewGuideType.EGT_PaiHang)
        {
            // The ranking and logistics guides return here without advancing.
            return;
        }
        else if (INewFunctionId == (int)ENewGuideType.EGT_HouQin)
        {
            return;
        }

        // The increment goes through the manager from CGameWorld, and the refresh that follows
        // reads the new step.
        CGameWorld.GetUIDataManager().INewFunctionKeyId++;
        IcNewGuideManagerUI.Instance.SetNewFunctionGuide();
        return;
    }

    //////////////////////记录需Chart引导位置的Go///////////////////////
    public void AddFunctionGuide(EFunctionGuideType type, GameObject go)
    {
        // One object per guide type; registering again for a type replaces the earlier object.
        m_allFunctionGuides[type] = go;
    }

    /// <summary>
    /// Returns null when nothing has been registered for type.
    /// </summary>
    public GameObject GetFunctionGuide(EFunctionGuideType type)
    {
        GameObject temp = null;
        m_allFunctionGuides.TryGetValue(type,out temp);
        return temp;
    }

    /// <summary>
    /// If the material struct names strPanel as its destination, the recorded close panel is shown
    /// again when that window still exists; any other case returns to the map window.
    /// </summary>
    public void CloseShowPanel(string  strPanel)
    {
        stMaterialStruct tempMatStruct = CGameWorld.GetUIDataManager().MatStruct;

        if (tempMatStruct.strDesPanel == strPanel)
        {
            if (CGameWorld.GetUIManager().IsHasWindow(tempMatStruct.strClosePanel) == true)
            {
                IcCommonUIManager.Instance.SetWindowState(tempMatStruct.strClosePanel, true, false);
            }
            else
            {
                IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false);
            }
        }
        else
        {
            IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false);
        }
        // The struct is reset on every path, so a later close call does not reuse a stale
        // destination.
        CGameWorld.GetUIDataManager().MatStruct = stMaterialStruct.Default;
    }

    /// <summary>
    /// Deletes the window outright and clears the material struct, without choosing a window to
    /// return to.
    /// </summary>
    public void DeleteShowPanel(string strPanel)
    {
        IcCommonUIManager.Instance.DeleteWindow(strPanel, true);
        CGameWorld.GetUIDataManager().MatStruct = stMaterialStruct.Default;
    }

    /// <summary>
    /// Closes the window recorded in closeType: most are deleted, while the guild, charge and
    /// operation activity windows are handled through SetWindowState. closeType is then reset, so a
    /// second call does nothing.
    /// </summary>
    public void DeleteGuideTipPanel()
    {
        ECloseType close = CGameWorld.GetUIDataManager().closeType;
        switch (close)
        {
            case ECloseType.ECT_ActivityPanel:
                IcCommonUIManager.Instance.DeleteWindow("activitypanel", true);
                break;
			case ECloseType.ECT_WorldMapPanel:
				IcCommonUIManager.Instance.DeleteWindow("worldmappanel", true);
				break;
            case ECloseType.ECT_ChatPanel:
                IcCommonUIManager.Instance.DeleteWindow("citychat", true);
                break;
            case ECloseType.ECT_LibaoPanel:
                IcCommonUIManager.Instance.DeleteWindow("libaopanel", true);
                break;
            case ECloseType.ECT_ShopPanel:
                IcCommonUIManager.Instance.DeleteWindow("shoppanel", true);
                break;
            case ECloseType.ECT_FightSuccenssPanel:
                IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel", true);
                break;
             case ECloseType.ECT_MailPanel:
                IcCommonUIManager.Instance.DeleteWindow("mailpanel", true);
                break;
              case ECloseType.ECT_AchievementPanel:
                IcCommonUIManager.Instance.DeleteWindow("achievementpanel", true);
                break;
              case ECloseType.ECT_GuildPanel:  //帮会面板
                  IcCommonUIManager.Instance.SetWindowState("myguildpanel", true, false);
                  break;
              case ECloseType.ECT_ChargePanel:
                  IcCommonUIManager.Instance.SetWindowState("chargepanel", true, false);
                  break;
              case ECloseType.ECT_OpActivity:         //运营活动面板
                  IcCommonUIManager.Instance.SetWindowState("opActivity", true, false);
                  break;
            default:
                break;
        }
        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_None;
    }


    //宝石检测
    public static void CreateInstance()
    {
        //如果第一个实例还存在就先摧毁
        if (GemEffect != null)
           CUtil.Destroy(GemEffect);
        // If the prefab cannot be loaded, nothing is created, and any earlier effect has already
        // been destroyed.
        UnityEngine.Object go = Resources.Load("ui/control/zuanshi");
        if (go == null)
            return;

        // The effect is parented under the common UI manager's object and placed at a fixed local
        // position.
        GemEffect = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, go, false);

        if (GemEffect == null)
            return;

        GemEffect.transform.localPosition = new Vector3(0, 320, -700);
        GemEffect.name = "GemCheckInst";

        // The removal runs on the coroutine manager after 4 seconds; DeleteGemEffect reads the
        // static field when the wait ends, so it removes whichever effect is current at that
        // moment.
        CGameWorld.GetCoroutineManager().StartCoroutine(CGameWorld.GetUIDataManager().DeleteGemEffect());
    }

    /// <summary>
    /// Waits 4 seconds of scaled game time and then destroys the effect if one still exists.
    /// </summary>
    public IEnumerator DeleteGemEffect()
    {
        yield return new WaitForSeconds(4f);

        if (GemEffect != null)
            CUtil.Destroy(GemEffect);
    }

    /// <summary>
    /// Starts from the UI camera's pixel size. When UIRoot applies a pixel size adjustment, both
    /// sides are rescaled to the root's active height; for example, 1920x1080 with an active height
    /// of 640 gives a scale of 640/1080, so the result is about 1137.8x640. Both sides are then
    /// multiplied by the camera's orthographic size.
    /// </summary>
    public Vector2 GetScreenVector()
    {
        Rect uiRect = CGameWorld.GetCameraManager().uiCamera.pixelRect;
        float pixelSizeAdjustment = CGameWorld.GetUIManager().GetComponent<UIRoot>().pixelSizeAdjustment;
        float width = uiRect.width;
        float height = uiRect.height;
        if (pixelSizeAdjustment != 1f && height > 1f)
        {
            float scale = CGameWorld.GetUIManager().GetComponent<UIRoot>().activeHeight / height;
            width *= scale;
            height *= scale;
        }
        width *= CGameWorld.GetCameraManager().uiCamera.orthographicSize;
        height *= CGameWorld.GetCameraManager().uiCamera.orthographicSize;
        return new Vector2(width, height);
    }


    /// <summary>
    /// Shows a localized confirm box and passes GoToChongZhi as its callback.
    /// </summary>
    public void SetGemNoEnoughTip()
    {
        IcMessageBox.ShowMessage(Language.Get("NoEnoughVipMoneyChongZhi"), Language.Get("OK"), Language.Get("Cancel"), GoToChongZhi, null);
    }

    /// <summary>
    /// While the recharge UI is not open in the operation activity manager, only a localized wait
    /// message is queued; otherwise the charge panel opens with its target set to the welfare tab
    /// value.
    /// </summary>
    void GoToChongZhi(object[] arg)
    {
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }

        IcCommonUIManager.Instance.OpenWindow("chargepanel", false, true);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

    #region 记录黑名单操作
    /// <summary>
    /// True only when a friend entry with this name exists and its state is the blacklist relation.
    /// </summary>
    public bool IsHistoryBlack(string strName)
    {
        IcFriendData FriendTemp = CGameWorld.GetSocialityData().FindFriendByName(strName);

        if (FriendTemp != null)
        {
            if (FriendTemp.m_iState == (int)SoicalityRelationType.Relation_BlackList)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 天火系统武功时间限制
    /// <summary>
    /// False when the server date's day number equals the DAY_OF_WEEK member for Sunday, Monday,
    /// Wednesday or Friday, and true on the other days.
    /// </summary>
    public bool IsWuGongTime()
    {
        System.DateTime dt = CGameWorld.GetApp().GetServerTime();
        int weekDay = Convert.ToInt32(dt.DayOfWeek);
        if (weekDay == (int)DAY_OF_WEEK.WEEK_SUNDAY ||
            weekDay == (int)DAY_OF_WEEK.WEEK_MONDAY ||
            weekDay == (int)DAY_OF_WEEK.WEEK_WEDNESDAY ||
            weekDay == (int)DAY_OF_WEEK.WEEK_FRIDAY)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses the opposite day set to IsWuGongTime, except that Sunday is in both lists, so on that
    /// day both checks return false.
    /// </summary>
    public bool IsMoGongTime()
    {
        System.DateTime dt = CGameWorld.GetApp().GetServerTime();
        int weekDay = Convert.ToInt32(dt.DayOfWeek);
        if (weekDay == (int)DAY_OF_WEEK.WEEK_SUNDAY ||
            weekDay == (int)DAY_OF_WEEK.WEEK_TUESDAY ||
            weekDay == (int)DAY_OF_WEEK.WEEK_THURSDAY ||
            weekDay == (int)DAY_OF_WEEK.WEEK_SATURDAY)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region 截断字符串，英文长度1，中文2，且‘...’在字符过长的情况下算在总长内
    /// <summary>
    /// Copies characters until the weighted length passes len; the character that crosses the limit
    /// is kept. For example, "abcd" with len 2 counts a=1, b=2, c=3, stops after c, and returns
    /// "abc...".
    /// </summary>
    public string CutString(string inputString, int len)
    {
        ASCIIEncoding ascii = new ASCIIEncoding();
        int tempLen = 0;
        string tempString = string.Empty;
        // ASCIIEncoding writes one byte per UTF-16 char and turns each non-ASCII char into '?'
        // (63); this is how wide characters are detected and given a weight of 2.
        byte[] s = ascii.GetBytes(inputString);
        for (int i = 0; i < s.Length; i++)
        {

            if (s[i] == 63)
            {
                tempLen += 2;
            }
            else
            {
                tempLen += 1;
            }
            try
            {
                tempString += inputString.Substring(i, 1);
            }
            catch
            {
                break;
            }
            // The test comes after the append, which is why the last character copied can push the
            // weighted length past len.
            if (tempLen > len)
                break;
        }
        //如果截取的长度小于字符串，则增加'...'至字符串末尾
        byte[] tempArray = System.Text.Encoding.ASCII.GetBytes(inputString);
        // The "..." is added by comparing the ASCII byte count, which is the character count,
        // against len; the weighted length is not used here.
        if (tempArray.Length > len)
        {
            tempString += "...";
        }
        return tempString;
    }

    public void DeleteMapAccount(string strWindow)
    {
    }

    public bool IsMapAccount(string strWindow)
    {
        return false;
    }


    #endregion

    //客户端访问http协议，游客绑定账号
    private EInterfaceUserBand_DoType m_eUserBandType = EInterfaceUserBand_DoType.DoType_None;
    /// <summary>
    /// Stores dType in m_eUserBandType for onComplete to read. With no current config it returns
    /// early, and that field keeps its previous value.
    /// </summary>
    public void BangDingGuest(string uName, string uId, EInterfaceUserBand_DoType dType)       //openId,guestid,接口类型
    {
        CConfig tempCfg = CGameWorld.GetGameConfig().GetCurConfig();
        if (tempCfg == null)
        {
            return;
        }

        m_eUserBandType = dType;

        string tName = uName;
        string tUserId = uId;
        string tArea = tempCfg.m_strUrlArea;
        string tKey = IcUpdateAssistant.m_strWebKey;

        // Ticks count 100 ns units, so multiplying by 0.0001 gives milliseconds.
        long tTime = (long)(DateTime.Now.Ticks * 0.0001);
        int type = (int)dType;
        string md5String = "fgame={0}&username={1}&uid={2}&dotype={3}&time={4}&key={5}";
        // The signed string carries the web key as its last field; it is upper-cased and hashed
        // with MD5, and the sent query repeats the same fields in the same order with sign in
        // place of key.
        md5String = string.Format(md5String, tArea, tName, tUserId, type, tTime, tKey);
        //Md5加密
        md5String = CUtil.Md5(md5String.ToUpper());
        string tStr = "fgame={0}&username={1}&uid={2}&dotype={3}&time={4}&sign={5}";
        tStr = string.Format(tStr, tArea, tName, tUserId, type, tTime, md5String);
        string url = string.Format("{0}{1}", URL_LPREQUEST, tStr);

        // The GET request runs as a coroutine on the resource manager's object, so this method
        // returns before any reply arrives.
        CGameWorld.GetResources().StartCoroutine(WWWGuestBangDing(url));       //发送GET请求
    }

    IEnumerator WWWGuestBangDing(string strUrl)
    {
        WWW www = new WWW(strUrl);
        yield return www;
        // check for errors
        if (www.error != null)
        {
            // On a network error the warning is logged and onComplete is not called, so
            // m_eUserBandType stays at the type that was requested.
            IcLog.LogWarning("WWWGiftKey error is :" + www.error);
            yield break;
        }
        // The response body is passed as plain text; onComplete decides how to read it.
        onComplete(www.text);
    }

    /// <summary>
    /// Handles the reply by the pending request type and then resets that type to DoType_None; only
    /// the role list binding acts on the reply, while the two lookup types log it or ignore it.
    /// </summary>
    void onComplete(string result)
    {
        IcLog.AddLogText("BandType:" + m_eUserBandType.ToString());
        //角色选择界面账号绑定
        switch (m_eUserBandType)
        {
            case EInterfaceUserBand_DoType.DoType_RoleList_Set:
                {
                    IcLog.AddLogText("RoleList_Result:" + result);
                    // A reply of 1 means success: the shown name and password are saved to
                    // PlayerPrefs and the account panel's back action runs.
                    if (int.Parse(result) == 1)
                    {
                        IcMessageQueue.PushMessage("绑定游客成功,请重新登录");
                        PlayerPrefs.SetString("userName", CGameWorld.GetApp().ShowName);
                        PlayerPrefs.SetString("userPassword", CGameWorld.GetApp().UserPwd);
                        if (IcCommonUIManager.Instance.AccountManager != null)
                        {            
                            IcCommonUIManager.Instance.AccountManager.GetBackBtn();                     
                        }
                    }
                    else if (int.Parse(result) == -24)
                    {
                        // For a reply of -24, and for any other code, the shown name reverts to
                        // the user name.
                        CGameWorld.GetApp().ShowName = CGameWorld.GetApp().UserName;
                        IcMessageBox.ShowMessage(Language.Get("Text_GuestCon_ExistAccount"));
                    }
                    else
                    {
                        CGameWorld.GetApp().ShowName = CGameWorld.GetApp().UserName;                 
                        // Other codes are looked up as localized keys; for example, a reply of 5
                        // shows "EXCHANGE_MSG_5".
                        string tLan = string.Format("EXCHANGE_MSG_{0}",result);
                        IcMessageQueue.PushMessage(Language.Get(tLan));
                    }
                    break;
                }
            //根据userId反向筛选帐号
            case EInterfaceUserBand_DoType.DoType_RoleList_GetUserName_ByUid:
                {
                    IcLog.Log("UserId_Result:" + result);
                    break;
                }
            //根据userName反向筛选帐号
            case EInterfaceUserBand_DoType.DoType_RoleList_GetUid_ByUsername:
                {                        
                    break;
                }
            default:
                break;
        }
        m_eUserBandType = EInterfaceUserBand_DoType.DoType_None;
    }

    /// <summary>
    /// Switches the SDK type to the guest type and saves it, then stores the MD5 hash of the
    /// device's unique identifier as the saved user name.
    /// </summary>
    void SetGuestFalse()
    {
        CGameWorld.GetUIManager().m_eOldSdkType = ESDKType.ESDK_KO_Guest;
        CGameWorld.GetSDKManager().SetSDKType((int)ESDKType.ESDK_KO_Guest);
        CGameWorld.GetUIManager().SaveKOSdkType();
        string strMac = SystemInfo.deviceUniqueIdentifier;
        strMac = CUtil.Md5(strMac);
        PlayerPrefs.SetString("userName", strMac);

    }

    private string mAccountSuffix = string.Empty;
    //设置账号后缀
    private void SetAccountSuffix(string result)
    {
        // Keeps the text after the last '@'; for example, "player@krnaver" gives "krnaver". An
        // empty input or one without '@' leaves the previous suffix in place.
        if (!string.IsNullOrEmpty(result))
        {
            char[] chars = new char[]
            {
                '@',
            };
            int index = result.LastIndexOfAny(chars);
            if (index > -1)
            {
                mAccountSuffix = result.Substring(index + 1);
            }
        }
    }

    /// <summary>
    /// Write-only; the value is read only by GetSuffixType.
    /// </summary>
    public string MAccountSuffix
    {
        set { mAccountSuffix = value; }
    }

    //根据Suffix(Mac)返回Sdk类型
    public ESDKType GetSuffixType()
    {
        // Maps the four known suffixes to their login SDK types; any other suffix, including an
        // empty one, gives ESDK_def.
        ESDKType type = ESDKType.ESDK_def;
        switch (mAccountSuffix)
        { 
            case "krnaver":type = ESDKType.ESDK_KO_Naver; break;
            case "krfacebook":type = ESDKType.ESDK_KO_Facebook; break;
            case "krgoogleplus":type = ESDKType.ESDK_KO_Google; break;
            case "krgamecenter":type = ESDKType.ESDK_KO_GameCenter; break;
        }
        return type;
    }

    /// <summary>
    /// Returns null for an index outside the static list instead of throwing.
    /// </summary>
    public static stWebUrl GetWebUrl(int index)
    {
        if (index < 0 || index >= m_strWebUrl.Count)
            return null;

        return m_strWebUrl[index];
    }

    //职业表
    public string GetRolePhyle(int iPhyle, bool isFirstLvl)
    {
        string strPhyle = string.Empty;
        int iIndex = -1;    //use to EIsQuality
        // The same number is used twice: as the suffix of the localized name key and, cast to
        // EIsQuality, as the color quality. With isFirstLvl it is the default quality value;
        // otherwise it is the main role's ERA_LEVEL attribute.
        if (isFirstLvl)
        {
            iIndex = (int)EIsQuality.EIQ_Default;
        } else {
            iIndex = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        }
        switch (iPhyle)
        {
            case (int)Rolephyle.EPhyle_Zhan://战士 
                strPhyle = Language.Get(string.Format("NAME_ZHANSHI_{0}",iIndex));
                break;
            case (int)Rolephyle.EPhyle_Jian://剑仙
                strPhyle = Language.Get(string.Format("NAME_JIANXIAN_{0}", iIndex));
                break;
            case (int)Rolephyle.EPhyle_Fa://法师
                strPhyle = Language.Get(string.Format("NAME_FASHI_{0}", iIndex));
                break;
            case (int)Rolephyle.EPhyle_Dao://道仙
                strPhyle = Language.Get(string.Format("NAME_DAOXIAN_{0}", iIndex));
                break;
            default:
                break;
        }
        strPhyle = CItemDefine.GetColorFormatByQuality((EIsQuality)iIndex,strPhyle);
        return strPhyle;
    }

    //职业表 根据传入的索引而不是当前角色等级；有时候需要用其他等级获取；
    public string GetRolePhyleBylvl(int iPhyle, int index)
    {
        // Same lookup as GetRolePhyle, with the caller's index used for both the name key and the
        // color quality; an unknown class leaves an empty string that is still passed to the color
        // formatter.
        string strPhyle = string.Empty;

        switch (iPhyle)
        {
            case (int)Rolephyle.EPhyle_Zhan://战士
                strPhyle = Language.Get(string.Format("NAME_ZHANSHI_{0}", index));
                break;
            case (int)Rolephyle.EPhyle_Jian://剑仙
                strPhyle = Language.Get(string.Format("NAME_JIANXIAN_{0}", index));
                break;
            case (int)Rolephyle.EPhyle_Fa://法师
                strPhyle = Language.Get(string.Format("NAME_FASHI_{0}", index));
                break;
            case (int)Rolephyle.EPhyle_Dao://道仙
                strPhyle = Language.Get(string.Format("NAME_DAOXIAN_{0}", index));
                break;
            default:
                break;
        }
        strPhyle = CItemDefine.GetColorFormatByQuality((EIsQuality)index, strPhyle);
        return strPhyle;
    }

    /// <summary>
    /// Types of 100 and above are ignored. With no window name, a non-empty dialog is stored and
    /// the task dialog panel opens, and an empty one does nothing; with a window name, that window
    /// opens and the dialog is not used.
    /// </summary>
    public void HandleNpcOperateEvent(string strDialog, string strWindow, int iType)
    {
        if (iType < 100)
        {
            if (string.IsNullOrEmpty(strWindow))
            {
                if (!string.IsNullOrEmpty(strDialog))
                {
                    CGameWorld.GetUIDataManager().m_strTaskDialog = strDialog;
                    IcCommonUIManager.Instance.OpenWindow("taskdialogpanel", false, true);
                }
            }
            else
            {
                IcCommonUIManager.Instance.OpenWindow(strWindow, false, true);
            }
        }
    }
}
