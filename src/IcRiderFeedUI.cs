/*
 * Drives the mount feed and upgrade panel. UpdateInfo takes a mount object, resets every label
 * through ClearInfo, fills in the name, level, attack range and the four level-gated end
 * attributes, then calls SetSkillInfo, SetFeedInfo and UpdateXQBaoShi in that order. When the
 * mount's exp is below the cap for its level in g_iRideExp, the main button feeds; once it reaches
 * the cap, the same button upgrades. Both actions write a command packet to the map net and start
 * a wait on the rider info manager. The gem button loads a selection panel asynchronously the
 * first time, and the chosen gem is sent after a confirm box. Start binds the click handlers, and
 * OnDestroy unbinds them and deletes the effects created along the way.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the currently shown mount in m_cObj, which stays null until UpdateInfo is first called.
/// The button handlers and SetFeedIcon read m_cObj directly, so the panel expects UpdateInfo to
/// have run before the player can interact with it.
/// </summary>
public class IcRiderFeedUI : MonoBehaviour 
{
    private const int FENMOTYPE_NUM = 2;//分魔种类

    //--技能ID
    private const int RIDER_SKILL = 0;  //坐骑技能
    /// <summary>
    /// Index of the gem entry in the mount data's m_endAttr list. It is the fourth end attribute
    /// and is shown on label ID_TXT_BAOSHI. RIDER_SKILL indexes the skill entry in the same list.
    /// </summary>
    private const int RIDER_BAOSHI = 3; //坐骑宝石

	//--属性信息文本框ID
	private const int ID_TXT_ATTACK = 0;
	private const int ID_TXT_SKILL = 1;
	private const int ID_TXT_WUFANG = 2;
	private const int ID_TXT_MOFANG = 3;
    private const int ID_TXT_BAOSHI = 4;
	private const int MAX_ID_TXT_NUM = 5;
	
    //--坐骑属性界面数据--//
    private const float m_oPos = 50.0f;//基础属性值的原始位置
    private const float m_space = 30.0f;//当前属性之间的距离
    /// <summary>
    /// Base local y for the unlock effect in SetEffect. Each attribute index lowers it by 50.
    /// </summary>
    private const int START_POS_Y = 100; // Y轴位置起始值

	/// <summary>
	/// Indexes m_fenMoTxture and m_fenMoPath. eFenMoType_Max is the entry count and sizes both
	/// arrays.
	/// </summary>
	public enum eFenMoType
	{
		eFenMoType_ZhuangBei,
		eFenMoType_ShouShi,
		eFenMoType_Max
	};

    //--按钮--//
    [SerializeField]
    private GameObject m_qiangHuaOrFeedBtn;
    [SerializeField]
    private GameObject m_baoShiBtn;
    [SerializeField]
    private GameObject m_fenMoEmptyBtn; //打开分魔来源界面
    //--label标签--//
    [SerializeField]
    private UILabel[] m_oEndAttrLabel = new UILabel[MAX_ID_TXT_NUM];
    [SerializeField]
    private UILabel[] m_openAttrLabel = new UILabel[MAX_ID_TXT_NUM];
    [SerializeField]
    private UILabel m_fullLevel;

    [SerializeField]
    private TweenPosition[] m_attrTweenPos;
    [SerializeField]
    private TweenAlpha[] m_attrTweenAlpha;

    //--分魔非灵魂宝石和灵魂宝石--//
    [SerializeField]
    private UITexture[] m_fenMoTxture = new UITexture[(int)eFenMoType.eFenMoType_Max];
    /// <summary>
    /// Filled in Start from the display pictures of item types 25091 and 25092, then copied into
    /// the matching m_fenMoTxture entries.
    /// </summary>
    private string[] m_fenMoPath = new string[(int)eFenMoType.eFenMoType_Max];//分魔图片地址

    //--分魔或宝石物品槽--//
    private GameObject m_tempSlot;
    [SerializeField]
    private GameObject m_slotParent;

    //--分魔属性--//
    [SerializeField]
    private UILabel m_expRateLabel;            //分魔进度
    [SerializeField]
    private UISlider m_expRateSlider;          //分魔条

    //--喂养与强化属性数据
    [SerializeField]
    private UILabel m_qiangHuaFeedLabel;        //---当前是喂养或者是强化的label;
    [SerializeField]
    private UILabel m_goldNumLabel;             //消耗的铜钱数
    [SerializeField]
    private GameObject m_FeedObj;
    [SerializeField]
    private GameObject m_QiangHuaObj;
    [SerializeField]
    private UILabel m_qiangHuaSuccessRateLabel; //强化成功率

    //--直接属性--//
    [SerializeField]
    private UILabel m_riderNameLabel;
    [SerializeField]
    private UISprite m_baoShiStateSprite;//开放宝石背景
    [SerializeField]
    private UISprite m_nextAttackFlagSprite;//下阶攻击白板

    /// <summary>
    /// Set by UpdateInfo. Every feed, upgrade and inlay packet takes its object id and equip slot
    /// from this object.
    /// </summary>
    private CIsObject m_cObj;
    /// <summary>
    /// Read from attribute 1 of the mount data. Several methods clamp it to 19 in place before
    /// using it as a table index, so after such a clamp it reads 19 even for a level-20 mount.
    /// </summary>
    private int m_lvl;//目前等级
    /// <summary>
    /// Set by SetFeedInfo and SetFeedIcon when exp (attribute 5) reaches g_iRideExp for the level.
    /// OnTriggerBtn uses it to choose between upgrading and feeding.
    /// </summary>
    private bool m_expFull;//分魔是否已经满
    private IcSlot m_matSlot;//分魔或者灵魂宝石槽
    private int m_needGold;//消耗的金币数
    /// <summary>
    /// Starts at -1 and is set by SetFeedIcon to the exp still missing. OnTriggerFeedEvent lowers
    /// it to the owned item count before sending.
    /// </summary>
    private int m_needMat = -1;//需要喂养的数量
    [SerializeField]
    private GameObject m_qiangHuaBtnEffectParent;//强化成功按钮特效
    private IcEffectFixPosition m_pQianghuaBtnEffect = null;//强化成功按钮特效
    /// <summary>
    /// Levels at which end attributes 0 to 3 open: the skill at 11, the next two at 13 and 15, and
    /// the gem at 20. Label i + 1 and its hint text use entry i.
    /// </summary>
    private int[] m_attrOpenLevel = new int[]{11, 13, 15, 20};//对应属性阶数

    //--技能属性--//
    [SerializeField]
    private UILabel m_skillDes;//技能描述
    [SerializeField]
    private UILabel m_skillName;//技能名字
    [SerializeField]
    private UILabel m_openSkillLabel;//开放技能

    //--宝石属性--//
    private eBlockDotype m_baoshiZhuangTai = eBlockDotype.eBlockDotype_AddEndAttr;
    [SerializeField]
    private GameObject m_baoShiObjActive;//控制宝石按钮是否启用
    [SerializeField]
    private GameObject m_effectParent;//强化成功按钮特效
    //--特效--//
    private IcEffectFixPosition m_pQianghuaSuccessResult = null;
    private IcEffectFixPosition m_pQianghuaFailResult = null;

    [SerializeField]
    private string m_assetPath;//加载资源模型路径
    [SerializeField]
    private GameObject m_listParent;//加载宝石背包列表节点
    /// <summary>
    /// Prefab stored by OnCallBack after the asynchronous load. While it is null, LoadAsset starts
    /// the load again instead of showing the list.
    /// </summary>
    private GameObject m_selItemInfoPrefab;//背包道具选择面板
    private IcSelectItemPanel m_itemPanel;
    private CIsObject m_baoShiObj;//选择镶嵌的宝石

    [SerializeField]
    private Transform[] m_openAttrEffect;//宝石属性特效父节点
    /// <summary>
    /// Unlock effect, created once by SetEffect and reused on later calls.
    /// </summary>
    private IcEffectFixPosition pQianghuaResult1 = null;
    [SerializeField]
    private Transform m_lockEffectParent;//特效
    /// <summary>
    /// The skill name sits at the right x after ClearInfo and moves to the left x once the skill is
    /// open.
    /// </summary>
    private float m_nameLeftPosX = -415.0f;
    private float m_nameRightPosX = -165.0f;

    [SerializeField]
    private GameObject[] m_attrLockIcon = new GameObject[MAX_ID_TXT_NUM];//属性开放状态图
    [SerializeField]
    private UISprite m_baoShiClickSprite;//宝石按钮
    /// <summary>
    /// Default texts by label index. ClearInfo copies entries 2, 3 and 4 back onto the labels;
    /// entries 0 and 1 stay empty because those labels get their text elsewhere. These field
    /// initializers call Language.Get when the component is created.
    /// </summary>
    private string[] m_initAttr = new string[]{string.Empty, string.Empty, Language.Get("RiderInfo_8"),
        Language.Get("RiderInfo_9"), Language.Get("CrystalMosaic_2")};

    /// <summary>
    /// Keeps the first four position and alpha tweens from playing before the delayed coroutine
    /// started in Start sets their duration and plays them forward.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < 4; ++i)
        {
            if (null != m_attrTweenPos[i])
            {
                m_attrTweenPos[i].enabled = false;
            }
            if (null != m_attrTweenAlpha[i])
            {
                m_attrTweenAlpha[i].enabled = false;
            }
        }
    }

	// Use this for initialization
	void Start ()
	{
		// Both pictures are looked up from the item manager by type id, so these item types must
		// exist there when Start runs.
		m_fenMoPath[(int)eFenMoType.eFenMoType_ZhuangBei] = CGameWorld.GetItemManager().Search(25091).GetDisplayPic();
        m_fenMoPath[(int)eFenMoType.eFenMoType_ShouShi] = CGameWorld.GetItemManager().Search(25092).GetDisplayPic();

        if (m_qiangHuaOrFeedBtn != null)
        {
            // These handlers are removed again in OnDestroy, so the matching pairs must stay in
            // step if a button is added.
            UIEventListener.Get(m_qiangHuaOrFeedBtn).onClick += OnTriggerBtn;
        }
        if (m_baoShiBtn != null)
        {
            UIEventListener.Get(m_baoShiBtn).onClick += OnTriggerBaoShiEvent;
        }
        if (null != m_fenMoEmptyBtn)
        {
            UIEventListener.Get(m_fenMoEmptyBtn).onClick += OnTriggerFenMoEmptyEvent;
        }

        for (int i = 0; i < (int)eFenMoType.eFenMoType_Max; ++i)
        {
            MyTxtResources.GetTmpPicCopy(m_fenMoPath[i], m_fenMoTxture[i]);
        }

        // Relies on the feed object having children at bgs/label and bgs/tip. The tip text
        // replaces literal backslash-n pairs with real line breaks.
        m_FeedObj.transform.FindChild("bgs/label").GetComponent<UILabel>().text = Language.Get("TextEXP");
        m_FeedObj.transform.FindChild("bgs/tip").GetComponent<UILabel>().text = Language.Get("TextMaxExpCanStreng").Replace("\\n", "\n");
        // After 0.3 seconds the button effect is created and the attribute tweens play. After 1.5
        // seconds the effect parent is shown and SetFeedIcon refreshes the material slot.
        StartCoroutine(WaitForCreateQiangHuaBtnEffect(0.3f));
        StartCoroutine(WaitShowEffect(1.5f));
	}
    /// <summary>
    /// 强化成功按钮特效
    /// </summary>
    private void CreateQiangHuaBtnEffect()
    {
        // The parent is deactivated before the effect is attached, so the effect stays hidden
        // until PlayQiangHuaBtnEffect reactivates the parent.
        if (m_qiangHuaBtnEffectParent != null)
        {
            m_qiangHuaBtnEffectParent.SetActive(false);
            m_pQianghuaBtnEffect = CGameWorld.GetEffectManager().AddEffectPosition(5015, m_qiangHuaBtnEffectParent.transform.position, 0f, Quaternion.identity);
            m_pQianghuaBtnEffect.CreateEffect();
            m_pQianghuaBtnEffect.SetParant(m_qiangHuaBtnEffectParent.transform, true, true);
            m_pQianghuaBtnEffect.SetScale(1f);
            m_pQianghuaBtnEffect.PlayEffect();
        }
    }

    /// <summary>
    /// 控制分魔来源按钮是否启用
    /// </summary>
    /// <param name="fenMoNum"></param>
    private void SetFenMoEmptyCollier(int fenMoNum)
    {
		if (null == m_fenMoEmptyBtn)
		{
			return;
		}

		BoxCollider boxCollider = m_fenMoEmptyBtn.GetComponent<BoxCollider>();
		if (null == boxCollider)
		{
			return;
		}

		bool bEnable = (fenMoNum <= 0);
        boxCollider.enabled = bEnable;
    }

    /// <summary>
    /// 喂养与强化按钮
    /// </summary>
    /// <param name="btn"></param>
    private void OnTriggerBtn(GameObject btn)
    {
        if (m_expFull)//进入强化
        {
            OnTriggerQiangHuaEvent();
        }
        else//进行喂养
        {
            OnTriggerFeedEvent();
        }
    }

    /// <summary>
    /// 强化
    /// </summary>
    private void OnTriggerQiangHuaEvent()
    {
        if (m_cObj == null)
        {
            return;
        }
        //--获取装备ID值--//
        int iEquid = m_cObj.QueryData().m_iEquidIn;

        //--消耗铜币判断--//
        if (!CGameWorld.MainRole().TryUseTongBan(m_needGold))
        {
            return;
        }
        // The level is clamped in the field itself so that index 19 is the highest one read from
        // g_iRideExp.
        if (m_lvl > 19)
        {
            m_lvl = 19;
        }
        int needFenMo = CGameWorld.GetItemManager().g_iRideExp[m_lvl];
        // Attribute 5 is the current exp. It must be at least the table value for the level before
        // the request is sent.
        bool result = (m_cObj.QueryData().GetAttr(5) >= needFenMo) ? true : false;
        if (result)//条件符合
        {
            //--服务器强化--//
            IcCommonUIManager.Instance.m_riderInfoManager.BeginWait();
            CNet pNet = CGameWorld.GetApp().MapNet;
            if (pNet != null)
            {
                // Packet layout: short command c2r_do_item, byte subcommand for the level-up, int
                // object id, then int equip slot.
                CG_CmdPacket pPacket = pNet.BeginWrite();
                if (pPacket != null)
                {
                    pPacket.WriteShort(CmdDefine.c2r_do_item);
                    pPacket.WriteByte(CmdDefine.CMD_ITEM_RIDE_LVLUP);
                    pPacket.WriteInt((int)m_cObj.m_oId);
                    pPacket.WriteInt(iEquid);
                    pNet.Send(pPacket);
                }
            }
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("RiderInfo_3"));
        }
    }

    //--等级喂养
    private void OnTriggerFeedEvent()
    {
        if(CGameWorld.MainRole().GetBackPack() == null)
        {
            return;
        }
        //--获取装备ID值--//
        if (m_lvl < 0 && m_lvl > 19)
        {
            return;
        }
        int iEquid = m_cObj.m_oData.m_iEquidIn;
        // Levels below 10 use type 25091 and levels 10 and up use 25092. For example, level 9 uses
        // 25091 and level 10 uses 25092. SetFeedIcon makes the same choice.
        int itemType = m_lvl < 10 ? 25091 : 25092;
        int itemNumber = 0;
        if (CGameWorld.MainRole().GetBackPack() != null)
        {
            itemNumber = CGameWorld.MainRole().GetBackPack().Count(itemType);
        }
        if (itemNumber > 0)
        {
            // Sends no more than the player owns. For example, if 90 exp is missing and 40 items
            // are held, m_needMat becomes 40. The lowered value stays until SetFeedIcon runs
            // again.
            if (itemNumber < m_needMat)
            {
                m_needMat = itemNumber;
            }
            IcCommonUIManager.Instance.m_riderInfoManager.BeginWait();
            CNet pNet = CGameWorld.GetApp().MapNet;
            if (pNet != null)
            {
                CG_CmdPacket pPacket = pNet.BeginWrite();
                if (pPacket != null)
                {
                    // Feed packet layout: short command, byte feed subcommand, int object id, int
                    // equip slot, then the item type and amount, each written as a short.
                    pPacket.WriteShort(CmdDefine.c2r_do_item);
                    pPacket.WriteByte(CmdDefine.CMD_ITEM_RIDE_FEED);
                    pPacket.WriteInt((int)m_cObj.m_oId);
                    pPacket.WriteInt(iEquid);
                    pPacket.WriteShort((short)itemType);
                    pPacket.WriteShort((short)m_needMat);
                    pNet.Send(pPacket);
                }
            }
        }
        else
        {
            if (IcCommonUIManager.Instance != null)
            {
                IcCommonUIManager.Instance.BuyQuick(itemType, 1);
            }
        }
    }

    //--下个攻击--//
    private bool NextAttackFlag
    {
        set
        {
            if (null != m_nextAttackFlagSprite)
            {
                m_nextAttackFlagSprite.enabled = value;
            }
        }
    }

    //--当前经验进度--//
    private string ExpRate
    {
        set
        {
            if (null != m_expRateLabel)
            {
                m_expRateLabel.text = value;
            }
        }
    }

    //--强化成功率--//
    private string m_qiangHuaSuccessRate
    {
        set
        {
            if (null != m_qiangHuaSuccessRateLabel)
            {
                m_qiangHuaSuccessRateLabel.text = value;
            }
        }
    }

    //--坐骑名字--//
    private string m_riderName
    {
        set
        {
            if (null != m_riderNameLabel)
            {
                m_riderNameLabel.text = value;
            }
        }
    }

    //--喂养进度条--//
    private float ExpRateSlider
    {
        set
        {
            if (null != m_expRateSlider)
            {
                m_expRateSlider.value = value;
            }
        }
    }

    /// <summary>
    /// 更新坐骑信息
    /// </summary>
    /// <param name="cObj"></param>
    public void UpdateInfo(CIsObject cObj)
    {
        if (cObj == null)
        {
            return;
        }

        //--记录当前传回的Obj--//
        m_cObj = cObj;
        //--清空信息--//
        ClearInfo();
        CIsData cData = m_cObj.QueryData();
        CIsItem cItem = m_cObj.QueryItem();
        m_lvl = cData.GetAttr(1);
        m_riderName = cItem.Name + "Lv." + m_lvl;
        string formatTxt = string.Empty;
        // The attack line is filled only for items whose two role attributes are 20 and 21. In
        // that case the range comes from GetAttrNumTow, and a true result colors the numbers with
        // the extra color tag.
        if (cItem.m_iRoleAttr1 == 20 && cItem.m_iRoleAttr2 == 21)
        {
            int minAttack = 0;
            int maxAttack = 0;
            bool recommend = cData.GetAttrNumTow(out minAttack, out maxAttack, cItem);
			if (recommend)
			{
                formatTxt = string.Format("[ceb089]" + "{0}:[-][FF64FF]{1}~{2}[-]", CRoleDefine.GetRoleAttrString(cItem.m_iRoleAttr1), minAttack, maxAttack);
			}
			else
			{
                formatTxt = string.Format("[ceb089]" + "{0}:[-]{1}~{2}", CRoleDefine.GetRoleAttrString(cItem.m_iRoleAttr1), minAttack, maxAttack);
			}
            if (null != m_oEndAttrLabel[ID_TXT_ATTACK])
            {
                m_oEndAttrLabel[ID_TXT_ATTACK].text = formatTxt;
            }
            //--创建下一阶的对象用于取值--//
            CIsObject nextObj = new CIsObject();
            bool createResult = nextObj.BCreateNextLvlCobj(m_cObj);
            if (createResult)
            {
                ShowAttackNextInfo(nextObj);
            }
        }

        CBaseSkill cbSkill = null;
        // Runs only when the end attribute count is between 1 and 6. The loop covers at most the
        // four entries that have an open level.
        if (cData.m_iCountEndAttr > 0 && cData.m_iCountEndAttr <= 6)
        {
			for (int i = 0; i < m_attrOpenLevel.Length; ++i)
			{
				// Entry i is shown as opened only if the count covers it, the mount's level
				// reaches m_attrOpenLevel[i] and the entry is not null. Otherwise the label keeps
				// the gray hint that ClearInfo wrote.
				if (cData.m_iCountEndAttr > i)
                {
                    if(null != m_oEndAttrLabel[i + 1])
                    {
                        m_oEndAttrLabel[i + 1].gameObject.SetActive(true);
                        if ((m_lvl >= m_attrOpenLevel[i]) && (null != cData.m_endAttr[i]))
                        {
                            m_oEndAttrLabel[i + 1].gameObject.SetActive(true);
                            //--设置当前属性开放和未开放的颜色--//
                            m_oEndAttrLabel[i + 1].color = Color.white;
                            //--清空开放属性列表信息--//
                            if (null != m_openAttrLabel[i + 1])
                            {
                                m_openAttrLabel[i + 1].text = string.Empty;
                            }
                            //--关闭开放属性锁图标--//
                            if (null != m_attrLockIcon[i + 1])
                            {
                                m_attrLockIcon[i + 1].SetActive(false);
                            }
                            //--规范属性开放和未开放显示--//
                            if (i == 0)
                            {
                                //--获取技能实体--//
                                cbSkill = CGameWorld.GetSkillManager().FindSkill(cData.m_endAttr[0].m_pAttr.m_iValueNum);
                                //--自动填写技能名字和对应阶数--//
                                m_oEndAttrLabel[i + 1].text = "[469ad1]" + Language.Get("Hero_Skill") + ":" + cbSkill.GetName() +
                                    " Lv." + cData.m_endAttr[i].m_iIndex;
                                //--判断是否开放技能，否则显示在开放列表里--//
                                if ((null != m_openAttrLabel[1]) && cData.m_endAttr[i].m_iIndex == 10)
                                {
                                    m_openAttrLabel[1].color = Color.white;
                                    m_openAttrLabel[1].text = Language.Get("RiderInfo_5");
                                }
                            }
                            else if (i == 3)//--宝石--//
                            {
                                //--规范宝石信息显示以及开放状态图--//
                                if (cData.m_endAttr[i].m_iId >= 0)
                                {
                                    m_oEndAttrLabel[i + 1].text = Language.Get("NoGem");
                                    m_oEndAttrLabel[i + 1].color = Color.gray;
                                    m_baoShiStateSprite.spriteName = "baoshikong";
                                }
                                else
                                {
                                    m_oEndAttrLabel[i + 1].text = "[469ad1]" + Language.Get("RiderInfo_6");
                                    m_baoShiStateSprite.spriteName = "baoshiyou";
                                }
                                m_baoShiStateSprite.gameObject.SetActive(true);
                                //--清空开放属性列表信息--//
                                m_openAttrLabel[i + 1].color = Color.white;
                                m_openAttrLabel[i + 1].text = cData.m_endAttr[i].GetStrInfo();
                                m_openAttrLabel[i + 1].gameObject.SetActive(true);
                            }
                            else
                            {
                                m_oEndAttrLabel[i + 1].text = cData.m_endAttr[i].GetStrInfo();
                            }

                            //--开放属性显示，根据实际属性位置定位--//
                            if (i != 3)
                            {
                                Vector3 v3 = m_oEndAttrLabel[i].transform.localPosition;
                                m_oEndAttrLabel[i + 1].transform.localPosition = new Vector3(20f, v3.y, v3.z);
                            }
                        }
                    }
                }
            }
        }
        //--喂养相关--//
        SetSkillInfo();
        SetFeedInfo();
        UpdateXQBaoShi(m_cObj);
    }

    //--下阶攻击--//
    private void ShowAttackNextInfo(CIsObject cObj)
    {
        string groupAttack = string.Empty;
        if (cObj.QueryItem().m_iRoleAttr1 == 20 &&
            cObj.QueryItem().m_iRoleAttr2 == 21)
        {
            int minAttack = 0;
            int maxAttack = 0;
            //--取出下阶攻击属性值--//
            bool recommend = cObj.QueryData().GetAttrNumTow(out minAttack, out maxAttack, cObj.QueryItem());
            //--是否推荐
            if (recommend)
            {
                groupAttack = string.Format("[FF64FF]{0}~{1}[-]", minAttack, maxAttack);
            }
            else
            {
                groupAttack = string.Format("{0}~{1}", minAttack, maxAttack);
            }
            if (null != m_openAttrLabel[ID_TXT_ATTACK])
            {
                m_openAttrLabel[ID_TXT_ATTACK].text = groupAttack;
            }
        }

        if (m_lvl == 20)
        {
            NextAttackFlag = false;
        }
        else
        {
            NextAttackFlag = true;
        }
    }

    /// <summary>
    /// 更新喂养与强化信息
    /// </summary>
    public void SetFeedInfo()
    {
        if (m_cObj == null)
        {
            return;
        }
        CIsData cData = m_cObj.QueryData();
        if (cData == null)
        {
            return;
        }
        m_lvl = cData.GetAttr(1);
        if (m_lvl == 20)
        {
            //--显示满级--//
            if (null != m_fullLevel)
            {
                m_fullLevel.text = Language.Get("RiderInfo_7");
            }
            //--关闭当前分魔、强化按钮--//
            if (null != m_FeedObj)
            {
                m_FeedObj.SetActive(false);
            }
            if (null != m_QiangHuaObj)
            {
                m_QiangHuaObj.SetActive(false);
            }
            //--判断当前模式，属性所处中间位置--//
            if (null != IcCommonUIManager.Instance.m_riderInfoManager)
            {
                IcCommonUIManager.Instance.m_riderInfoManager.SetMiddlePos(true);
            }
            //--隐藏分魔按钮--//
            if (null != m_qiangHuaOrFeedBtn)
            {
                m_qiangHuaOrFeedBtn.SetActive(false);
            }
            return;
        }

        if (null != m_qiangHuaOrFeedBtn)
        {
            m_qiangHuaOrFeedBtn.SetActive(true);
        }
        if (m_lvl > 19)
        {
            m_lvl = 19;
        }
        //--获取分魔最大值--//
        int expMax = CGameWorld.GetItemManager().g_iRideExp[m_lvl];
        //--判断当前分魔值判断按钮界面的切换--//
        int expVal = cData.GetAttr(5);
        // For example, 120 exp against a cap of 120 counts as full, so the upgrade view is shown.
        m_expFull = (expVal >= expMax) ? true : false;

        //--获取分魔消耗铜币--//
        CItemManager itemMgr = CGameWorld.GetItemManager();
        // The gold cost comes from the enhance table for this item's type and id, indexed by the
        // clamped level. If no entry is found, m_needGold keeps its previous value.
        stNewEnhanceInfo newEnhance = itemMgr.GetNewEnhanceInfo((int)m_cObj.QueryItem().m_eType, m_cObj.QueryItem().m_iItemID);
        if (newEnhance != null)
        {
            if (m_lvl > 19)
            {
                m_lvl = 19;
            }
            m_needGold = newEnhance.m_iMoney[m_lvl];
            if (null != m_goldNumLabel)
            {
                m_goldNumLabel.text = m_needGold + string.Empty;
            }
        }

        //--喂养分魔--//
        if (!m_expFull)
        {
            SetFeedIcon();
        }
        else//强化装备
        {
            if (null != m_qiangHuaFeedLabel)
            {
                m_qiangHuaFeedLabel.text = Language.Get("TextStreng");
                // The button effect is shown only when the saved copper attribute covers
                // m_needGold. SetFeedIcon makes the same check for the upgrade case.
                if (CGameWorld.MainRole() != null)
                {
                    if (CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) >= m_needGold)
                    {
                        PlayQiangHuaBtnEffect();
                    }
                    else
                    {
                        HideQiangHuaBtnEffect();
                    }
                }
            }
            //--强化成功率--//
            int throughOne = 8400;
            if (m_lvl > 19)
            {
                m_lvl = 19;
            }
            // The success rate is a fixed numerator divided by the base luck for this level, using
            // integer division, so the result is truncated. For example, 8400 / 120 gives 70, and
            // 8400 / 9000 gives 0. The rate is only shown when enhance info was found.
            if (newEnhance != null)
            {
                int rate = throughOne / newEnhance.m_iBaseLuck[m_lvl];
                m_qiangHuaSuccessRate = string.Format("{1}：{0}%",rate,Language.Get("SuccessRate"));
            }
        }

        //--切换界面--//
        if (null != m_FeedObj)
        {
            m_FeedObj.SetActive(!m_expFull);
        }
        if (null != m_QiangHuaObj)
        {
            m_QiangHuaObj.SetActive(m_expFull);
        }
    }

    /// <summary>
    /// Recomputes m_expFull, swaps the material picture, fills or clears the material slot, updates
    /// the exp text and slider, and toggles the button effect. It uses m_cObj without a null check,
    /// so it must run after UpdateInfo.
    /// </summary>
    public void SetFeedIcon()
    {
        CIsData cData = m_cObj.QueryData();
        if (cData == null)
        {
            return;
        }
        if (m_lvl > 19)
        {
            m_lvl = 19;
        }
        //--获取分魔最大值--//
        int expMax = CGameWorld.GetItemManager().g_iRideExp[m_lvl];
        //--判断当前分魔值判断按钮界面的切换--//
        int expVal = cData.GetAttr(5);
        m_expFull = (expVal >= expMax) ? true : false;

        int itemType = m_lvl < 10 ? 25091 : 25092;
        bool bIsFenMoStone = false;
        if (itemType == 25091)
        {
            bIsFenMoStone = true;
        }
        else if (itemType == 25092)
        {
            bIsFenMoStone = false;
        }

        //--加载宝石和分魔图片--//
        m_fenMoTxture[(int)eFenMoType.eFenMoType_ZhuangBei].gameObject.SetActive(bIsFenMoStone);
        m_fenMoTxture[(int)eFenMoType.eFenMoType_ShouShi].gameObject.SetActive(!bIsFenMoStone);

        //--分魔值--//
        int needFenMo = expMax - expVal;
        m_needMat = needFenMo;
        //当前 可升级所需分魔值/总分魔值
        if (m_tempSlot == null)
        {
            // The prefab is loaded once through the common UI manager and stored for later calls.
            m_tempSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }
        //--服务器数据找对应宝石--//
        int itemNumber = CGameWorld.MainRole().GetBackPack().Count(itemType);
        SetFenMoEmptyCollier(itemNumber);
        if (itemNumber > 0)
        {
            // The slot is instantiated once under m_slotParent and reused while material is owned.
            // When none is owned, the parent's children are deleted and m_matSlot is reset, so the
            // next call creates the slot again.
            if (m_matSlot == null && null != m_slotParent)
            {
                //--实例化并赋值--//
                GameObject go = CUtil.AddChild(m_slotParent, m_tempSlot);
                m_matSlot = go.GetComponent<IcSlot>();
            }
            if (m_matSlot != null)
            {
                m_matSlot.ServedObj = CGameWorld.MainRole().GetBackPack().QueryItemByTypeId(itemType);
            }
        }
        else
        {
            CUtil.DeleteAllChildren(m_slotParent);
            m_matSlot = null;
        }
        // For example, 30 exp with a cap of 120 shows "30/120" and sets the slider to 0.25. The
        // float cast keeps the division from truncating to 0.
        ExpRate = string.Format("{0}/{1}", expVal, expMax);
        float expRateSlider = expVal / (float)expMax;
        ExpRateSlider = expRateSlider;
        if (null != m_qiangHuaFeedLabel)
        {
            // While feeding, the button effect follows whether any material is owned; once exp is
            // full, it follows whether copper covers the gold cost.
            if (!m_expFull)
            {
				m_qiangHuaFeedLabel.text = Language.Get("RiderInfo_1");
				if (itemNumber > 0)
				{
					PlayQiangHuaBtnEffect();
				}
				else
				{
					HideQiangHuaBtnEffect();
				}
            }
            else
            {
                m_qiangHuaFeedLabel.text = Language.Get("TextStreng");
                if (CGameWorld.MainRole() != null)
                {
                    if (CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) >= m_needGold)
                    {
                        PlayQiangHuaBtnEffect();
                    }
                    else
                    {
                        HideQiangHuaBtnEffect();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs once from Start. After the delay it creates the button effect and plays the first four
    /// attribute tweens that Awake disabled, each set to 0.3 seconds.
    /// </summary>
    IEnumerator WaitForCreateQiangHuaBtnEffect(float time) 
    {       
        yield return new WaitForSeconds(time);
        CreateQiangHuaBtnEffect();

        for (int i = 0; i < 4; ++i)
        {
            if (null != m_attrTweenPos[i])
            {
                m_attrTweenPos[i].duration = 0.3f;
                m_attrTweenPos[i].PlayForward();
            }
            if (null != m_attrTweenAlpha[i])
            {
                m_attrTweenAlpha[i].duration = 0.3f;
                m_attrTweenAlpha[i].PlayForward();
            }
        }
    }

    //--播放强化成功按钮特效--//
    private void PlayQiangHuaBtnEffect()
    {
        if (null != m_qiangHuaBtnEffectParent)
        {
            m_qiangHuaBtnEffectParent.SetActive(true);
        }
    }

    //--隐藏强化成功按钮特效--//
    private void HideQiangHuaBtnEffect()
    {
        if (null != m_qiangHuaBtnEffectParent)
        {
            m_qiangHuaBtnEffectParent.SetActive(false);
        }
    }
    
    /// <summary>
    /// 等待指定时间后再显示
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    IEnumerator WaitShowEffect(float time) 
    {       
        yield return new WaitForSeconds(time);
        m_qiangHuaBtnEffectParent.SetActive(true);
        SetFeedIcon();
    }

    /// <summary>
    /// 更新技能信息
    /// </summary>
    private void SetSkillInfo()
    {
        if (m_cObj == null)
        {
            return;
        }
        CIsItem item = m_cObj.QueryItem();
        if (item == null)
        {
            return;
        }
        CIsData data = m_cObj.QueryData();
        if (data == null)
        {
            return;
        }
        CIsAttrData attrData = data.m_endAttr[0];
        if (attrData == null)
        {
            return;
        }
        int skillId = -1;
        CIsObjectAttr attr = attrData.m_pAttr;
        if (attr == null)
        {
            skillId = item.m_iVNum0;
        }
        else
        {
            skillId = attr.m_iValueNum;
        }
        //--获取技能--//
        CBaseSkill cbSkill = CGameWorld.GetSkillManager().FindSkill(skillId);
        if (cbSkill == null)
        {
            return;
        }
        
        if(null != m_skillDes)
        {
            // The skill level is m_iIndex of the skill entry, or 0 when that entry is null.
            int skillLv = m_cObj.QueryData().m_endAttr[RIDER_SKILL] == null ? 0 : m_cObj.QueryData().m_endAttr[RIDER_SKILL].m_iIndex;
            m_skillDes.text = cbSkill.GetSkillCurInfoByLvl(skillLv);
        }
        if (null != m_skillName)
        {
            m_skillName.text = "【" + cbSkill.GetName() + "】";
        }
        
        //--是否开放，否则置灰--//
        if (m_lvl >= m_attrOpenLevel[RIDER_SKILL])
        {
            //--名字向左移动--//
            if (null != m_skillName)
            {
                Vector3 v3 = m_skillName.transform.localPosition;
                m_skillName.transform.localPosition = new Vector3(m_nameLeftPosX, v3.y, v3.z);
            }
            //--清空开放信息--//
            if (null != m_openSkillLabel)
            {
                m_openSkillLabel.text = string.Empty;
            }

            if (null != m_skillName)
            {
                m_skillName.color = Color.white;
            }
            if (null != m_skillDes)
            {
                m_skillDes.color = Color.white;
            }
        }
        else
        {
            if (null != m_skillName)
            {
                m_skillName.color = Color.gray;
            }
            if (null != m_skillDes)
            {
                m_skillDes.color = Color.gray;
            }
            if (null != m_openSkillLabel)
            {
                m_openSkillLabel.color = Color.gray;
            }
        }
    }

    /// <summary>
    /// 清除界面数据
    /// </summary>
    private void ClearInfo()
    {
        if (null != m_baoShiObjActive)
        {
            m_baoShiObjActive.SetActive(CGameWorld.m_bRiderBaiShi);
        }
        if (null != m_skillDes)
        {
            m_skillDes.text = string.Empty;
        }
        if (null != m_skillName)
        {
            m_skillName.text = string.Empty;
            //--名字向右移动--//
            Vector3 v3 = m_skillName.transform.localPosition;
            m_skillName.transform.localPosition = new Vector3(m_nameRightPosX, v3.y, v3.z);
        }
        //--宝石背景关闭--//
        if (null != m_baoShiStateSprite)
        {
            m_baoShiStateSprite.gameObject.SetActive(false);
        }

        // Index 0 is skipped, so the attack label keeps its text and color here and UpdateInfo
        // overwrites them.
        for (int i = 1; i < MAX_ID_TXT_NUM; ++i)
        {
            //--清空开放属性列表信息--//
            if (null != m_openAttrLabel[i])
            {
                m_openAttrLabel[i].color = Color.gray;
                // The hint names the level that opens the attribute. For example, label 1 shows 11
                // and label 4 shows 20.
                m_openAttrLabel[i].text = string.Format(Language.Get("RiderInfo_10"), m_attrOpenLevel[i - 1]);
            }
            //--恢复开放属性情况--//
            if (null != m_attrLockIcon[i])
            {
                m_attrLockIcon[i].SetActive(true);
            }
            if (null != m_oEndAttrLabel[i])
            {
                m_oEndAttrLabel[i].gameObject.SetActive(true);
                Vector3 v3 = m_oEndAttrLabel[i].transform.localPosition;
                m_oEndAttrLabel[i].transform.localPosition = new Vector3(m_oPos, v3.y, v3.z);
                //--跳过属性-- 攻击会保存值--
                if (i != ID_TXT_ATTACK)
                {
                    m_oEndAttrLabel[i].color = Color.gray;
                }
            }
            //--获取技能--//
            CBaseSkill cbSkill = CGameWorld.GetSkillManager().FindSkill(m_cObj.QueryItem().m_iVNum0);

            if (null != m_oEndAttrLabel[i] && i == 1)
            {
                m_oEndAttrLabel[i].text = Language.Get("Hero_Skill") + ":" + cbSkill.GetName();
            }
            // Labels 2, 3 and 4 go back to their m_initAttr texts. Label 1 gets the default skill
            // name from the item's m_iVNum0 just above.
            if (i == ID_TXT_WUFANG || i == ID_TXT_BAOSHI || i == RIDER_BAOSHI)
            {
                if (null != m_oEndAttrLabel[i])
                {
                    m_oEndAttrLabel[i].text = m_initAttr[i];
                }
            }
        }

        if (null != m_openSkillLabel)
        {
            // The skill hint likewise names the first open level, which is 11.
            m_openSkillLabel.text = string.Format(Language.Get("RiderInfo_11"), m_attrOpenLevel[0]);
        }
        if (null != m_fullLevel)
        {
            m_fullLevel.text = string.Empty;
        }
        ExpRate = string.Empty;
        NextAttackFlag = false;
        if (null != m_openAttrLabel[ID_TXT_ATTACK])
        {
            m_openAttrLabel[ID_TXT_ATTACK].text = string.Empty;
        }
    }

    /// <summary>
    /// Plays the success effect (id 5014) when iResult is 1 and the failure effect (id 5008) for
    /// any other value. A sound plays in both cases. The success effect is deleted and recreated on
    /// every call, while the failure effect is created once, 0.2 units higher, and replayed after
    /// that.
    /// </summary>
    public void RefreshQiangHuaResult(int iResult)
    {
        //1成功,2失败
        if (m_effectParent == null)
        {
            return;
        }
        if (m_pQianghuaSuccessResult != null)
        {
            m_pQianghuaSuccessResult.Delete();
            m_pQianghuaSuccessResult = null;
        }
        if (iResult == 1)
        {
            if (m_pQianghuaSuccessResult == null)
            {
                m_pQianghuaSuccessResult = CGameWorld.GetEffectManager().AddEffectPosition(5014, m_effectParent.transform.position, 2.0f, Quaternion.identity);
                m_pQianghuaSuccessResult.CreateEffect();
                m_pQianghuaSuccessResult.SetParant(m_effectParent.transform, true, true);
                m_pQianghuaSuccessResult.SetScale(1f);
            }
            if (m_pQianghuaSuccessResult != null)
            {
                m_pQianghuaSuccessResult.PlayEffect();
            }
        }
        else
        {
            if (m_pQianghuaFailResult == null)
            {
                Vector3 pos = m_effectParent.transform.position;
                pos.y += 0.2f;
                m_pQianghuaFailResult = CGameWorld.GetEffectManager().AddEffectPosition(5008, pos, 2.0f, Quaternion.identity);
                m_pQianghuaFailResult.CreateEffect();
                m_pQianghuaFailResult.SetParant(m_effectParent.transform, true, true);
                m_pQianghuaFailResult.SetScale(1f);
            }
            if (m_pQianghuaFailResult != null)
            {
                m_pQianghuaFailResult.PlayEffect();
            }
        }
        //--音效播放--//
        IcAudioSystem.Instance.PlaySound("qiang02.wav", 1f, false);
    }

    /// <summary>
    /// 查看分魔来源界面
    /// </summary>
    /// <param name="btn"></param>
    private void OnTriggerFenMoEmptyEvent(GameObject btn)
    {
        // With the skill opening at 11, levels 10 and up get RiderInfo_12 and lower levels get
        // RiderInfo_13.
        if (m_lvl >= (m_attrOpenLevel[0] - 1))
        {
            IcMessageQueue.PushMessage(Language.Get("RiderInfo_12"));
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("RiderInfo_13"));
        }
    }

    /// <summary>
    /// 镶嵌宝石
    /// </summary>
    /// <param name="btn"></param>
    private void OnTriggerBaoShiEvent(GameObject btn)
    {
        // The gem requires the mount's level to reach the gem's open level of 20 and at least one
        // gem in the backpack; either failure queues the same RiderInfo_14 message.
        if (m_cObj.QueryData().GetAttr(1) < m_attrOpenLevel[3])
        {
            IcMessageQueue.PushMessage(Language.Get("RiderInfo_14"));
            return;
        }
        if (CGameWorld.MainRole().GetBackPack().GetItemByIsType(EIsType.EIS_Baolie_PSTONE, EIsType.EIS_Error).Count == 0)
        {
            //--背包没有宝石--//
            IcMessageQueue.PushMessage(Language.Get("RiderInfo_14"));
            return;
        }
        LoadAsset();
    }

    /// <summary>
    /// The first call adds an async loader to m_listParent whose callback stores the prefab and
    /// shows the list. Once the prefab is stored, later calls go straight to ShowItemList.
    /// </summary>
    private void LoadAsset()
    {
        if (m_selItemInfoPrefab == null)
        {
            IcAsyncAssetUI aa = m_listParent.AddComponent<IcAsyncAssetUI>();
            if (aa != null)
            {
                aa.AddCallBack(OnCallBack);
                aa.AsyncLoadUIAsset(m_listParent, m_assetPath, "prefab");
            }
        }
        else
        {
            ShowItemList();
        }
    }
    private void OnCallBack(UnityEngine.Object asset)
    {
        m_selItemInfoPrefab = asset as GameObject;
        ShowItemList();
    }

    /// <summary>
    /// 展示宝石物品列表
    /// </summary>
    private void ShowItemList()
    {
        if ((null == m_listParent) || (null == m_selItemInfoPrefab))
        {
            return;
        }
        // The list parent's children are cleared on every show. The selection panel itself is
        // created once under this object, moved to z -600, and given OnSelItemCallBack.
        CUtil.DeleteAllChildren(m_listParent);
        if (m_itemPanel == null)
        {
            GameObject item = CUtil.AddChild(gameObject, m_selItemInfoPrefab);
            if (item == null)
            {
                return;
            }
            m_itemPanel = item.GetComponent<IcSelectItemPanel>();
            //--修正层次--//
            m_itemPanel.transform.localPosition = new Vector3(0f, 0f, -600f);
            //--加载回调--//
            m_itemPanel.AddCallBack(OnSelItemCallBack);
        }
        if (m_itemPanel != null)
        {
            m_itemPanel.gameObject.SetActive(true);
            //--加载背包数据源--//
            m_itemPanel.SetItems(EFilterType.EFT_XQ_Baoshi, EIsType.EIS_Baolie_PSTONE, null, 1);
        }
    }

    //--镶嵌宝石属性回调函数--//
    private void OnSelItemCallBack(CIsObject cObj, bool bSel)
    {
        // The selection is stored before the confirm box opens, because XiangQianBaoShi reads it
        // from the field when the player confirms.
        m_baoShiObj = cObj;
        string buildMsg = string.Format(Language.Get("RiderInfo_16"), cObj.QueryItem().Name);
        //--提示信息--//
        IcMessageBox.ShowMessage(buildMsg, Language.Get("OK"), Language.Get("Cancel"), XiangQianBaoShi);
    }

    /// <summary>
    /// Inlay packet layout: short command, byte add-block subcommand, int object id, byte 3, byte
    /// block state, int equip slot, then int gem object id. After the send, an EWaitTypeRider wait
    /// starts.
    /// </summary>
    private void XiangQianBaoShi(params object[] args)
    {
        if (null == m_baoShiObj)
        {
            return;
        }
        //--装备ID值--//
        int iEquid = m_cObj.QueryData().m_iEquidIn;

        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet.BeginWrite();
        if (null != pPacket)
        {
            pPacket.WriteShort(CmdDefine.c2r_do_item);
            pPacket.WriteByte(CmdDefine.CMD_ITEM_ADD_OLD_BLOCK);
            pPacket.WriteInt((int)m_cObj.m_oId);
            pPacket.WriteByte((byte)3);
            pPacket.WriteByte((byte)(int)m_baoshiZhuangTai);
            pPacket.WriteInt(iEquid);
            pPacket.WriteInt((int)((null != m_baoShiObj) ? m_baoShiObj.m_oId : 0));
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeRider, null);
        }
    }

    /// <summary>
    /// 设置开放属性特效
    /// </summary>
    public void SetOpenAttrEffect()
    {
        for (int i = 0; i < m_attrOpenLevel.Length; ++i)
        {
            if ((m_lvl == m_attrOpenLevel[i]) && (i < m_oEndAttrLabel.Length - 1))
            {
                if (null != m_openAttrEffect[i])
                {
                    SetEffect(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The effect is created once under m_lockEffectParent. Each call moves that parent to y = 100
    /// - index * 50 and replays the effect at its origin. For example, index 0 gives y 100 and
    /// index 3 gives y -50.
    /// </summary>
    private void SetEffect(int iIndex)
    {
        if (null == m_lockEffectParent)
        {
            return;
        }
        if (pQianghuaResult1 == null)
        {
            pQianghuaResult1 = CGameWorld.GetEffectManager().AddEffectPosition(5013, m_lockEffectParent.position, 2.0f, Quaternion.identity);
            if (pQianghuaResult1 != null)
            {
                pQianghuaResult1.CreateEffect();
                pQianghuaResult1.SetParant(m_lockEffectParent, true, true);
                pQianghuaResult1.SetScale(1f);
                pQianghuaResult1.PlayEffect();
            }
        }
        if (pQianghuaResult1 != null)
        {
            Vector3 vec = m_lockEffectParent.localPosition;
            vec.y = START_POS_Y - iIndex * 50;
            m_lockEffectParent.localPosition = vec;
            pQianghuaResult1.PlayEffect();
            pQianghuaResult1.localPosition = Vector3.zero;
        }
    }

    //--宝石按钮更新--
    private string BaoShiClickSprite
    {
        set
        {
            if (null != m_baoShiClickSprite.spriteName)
            {
                m_baoShiClickSprite.spriteName = value;
            }
        }
    }

    /// <summary>
    /// 根据属性开放情况，点击按钮在非满级有显示效果
    /// </summary>
	/// <param name="cIsObject"></param>
    private void UpdateXQBaoShi(CIsObject cIsObject = null)
    {
        if (null != m_itemPanel)
        {
            m_itemPanel.gameObject.SetActive(false);
        }
        BaoShiClickSprite = "icon_028";
        if (cIsObject.QueryData().GetAttr(1) >= m_attrOpenLevel[3])
        {
            if (cIsObject.QueryData().m_endAttr[RIDER_BAOSHI].m_iId >= 0)
            {
                BaoShiClickSprite = "icon_028";
            }
            else
            {
                BaoShiClickSprite = "icon_112";
            }
		}
    }

    /// <summary>
    /// Unbinds the three click handlers that Start added, and deletes each effect this panel
    /// created and nulls its field.
    /// </summary>
    void OnDestroy()
    {
        if (m_qiangHuaOrFeedBtn != null)
        {
            UIEventListener.Get(m_qiangHuaOrFeedBtn).onClick -= OnTriggerBtn;
        }
        if (m_baoShiBtn != null)
        {
            UIEventListener.Get(m_baoShiBtn).onClick -= OnTriggerBaoShiEvent;
        }
        if (null != m_fenMoEmptyBtn)
        {
            UIEventListener.Get(m_fenMoEmptyBtn).onClick -= OnTriggerFenMoEmptyEvent;
        }
        if (m_pQianghuaSuccessResult != null)
        {
            m_pQianghuaSuccessResult.Delete();
            m_pQianghuaSuccessResult = null;
        }
        if (m_pQianghuaFailResult != null)
        {
            m_pQianghuaFailResult.Delete();
            m_pQianghuaFailResult = null;
        }
        if (pQianghuaResult1 != null)
        {
            pQianghuaResult1.Delete();
            pQianghuaResult1 = null;
        }
        if (m_pQianghuaBtnEffect != null)
        {
            m_pQianghuaBtnEffect.Delete();
            m_pQianghuaBtnEffect = null;
        }
    }
}
