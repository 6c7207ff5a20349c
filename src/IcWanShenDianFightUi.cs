/*
 * Drives a guild city battle panel. It shows the attacking and defending guild names and flag
 * icons, enables the attack and defence choices only inside an evening time window, and routes six
 * buttons to their actions. Awake publishes the component through the static Instance, asks the
 * guild manager to look up the city info and the player's guild data, registers the buttons and
 * loads the fixed textures. Start then fills the localized texts. Open reads the manager's
 * XinYangCityInfo at the moment it is called and refreshes everything that depends on it, so the
 * panel shows whatever the manager holds then.
 */
using UnityEngine;

public class IcWanShenDianFightUi : MonoBehaviour
{
    private const int MAX_BTN_NUM = 6;

    private stGuildXinYangCityInfo m_xinYangCityInfo;
    private IcGuildDataManage m_guildData;
	#region texture

	[SerializeField]
	private UITexture m_bigbgleft;

	[SerializeField]
	private UITexture m_FightVs;

	[SerializeField]
	private UITexture m_AttackGuild;

	[SerializeField]
	private UITexture m_DefenceGuild;

	[SerializeField]
	private UITexture m_WanshenTex;

	[SerializeField]
	private UITexture m_ChibangLeft;

	[SerializeField]
	private UITexture m_ChibangRight;
	#endregion

	[SerializeField]
	private UILabel m_attackName;
	[SerializeField]
	private UILabel m_guardName;

	[SerializeField]
	private UITexture m_attackIcon;
	[SerializeField]
	private UITexture m_guardIcon;

	[SerializeField]
	private GameObject m_xuanZhanSpr;

	[SerializeField]
	private GameObject[] m_AllButtons = new GameObject[MAX_BTN_NUM];

	[SerializeField]
	private UILabel[] m_gongShouLbae = new UILabel[2];

	[SerializeField]
	private BoxCollider[] m_boxObj = new BoxCollider[2];

	[SerializeField]
	private GameObject[] m_timeLabe = new GameObject[2];

	private bool m_bloadBigBg = false;
	private bool m_bloadVs = false;
	private bool m_bloadAttack = false;
	private bool m_bloadDefence = false;
	private bool m_bloadWanshen = false;
	private bool m_bloadChibang = false;

	private bool m_bloadattackIcon = false;
	private bool m_bloadguardIcon = false;


    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened panel.
    /// </summary>
    private static IcWanShenDianFightUi instance = null;

    public static IcWanShenDianFightUi Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;

        m_guildData = CGameWorld.GetGuildDataManage();

        m_guildData.LookXinYangCityInfo();
        m_guildData.GetMyGuildData();

        InitButtons();

        InitPics();
    }

    // Use this for initialization
    void Start ()
    {
        SetLanguage();
    }

    private void SetLanguage()
    {
        // Indexing follows Button_Type, so the order of m_AllButtons in the inspector must match
        // the enum values. The attack and defence buttons keep their label on a child named
        // GameObject.
        m_AllButtons[(int)Button_Type.btn_Xuanzhan].GetComponent<UILabel>().text = Language.Get("TextBtnXuanZhan");
        m_AllButtons[(int)Button_Type.btn_Attack].transform.FindChild("GameObject").GetComponent<UILabel>().text = Language.Get("TextChooseAttack");
        m_AllButtons[(int)Button_Type.btn_defance].transform.FindChild("GameObject").GetComponent<UILabel>().text = Language.Get("TextChooseDefence");
        m_AllButtons[(int)Button_Type.btn_rule].GetComponent<UILabel>().text = Language.Get("TextBtnRules");
        m_AllButtons[(int)Button_Type.btn_GetAward].GetComponent<UILabel>().text = Language.Get("BtnTextGetAward");

        // The times are wrapped in NGUI colour markup and inserted into the localized format
        // strings; Open uses the same 20:30 to 21:00 window.
        transform.FindChild("bg/lab").GetComponent<UILabel>().text = string.Format(Language.Get("GuildXuanZhanTime"), "[E4BA17]10:00 ~ 16:00[-]");
        transform.FindChild("bg/lab 1").GetComponent<UILabel>().text = string.Format(Language.Get("GuildTiaoZhanTime"), "[E4BA17]20:30 ~ 21:00[-]");

    }

	 private void InitPics()
	{
		m_bloadBigBg = MyTxtResources.GetTmpPic(@"uipic/Guild/bg_007", m_bigbgleft);

		m_bloadVs = MyTxtResources.GetTmpPic(@"uipic/Guild/bg_006", m_FightVs);

		m_bloadAttack = MyTxtResources.GetTmpPic(@"uipic/Guild/duocheng", m_AttackGuild);

		m_bloadDefence = MyTxtResources.GetTmpPic(@"uipic/Guild/shoucheng", m_DefenceGuild);

		m_bloadWanshen = MyTxtResources.GetTmpPic(@"uipic/Guild/wanshen", m_WanshenTex);

		m_bloadChibang = MyTxtResources.GetTmpPic(@"uipic/Guild/chibang", m_ChibangLeft);

		// The right wing reuses whatever texture the left one received instead of loading it a
		// second time.
		m_ChibangRight.mainTexture = m_ChibangLeft.mainTexture;
	}
	

    public void Open()
    {

		m_xinYangCityInfo = CGameWorld.GetGuildDataManage().XinYangCityInfo;
		
		// An id of zero or below means no guild has declared the attack, so a localized
		// placeholder replaces the name.
		if( m_xinYangCityInfo.m_iXinYangGongGuildId <= 0)
		{
			m_attackName.text = Language.Get("Text_Undeclared");
		}
		else
		{
			m_attackName.text = m_xinYangCityInfo.m_iXinYangGongGuildName;
		}
        
        m_guardName.text = m_xinYangCityInfo.m_iXinYangGuildName;

		// Flag numbers below 1 are raised to 1 before the path is built, and the file name is the
		// flag plus one. So flag 0 or 1 both load uipic/Guild/2, and flag 3 loads uipic/Guild/4.
		if(m_xinYangCityInfo.m_iXinYangGongGuildQiZhi < 1)
		{
			m_xinYangCityInfo.m_iXinYangGongGuildQiZhi = 1;
		}
		string ir = string.Format(@"uipic/Guild/{0}", m_xinYangCityInfo.m_iXinYangGongGuildQiZhi + 1);
		m_bloadattackIcon = MyTxtResources.GetTmpPic(ir, m_attackIcon);

		if (m_xinYangCityInfo.m_iXinYangGuildQiZhi < 1)
		{
			m_xinYangCityInfo.m_iXinYangGuildQiZhi = 1;
		}
		ir = string.Format(@"uipic/Guild/{0}", m_xinYangCityInfo.m_iXinYangGuildQiZhi + 1);
		m_bloadguardIcon = MyTxtResources.GetTmpPic(ir, m_guardIcon);
        
        
        // The server time string is parsed as a float and compared with 20.30 and 21.00, which
        // reads it as hours.minutes. For example 20.45 enables the choices, while 21.00 and 10.15
        // disable them.
        float curtime = float.Parse(CUtil.GetCurrentTime(CGameWorld.GetApp().serverTime));

        // The declare-war sprite is shown only when the attacker id is exactly 0. The time labels
        // below test for 0 or less, so a negative id hides the sprite but still shows the first
        // time label.
        if(m_xinYangCityInfo.m_iXinYangGongGuildId != 0)
        {
            m_xuanZhanSpr.SetActive(false);
        }
        else
        {
            m_xuanZhanSpr.SetActive(true);
        }

        // Outside the window the attack and defence labels turn gray and their colliders are
        // disabled, so they receive no clicks. Inside it they turn red and blue and accept clicks.
        if (curtime < 20.30f || curtime >= 21.00)
        {
			m_gongShouLbae[0].color = Color.gray;
			m_gongShouLbae[1].color = Color.gray;
			m_boxObj[0].enabled = false;
			m_boxObj[1].enabled = false;
        }
        else
        {
			m_gongShouLbae[0].color = Color.red;
			m_gongShouLbae[1].color = Color.blue;
			m_boxObj[0].enabled = true;
			m_boxObj[1].enabled = true;
        }

		if(m_xinYangCityInfo.m_iXinYangGongGuildId <= 0)
		{
			m_timeLabe[0].SetActive(true);
			m_timeLabe[1].SetActive(false);
		}
		else
		{
			m_timeLabe[0].SetActive(false);
			m_timeLabe[1].SetActive(true);
		}
    }


    private enum Button_Type
    {
        btn_close = 0,
        btn_Attack = 1,
        btn_defance = 2,
        btn_Xuanzhan = 3,
        btn_rule = 4,
		btn_GetAward = 5,
        max = 6,
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BTN_NUM; ++i)
        {
            // Each listener stores its loop index, which AllBtnClick casts back to Button_Type.
            // Because of +=, another handler is added each time InitButtons runs.
            UIEventListener.Get(m_AllButtons[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(AllBtnClick);
        }
    }


    private void AllBtnClick(GameObject go, int index)
    {
        if (go == null || index > (int)Button_Type.max)
        {
            return;
        }


        Button_Type btnType = (Button_Type)index;

        switch (btnType)
        {
            case Button_Type.btn_close:
                // Closing deletes the panel by its registered window name.
                IcCommonUIManager.Instance.DeleteWindow("WanshenDianFightPlane", true);
                break;
            case Button_Type.btn_Attack:
                IcCommonUIManager.Instance.RunSprite(104, (int)IcSpriteConst.enumSprite.computerBook);
                break;
            case Button_Type.btn_defance:
                IcCommonUIManager.Instance.RunSprite(105, (int)IcSpriteConst.enumSprite.computerBook);
                break;
            case Button_Type.btn_Xuanzhan:
                m_guildData.LookXinYangCityXuanZhan();
                break;
            case Button_Type.btn_rule:
                // The rule text comes from a Lua file named by the numeric WanShenDianFight rule
                // id.
                IcLuaEngine.ExecLuaFile(string.Format(@"otherdata/lua/rule/{0}", (int)IcLuaConst.IcLuaConst_Rule.WanShenDianFight));
                break;
		   case Button_Type.btn_GetAward:
			    IcCommonUIManager.Instance.RunSprite(8, (int)IcSpriteConst.enumSprite.NPC);
				break;
            default:
                break;
        }
    }
}
