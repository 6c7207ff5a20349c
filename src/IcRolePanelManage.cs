/*
 * Runs the main role panel. Tab buttons switch between an attribute view, an equipment backpack
 * and a title-transfer view, open the achievement window, or close the panel. When the panel is
 * enabled, it registers itself with IcCommonUIManager, lays out eleven equipment slots and fills
 * them from the main role's equipment box. It also refreshes the name, power label, sex icon and
 * 3D model, loads the top background, and selects the tab that the manager's gotoTarget asks for.
 * Each frame, Update counts the shown power toward the role's current value. TransferBack applies
 * a server reply to a transfer request by storing the new star, recomputing attributes, announcing
 * any learned skill and opening the "UiPetUp" window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 主界面人物显示
/// </summary>
public class IcRolePanelManage : MonoBehaviour
{
    /// <summary>
    /// 按钮类型
    /// </summary>
    private enum Button_Type
    {
        /// <summary>
        /// TriggerButtonEvent casts each button's registered index to this enum, so the order must
        /// match m_allButtons. Only the first four values have tab highlight sprites; EBT_Close (4)
        /// has none.
        /// </summary>
        EBT_ShuXing = 0,        //属性
		EBT_ZhuangBei,          //装备
		EBT_ChengHao,           //称号
		EBT_Chengjiu,           //成就
        EBT_Close,              //关闭
		EBT_MaxNum,             //最大数
    }

	private const int MAX_BUTTON_NUM        = 5;	//按钮的数量
    /// <summary>
    /// The close button is the fifth entry in m_allButtons, so it has no background or label here.
    /// </summary>
    private const int MAX_BUTTON_SPRITE_NUM = 4;	//按钮sprite的数量

    /// <summary>
    /// Divisor for the per-frame step of the power count in Update.
    /// </summary>
    private const int SHOW_NUMBER = 25;

    /// <summary>
    /// Set to true in OnEnable and back to false by Clear when the close tab runs.
    /// </summary>
    public bool m_Bactive = false;

    //背包父
    [SerializeField]
    private GameObject m_classifyPanel;
    public IcRoleAttributeUI m_roleAttrbuteUI = null;
    //背包背包
    [SerializeField]
    private GameObject m_backConObj;
    /// <summary>
    /// Instantiated from m_backConObj under m_classifyPanel the first time the equipment tab is
    /// chosen, then reused and only shown or hidden.
    /// </summary>
    private IcBackContainerUI m_backContainerUI = null;

    public IcRoleTransfer m_roleTransfer = null;

	[SerializeField]
	private UILabel m_roleName  = null;
	[SerializeField]
	private UILabel m_roleFight = null;
	[SerializeField]
	private UISprite m_rolePhyle = null;
	private IcRole m_pRole = null;

	[SerializeField]
	private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
	[SerializeField]
	private UISprite[] m_buutonBgs    = new UISprite[MAX_BUTTON_SPRITE_NUM];
	[SerializeField]
	private UILabel[] m_buutonLabs    = new UILabel[MAX_BUTTON_SPRITE_NUM];
	[SerializeField]
	private string m_selBgSpriteName  = string.Empty;
	[SerializeField]
	private string m_norBgSpriteName  = string.Empty;

	/// <summary>
	/// m_LastZhanli is the value the count starts from and m_iNowZhanli is its target.
	/// m_bShowZhanli turns counting on in Update, and m_iAddNum is the number shown at the moment.
	/// </summary>
	private int   m_LastZhanli  = 0;
	private int   m_iNowZhanli  = 0;
	private bool  m_bShowZhanli = false;
	private int   m_iAddNum     = 0;

    //顶部背景
    [SerializeField]
    private UITexture m_topBgTex;
    //专门用来判断图片加载完成后是否需要释放资源
    private bool m_bloadingBgUpdate = false;
    //属性变化
    private int[] m_addAttr = new int[4];

    //模型 
	private IcRoleShow m_roleShow = null;
    [SerializeField]
    private IcModelView m_modeView;
    /// <summary>
    /// Becomes true once the model has switched to its idle state. Clear resets it so the next
    /// opening plays the switch again.
    /// </summary>
    public bool m_bHavePlayed = false;
    private bool m_bHaveOpen = false;

    [SerializeField]
    private GameObject m_roleEquips;
    /// <summary>
    /// Slot t shows entry t of the equipment box's m_PetItem. Slots 0 to 9 ring the model and slot
    /// 10 sits in the centre.
    /// </summary>
    private IcSlot[] m_temporaryItems = new IcSlot[11];
    private GameObject m_templateSlot;

	// Use this for initialization
	void Start()
	{
        InitButtons();
		InitLabs();
	}
	
	private void InitButtons()
	{
		for (int i = 0; i < MAX_BUTTON_NUM; i++)
		{
			if (m_allButtons[i] != null)
			{
				// Registering index i makes a click report i as iIndex, which TriggerButtonEvent
				// maps to a Button_Type.
				UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
			}
		}
	}

	/// <summary>
	/// 触发后面的参数iIndex便于扩张
	/// </summary>
	/// <param name="go"></param>
	private void TriggerButtonEvent(GameObject go, int iIndex)
	{
		// Tabs 0 to 3 repaint the highlight and hide every sub-panel first. The close index (4)
		// skips this block, so the sub-panels are not hidden here.
		if (iIndex >= 0 && iIndex < MAX_BUTTON_SPRITE_NUM)
		{
			for (int i = 0; i < MAX_BUTTON_SPRITE_NUM; i++)
			{
				if (m_buutonBgs[i] != null)
				{
				    // The selected tab gets the selected sprite and a white label of size 24; the
				    // others get the normal sprite and a gray label of size 22. A label only
				    // changes when its background entry is set.
				    m_buutonBgs[i].spriteName = i == iIndex ? m_selBgSpriteName : m_norBgSpriteName;
				    m_buutonLabs[i].color     = i == iIndex ? Color.white : Color.gray;
	                m_buutonLabs[i].fontSize  = i == iIndex ? 24 : 22;
				}
			}

            // Hides all three sub-panels so that the case below shows only the one that was
            // picked.
            ClearInfo();
		}

		//为以后的扩张
		Button_Type type = (Button_Type)iIndex;
		switch (type)
		{
            case Button_Type.EBT_ShuXing:
                if (m_roleAttrbuteUI != null)
				{
                    m_roleAttrbuteUI.gameObject.SetActive(true);
                    m_roleAttrbuteUI.UpdateInfo(m_pRole);
                }
		        break;
            case Button_Type.EBT_ZhuangBei:
                // Builds the backpack on first use and shifts it 220 units right inside the
                // classify panel.
                if (m_backContainerUI == null && m_classifyPanel != null && m_backConObj != null)
                {
                    GameObject obj = CUtil.AddChild(m_classifyPanel, m_backConObj, false);
                    if (obj != null)
                    {
                        obj.transform.localPosition = new Vector3(220f, 0f, 0f);
                        m_backContainerUI = obj.GetComponent<IcBackContainerUI>();
                    }
                }
                if (m_backContainerUI != null && m_pRole != null)
                {
                    // The role's camp attribute goes to the equipment backpack as its second
                    // argument.
                    int iphyle = m_pRole.GetAttr((int)ERoleAttr.ERA_CAMP);
                    m_backContainerUI.gameObject.SetActive(true);
                    m_backContainerUI.UpdateBackPack((int)EBackPackStorage.EBPStorage_Equip, iphyle);
                    m_backContainerUI.SetBContainerBg(true);
                }
                break;
            case Button_Type.EBT_ChengHao:
                if (m_roleTransfer != null)
		        {
                    m_roleTransfer.gameObject.SetActive(true);
                    m_roleTransfer.UpdateInfo(m_pRole);
		        }
		        break;
            case Button_Type.EBT_Chengjiu:
                // Removes the two named windows and closes the attribute view, then opens the
                // achievement window on top.
                IcCommonUIManager.Instance.DeleteWindow("rolepanel 1", true);  //删除被遮挡到的界面
                IcCommonUIManager.Instance.DeleteWindow("riderinfopanel", true);//删除被遮挡到的界面
                if (m_roleAttrbuteUI != null)
                {
                    m_roleAttrbuteUI.Close();
                }
                IcCommonUIManager.Instance.OpenWindow("AchievementPlane", false, true);
                break;
            case Button_Type.EBT_Close:
                // Hides the model, removes the same two windows, closes the attribute view, and
                // then resets the power count and animation flag through Clear.
                m_roleShow.Show(false);
                IcCommonUIManager.Instance.DeleteWindow("rolepanel 1", true);//删除被遮挡到的界面
                IcCommonUIManager.Instance.DeleteWindow("riderinfopanel", true);//删除被遮挡到的界面
                if (m_roleAttrbuteUI != null)
                {
                    m_roleAttrbuteUI.Close();
                }
                 Clear();
		        break;
            default:
                break;
		}
	}

    /// <summary>
    /// After this, the next opening counts power up from 0 and plays the idle switch again.
    /// </summary>
    void Clear()
    {
        m_Bactive = false;
        m_LastZhanli = 0;
        m_iAddNum = 0;
        m_bHavePlayed = false;
    }

	/// <summary>
	/// Fills the four tab labels from localised keys in the same order as Button_Type.
	/// </summary>
	private void InitLabs()
	{
		m_buutonLabs[0].text = Language.Get("Hero_Property");
		m_buutonLabs[1].text = Language.Get("Hero_Equip");
		m_buutonLabs[2].text = Language.Get("Hero_Eesignation");
		m_buutonLabs[3].text = Language.Get("TextAchievement");
	}

    void ClearInfo()
    {
        if (m_roleAttrbuteUI != null)
        {
            m_roleAttrbuteUI.gameObject.SetActive(false);
        }

        if (m_backContainerUI != null)
        {
            m_backContainerUI.gameObject.SetActive(false);
        }

        if (m_roleTransfer != null)
        {
            m_roleTransfer.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// ShowRoleEquip runs before UpdateInfo so the slots exist when UpdateRoleEquip fills them.
	/// UpdateInfo sets m_pRole and builds the model before Show(true) and before InitTriggers opens
	/// a tab that reads m_pRole.
	/// </summary>
	void OnEnable()
	{
        // OnDisable clears RolePanelManage and m_itemInfoRole but leaves m_czRecordRole set.
        IcCommonUIManager.Instance.RolePanelManage = this;
        IcCommonUIManager.Instance.m_itemInfoRole = CGameWorld.MainRole();
        IcCommonUIManager.Instance.m_czRecordRole = CGameWorld.MainRole();
        m_Bactive = true;
        ShowRoleEquip();
        UpdateInfo();
        SetPic();
        InitTriggers();

        //更新显示举牌
        if (null != m_roleShow)
        {
            m_roleShow.Show(true);
        }
	}

    void OnDisable()
    {
        IcCommonUIManager.Instance.RolePanelManage = null;
        IcCommonUIManager.Instance.m_itemInfoRole = null;

        //当主界面关闭时清空顶部背景
        if (m_topBgTex != null)
        {
            //没加载完就释放资源的话会报错
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_topBgTex.mainTexture);
            }
            // The texture reference is dropped in either case, so the next SetPic always loads the
            // image again.
            m_topBgTex.mainTexture = null;
        }

        //更新显示举牌
        if (m_roleShow != null)
        {
            m_roleShow.Show(false);
        }
    }

    /// <summary>
    /// 打开界面默认选项卡
    /// </summary>
    private void InitTriggers()
    {
        // The tab comes from the manager's gotoTarget; EMD_None or any index past the button array
        // falls back to tab 0. For example, a target of 1 opens the equipment tab.
        int iTargetIndex = (int)IcCommonUIManager.Instance.gotoTarget;
        if (iTargetIndex == (int)EMaterialDefault.EMD_None)
        {
            iTargetIndex = 0;
        }
        if (iTargetIndex >= m_allButtons.Length)
        {
            iTargetIndex = 0;
        }

        GameObject triggerObj = m_allButtons[iTargetIndex];
        if (triggerObj != null)
        {
            TriggerButtonEvent(triggerObj, iTargetIndex);
        }
        // Resetting the target means a later plain opening starts on the attribute tab.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;           //打开后就设置为无状态
    }

    /// <summary>
    /// 不能在disable里初始化 会出问题
    /// </summary>
    void OnDestroy()
    {
        ClearRoleShow();

        // Removes the handlers under the same per-button indices that were used to add them in
        // InitButtons.
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
    }

	/// <summary>
	/// Refreshes the base info, the equipment slots and whichever sub-panels exist. The attribute
	/// view reads CGameWorld.FightRole() rather than m_pRole.
	/// </summary>
	public void UpdateInfo()
	{
		InitBaseInfo();
        UpdateRoleEquip();

        if (m_roleAttrbuteUI != null)
        {
            m_roleAttrbuteUI.UpdateInfo(CGameWorld.FightRole());
        }

        if (m_backContainerUI != null && m_pRole != null)
        {
            int iphyle = m_pRole.GetAttr((int)ERoleAttr.ERA_CAMP);
            m_backContainerUI.UpdateBackPack((int)EBackPackStorage.EBPStorage_Equip, iphyle);
            m_backContainerUI.SetBContainerBg(true);
        }

        if (m_roleTransfer != null)
        {
            m_roleTransfer.UpdateInfo(m_pRole);
        }
	}

    /// <summary>
    /// 后端返回的处理
    /// </summary>
    /// <param name="pPacket"></param>
    public void TransferBack(CG_CmdPacket pPacket)
    {
        // The packet is read in a fixed order: a result byte, the power before transfer as an int,
        // the new star as an sbyte, and a skill id as a short. If the result is not OK, a message
        // is shown and the method returns before reading anything else.
        EToClientMsg eType = (EToClientMsg)pPacket.ReadSByte();
		if (eType != EToClientMsg.Msg_Sys_OK)
        {
            Language.ShowToClientMsg(eType);
            return;
        }

        //记录转职成功的转职前后的战力
        int iBeforeZhanli = pPacket.ReadInt();       //转职前战力
        iBeforeZhanli++;
        IcRole role = CGameWorld.MainRole();
        // Without a main role the method stops here, leaving the star and skill fields unread.
        if (role == null)
            return;
        sbyte sRoleStar = pPacket.ReadSByte();
        role.SetAttr((int)ERoleAttr.ERA_STAR, sRoleStar);
        // Attributes are recomputed after the star changes so that GetZhanLi and GetValidAttr
        // reflect the new star.
        role.CountAttr();
        m_pRole = role;
        int iAfterZhanli = role.GetZhanLi();         //转职后战力
        // Pushes the new power into the task-state UI, both as a power-up and as its stored value.
        IcCommonUIManager.Instance.TaskStateUI.SetZhanLiUp(iAfterZhanli);
        IcCommonUIManager.Instance.TaskStateUI.RoleZhanLi = iAfterZhanli;

        //记录转职前后的属性变化
        for (int i = 0; i < 4; i++)
        {
            m_addAttr[i] = role.GetValidAttr(CRoleDefine.g_iCountAttrIndex[i]);
        }
       
        //转职成功后会学习一个新技能
        short sSkillId = pPacket.ReadShort();
        // A skill id above 0 that the skill manager can find produces a message built from the
        // role's bracketed name and the skill name.
        if (sSkillId > 0)
        {
            CBaseSkill pSkill =  CGameWorld.GetSkillManager().FindSkill(sSkillId);
            if (pSkill != null)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatAdvanceSuccess"), role.BracketsName, pSkill.GetName()));
            }
        }

        for (int i = 0; i < 4; i++)
        {
            m_addAttr[i] = role.GetValidAttr(CRoleDefine.g_iCountAttrIndex[i]) - m_addAttr[i];
        }

        if (m_roleTransfer != null)
        {
            m_roleTransfer.UpdateInfo(m_pRole);
        }

        //转职成功后显示的界面
        IcCommonUIManager.Instance.m_ePetUpType = IcPetUpShow.EUpType.zhuanzhi;
        IcCommonUIManager.Instance.m_pPetUpRole = role;
        CGameWorld.GetUIManager().AddWindow("UiPetUp", 0.0f, true);
    }

    //刷新转职界面的图标
    public void BuyBack()
    {
        if (m_roleTransfer != null)
        {
            m_roleTransfer.RefreshIcon();
        }
    }

    /// <summary>
    /// These write-only properties skip the update when their widget is not assigned.
    /// </summary>
    private string RoleName
    {
        set {
            if (m_roleName != null)
            {
                m_roleName.text = value;
            }
        }
    }

    private string RoleFight
    {
        set {
	       	if (m_roleFight != null)
	       	{
                m_roleFight.text = value;
	       	}
        }
    }

    private string RolePhyle
    {
        set {
            if (m_rolePhyle != null)
            {
                m_rolePhyle.spriteName = value;
            }
        }
    }

	/// <summary>
	/// If there is no main role, the method returns early and the name, sex icon and model keep
	/// their previous state. A power different from m_LastZhanli starts the count in Update.
	/// </summary>
	private void InitBaseInfo()
	{
        m_pRole = CGameWorld.MainRole();
        if (m_pRole == null)
        {
            return;
        }
        RoleName = m_pRole.GetName();

        m_iNowZhanli = m_pRole.GetZhanLi();
        if (m_iNowZhanli != m_LastZhanli)
        {
            m_bShowZhanli = true;
        }

        // A sex attribute of 1 or 2 maps to index 0 or 1, and any other value maps to 0. For
        // example, sex 2 gives index 1 and the sprite "icon_023".
        int iPhyleIndex = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_SEX) - 1;
        if (iPhyleIndex < 0 || iPhyleIndex > 1)
        {
            iPhyleIndex = 0;
        }
        RolePhyle = iPhyleIndex == 0 ? "icon_022" : "icon_023";

        // If the model already shows this role, CreateRoleShow only retries the idle switch
        // instead of rebuilding it.
        CreateRoleShow(m_pRole);
	}

    private void Update(){
        if (m_bShowZhanli) {

            // The step is the gap divided by 25, at least one point. Example: from 0 to 1000 it is
            // 40 per frame, reaching 1000 after 25 frames. A falling power gives a negative step and
            // counts down.
            int space = m_iNowZhanli - m_LastZhanli;
            space = space / SHOW_NUMBER;
            if (space == 0)
            {
                space = m_iNowZhanli >= m_LastZhanli ? 1 : -1;
            }
            m_iAddNum += space;

            // A rising count stops once it reaches or passes the target. A falling count stops
            // once it drops below the target, then clamps to it. For example, shown 1000 and
            // target 990 give a gap of -10, which divides to 0 and becomes a step of -1. After
            // eleven frames the value reaches 989, is clamped to 990, and m_LastZhanli becomes
            // 990.
            if (space >= 0) {
                if (m_iAddNum >= m_iNowZhanli) {
                    m_iAddNum = m_iNowZhanli;
                    m_LastZhanli = m_iNowZhanli;
                    RoleFight = string.Format("{0}：{1}", Language.Get("ZhanLi"), m_iAddNum);
                    m_bShowZhanli = false;
                }
                RoleFight = string.Format("{0}：{1}", Language.Get("ZhanLi"), m_iAddNum);
            } else {
                if (m_iAddNum < m_iNowZhanli) {
                    m_iAddNum = m_iNowZhanli;
                    m_LastZhanli = m_iNowZhanli;
                    RoleFight = string.Format("{0}：{1}", Language.Get("ZhanLi"), m_iAddNum);
                    m_bShowZhanli = false;
                }
                RoleFight = string.Format("{0}：{1}", Language.Get("ZhanLi"), m_iAddNum);
            }
        }
    }

    //设置界面背景
    private void SetPic()
    {
        // Stores the loader's return value. OnDisable checks this value before unloading the
        // texture.
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Servant/bg_015", m_topBgTex);
    }

    //创建角色模型
	private void CreateRoleShow(IcRole role)
	{
        // When the model view is set and the role differs from the shown one, this destroys the
        // old model and creates a new one from the role's type id. It then hands the model to the
        // view, builds the role and schedules the idle switch.
        if (m_modeView == null || role == null)
		{
			return;
		}

        if (m_roleShow != null && m_roleShow.GetReferenceRole() == role)
		{
            ChangeRoleAnimator();
            return;
		}

		ClearRoleShow();

        m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, 1);
        m_modeView.RefreshView(m_roleShow);
        if (m_roleShow != null)
        {
            m_roleShow.CreateRole();
        }
        ChangeRoleAnimator();
    }

    /// <summary>
    /// 切换动作
    /// </summary>
    private void ChangeRoleAnimator()
    {
        //只播放一次
        if (!m_bHavePlayed)
        {
            // The coroutine is started only while the idle switch has not yet run.
            StartCoroutine(WaitForSecond());
        }
    }

    /// <summary>
    /// 开始动画1.2秒后切换待机动作
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitForSecond()
    {
        // After 1.2 seconds the model switches to swait only if its role is visible. Otherwise
        // m_bHavePlayed stays false, so a later call tries again.
        yield return new WaitForSeconds(1.2f);
        if (m_roleShow != null)
        {
            IcRole nRole = m_roleShow.GetRole();
            if (nRole != null)
            {
                if (nRole.isVisible)
                {
                    nRole.ChangeAnimatorState(eAnimatorState.swait, null);
                    m_bHavePlayed = true;
                }
            }
        }
    }

    //播放音频
    private void PlayMusic(IcRole role, int itypeId)
    {
        if (role == null)
        {
            return;
        }
        // The path is built from the type id; for example, 1001 gives "OpenRole/1001.mp3", which
        // plays on the Talk channel.
        string strPath = string.Format("OpenRole/{0}.mp3", itypeId);
        if (!string.IsNullOrEmpty(strPath))
        {
            role.PlayAudio(strPath, eRoleAudio.Talk);
        }
    }

    //销毁模型
    private void ClearRoleShow()
    {
        if (m_roleShow != null)
        {
            // Hands the model back to the show manager and drops the reference, so a new one can
            // be created for any role.
            CGameWorld.GetShowManager().DestroyRoleShow(m_roleShow);
            m_roleShow = null;
        }
    }

    /// <summary>
    /// The slot prefab is fetched once and each slot is created once and cached in
    /// m_temporaryItems. Every call places the slots again and restarts their entry tweens.
    /// Contents are filled later by UpdateRoleEquip.
    /// </summary>
    private void ShowRoleEquip()
    {
        if (m_templateSlot == null)
        {
            m_templateSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }

        if (null == m_roleEquips || null == m_templateSlot)
        {
            return;
        }
        if (m_pRole == null)
        {
            m_pRole = CGameWorld.MainRole();
        }
        CIsEquipmentBox eb = CGameWorld.MainRole().GetEquipBox();
        if (eb == null)
        {
            return;
        }

        GameObject obj = null;
        IcSlot puItem = null;
        CIsObject pItem = null;

        //生成道具和装备
        int iTotalNum = 11;
        // Slots 1 to 4 form a left column at x -170 with y from 95 up to 380. Slots 5 to 8 form a
        // right column at x 460 with y from 380 down to 95. Slots 0 and 9 sit at y 0, pulled 35
        // units inward to -135 and 425.
        for (int t = 0; t < iTotalNum; t++)
        {
            puItem = m_temporaryItems[t];
            if (null == puItem)
            {
                obj = CUtil.AddChild(m_roleEquips, m_templateSlot, false);
                if (obj == null)
                {
                    continue;
                }

                puItem = obj.GetComponent<IcSlot>();
                m_temporaryItems[t] = puItem;
            }

            Vector3 startPos = Vector3.zero;
            if (t < iTotalNum - 1)
            {
                if (t == 0)
                {
                    puItem.transform.localPosition = new Vector3(-135f, t * 95, 0f);

                    // The second tween point lies 170 units toward the centre: to the right for
                    // the left side and to the left for the right side.
                    startPos = new Vector3(puItem.transform.localPosition.x + 170, puItem.transform.localPosition.y, puItem.transform.localPosition.z);
                }
                else if (t == iTotalNum - 2)
                {
                    puItem.transform.localPosition = new Vector3(425f, (iTotalNum - 2 - t) * 95, 0f);

                    startPos = new Vector3(puItem.transform.localPosition.x - 170, puItem.transform.localPosition.y, puItem.transform.localPosition.z);
                }
                else if (t < (iTotalNum - 1) / 2)
                {
                    puItem.transform.localPosition = new Vector3(-170, t * 95, 0f);

                    startPos = new Vector3(puItem.transform.localPosition.x + 170, puItem.transform.localPosition.y, puItem.transform.localPosition.z);
                }
                else
                {
                    puItem.transform.localPosition = new Vector3(460f, (iTotalNum - 2 - t) * 95, 0f);

                    startPos = new Vector3(puItem.transform.localPosition.x - 170, puItem.transform.localPosition.y, puItem.transform.localPosition.z);
                }

                // Starts fully transparent so that the fade from 0 to 1 reveals the slot while it
                // moves.
                puItem.SetALpha(0f);
                puItem.SetTweenPos(puItem.transform.localPosition, startPos, 0, 0.3f, 0.3f);
                puItem.SetTweenAlpha(0f, 1f, 0, 0.1f, 0.4f);
            }
            else
            {
                // The last slot sits in the middle at scale zero and grows to 1.1.
                puItem.transform.localPosition = new Vector3(145f, -6.4f, 0f);
                puItem.transform.localScale = new Vector3(0f, 0f, 0f);

                puItem.SetTweenScale(puItem.transform.localScale, new Vector3(1.1f, 1.1f, 1.1f), 0, 0.3f, 0.6f);
                puItem.JinSeTweenGo();
            }
        }
    }

    /// <summary>
    /// Pairs slot t with the equipment box entry t. A filled entry becomes the slot's object with
    /// Index t. An empty entry clears the slot and shows the placeholder picture for t. Slots that
    /// ShowRoleEquip did not create are skipped.
    /// </summary>
    public void UpdateRoleEquip()
    {
        if (m_pRole == null || null == m_roleEquips)
        {
            return;
        }
        CIsEquipmentBox eb = CGameWorld.MainRole().GetEquipBox();
        if (eb == null)
        {
            return;
        }

        IcSlot puItem = null;
        CIsObject pItem = null;
        int iTotalNum = 11;
        for (int t = 0; t < iTotalNum; t++)
        {
            puItem = m_temporaryItems[t];
            if (null != puItem)
            {
                pItem = eb.m_PetItem[t];
                if (pItem != null)
                {
                    puItem.ServedObj = pItem;
                    puItem.m_isFunction = true;
                    if (pItem != null)
                    {
                        puItem.Index = t;
                    }
                }
                else
                {
                    puItem.ServedObj = null;
                    puItem.SetStaticPic(t);
                }
            }
        }
    }
}
