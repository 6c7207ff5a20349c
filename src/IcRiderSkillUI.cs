/*
 * Shows one rider skill: the skill's name, level, current and next-level text, a slot holding a
 * skill book, and the study, select and replace buttons. UpdateInfo is the entry point. It takes a
 * rider object and an attribute index, looks the skill up in the skill manager, and then checks
 * the backpack for the next-level book, for any replacement book, or for neither. Those three
 * outcomes drive the slot, the effects and the replace button. Button clicks arrive in
 * OnTriggerBtn by index: study sends a learn packet, and replace opens a selection panel whose
 * prefab Start loads asynchronously and whose callback stores the chosen book. m_cObj, m_bookObj
 * and m_skillLevel are shared across these steps, so UpdateInfo must run before a study click can
 * send anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcRiderSkillUI : MonoBehaviour
{
    #region 变量

    private const int RIDER_SKILLBOOKID = 26070;
    /// <summary>
    /// Only ClearInfo writes this label, always setting it to empty.
    /// </summary>
    [SerializeField] private UILabel m_skillBookNum;
    /// <summary>
    /// Slot prefab fetched lazily from the common UI manager; both SetBookInfo and
    /// OnSelItemCallBack reuse it to build m_skillSlot.
    /// </summary>
    private GameObject m_tempSlot;

    #region 选择技能书

    //技能槽父节点
    [SerializeField] private GameObject m_slotParent;
    /// <summary>
    /// Path of the selection panel prefab, which LoadAsset loads asynchronously onto m_listParent.
    /// </summary>
    [SerializeField] private string m_assetPath;
    [SerializeField] private GameObject m_listParent;
    /// <summary>
    /// Stays null until OnCallBack receives the loaded asset; a ShowSkillBook call before that
    /// leaves the panel uncreated if AddChild yields null.
    /// </summary>
    private GameObject m_selItemInfoPrefab;
    /// <summary>
    /// Created on the first ShowSkillBook call, then reused and reactivated on later calls.
    /// </summary>
    private IcSelectItemPanel m_itemPanel;
    private CIsObject m_pCallBackObj;
    /// <summary>
    /// Set in OnSkillLevelUpEvent: true when the chosen book's skill value equals the rider's
    /// current skill, meaning an upgrade, which adds level and book-count checks.
    /// </summary>
    private bool m_bReplaceToServer;

    #endregion

    #region 当前技能

    //技能名
    [SerializeField] private UILabel m_skillNameAndLevel;
    //技能描述
    [SerializeField] private UILabel m_currentSkillDesc;
    //下一级描述
    [SerializeField] private UILabel m_nextSkilDesc;
    [SerializeField] private UILabel m_skillLevelFull;

    //信息区
    [SerializeField] private GameObject m_skillInfoContainer;

    #endregion

    #region 信息变量

    /// <summary>
    /// Rider object being shown; set by UpdateInfo and read by every later step.
    /// </summary>
    private CIsObject m_cObj;
    /// <summary>
    /// Slot instance under m_slotParent; ClearInfo destroys it and one of the two creation paths
    /// rebuilds it.
    /// </summary>
    private IcSlot m_skillSlot;
    /// <summary>
    /// Taken from the attribute's m_iIndex; below 1 counts as not learned and 10 as the cap.
    /// </summary>
    private int m_skillLevel;
    /// <summary>
    /// m_bReplace is true when no next-level book exists but a replacement does;
    /// m_bHaveCanPlaceBook gates the replace button; m_bNone hides the tip and effects.
    /// </summary>
    private bool m_bReplace;
    private bool m_bHaveCanPlaceBook;
    private bool m_bNone;
    /// <summary>
    /// Item id of the chosen book, used to count copies in the backpack before an upgrade.
    /// </summary>
    private int m_bookID;
    /// <summary>
    /// Book sent in the learn packet; set by FindBookBySKill or the selection callback.
    /// </summary>
    private CIsObject m_bookObj;

    #endregion

    #region 系统按钮

    /// <summary>
    /// 系统按钮
    /// </summary>
    public enum SysBtn
    {
        /// <summary>
        /// Values double as indices into m_systemBtns and as the index the click listener passes
        /// back.
        /// </summary>
        StudyBtn = 0,
        SelectSkillBookBtn = 1,
        ReplaceSkill = 2,
        MaxBtnNum = 3,
    }

    /// <summary>
    /// 系统按钮
    /// </summary>
    [SerializeField]
    private GameObject[] m_systemBtns = new GameObject[(int)SysBtn.MaxBtnNum];

    #endregion

    #region 学习提示

    [SerializeField] private UILabel m_tipLabel;

    #endregion

    #region Effect

    [SerializeField] private GameObject m_learnEffectObj;
    [SerializeField] private GameObject m_replaceEffectObj;
    private IcEffectFixPosition m_pTopTextTipEffect;
    private IcEffectFixPosition m_pReplaceEffect;
    private IcEffectFixPosition m_pLearnEffect;

    //学习成功特效
    [SerializeField] private Transform m_learnSuccessEffectParent;
    private IcEffectFixPosition m_pLearnSucessEffect;

    #endregion

    #region 是否是第一次显示

    /// <summary>
    /// Read only by SetEffectShow, where it is one of four conditions for showing the replace
    /// effect.
    /// </summary>
    private bool m_bFirstShow = true;

    #endregion

    #endregion

    #region unity funtion

    /// <summary>
    /// 唤醒函数
    /// </summary>
    private void Awake()
    {
        // Runs before any UpdateInfo; CreateEffects skips handles that already exist, so the later
        // call in UpdateInfo adds no duplicates.
        CreateEffects();
    }

    private void Start()
    {
        // Each button is registered with its own index so OnTriggerBtn can switch on it; OnDestroy
        // removes the same pairs.
        for(var i = 0; i < (int)SysBtn.MaxBtnNum; ++i)
        {
            if (null != m_systemBtns[i])
                UIEventListener.Get(m_systemBtns[i], i).onClickIndex += OnTriggerBtn;
        }

        //加载预设

        LoadAsset();
        SetLanguage();
    }

    /// <summary>
    /// 设置语言包文字
    /// </summary>
    void SetLanguage()
    {
        // Children are found by fixed paths, so renaming any of them makes these lookups return
        // null and the text assignment throw.
        transform.FindChild("infos/currentskill/current").GetComponent<UILabel>().text = Language.Get("TextCurrent");
        transform.FindChild("infos/container/nextskill/next").GetComponent<UILabel>().text = Language.Get("TextNextLevel");
        transform.FindChild("infos/container/tip").GetComponent<UILabel>().text = Language.Get("TipsClickChooseSkillBook");
        transform.FindChild("bgs/title").GetComponent<UILabel>().text = Language.Get("SkillUI_4");
        m_systemBtns[0].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("SkillUI_9");
        m_systemBtns[2].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("RiderInfo_22");
    }

    /// <summary>
    /// 按钮触发函数
    /// </summary>
    /// <param name="btn">按钮</param>
    void OnTriggerBtn(GameObject btn, int index)
    {
        SysBtn st = (SysBtn)index;
        switch(st)
        {
            case SysBtn.StudyBtn:
                {
                    //请求技能升级
                    OnSkillLevelUpEvent();
                }
                break;
            // The select button only shows the lock tip; choosing a book happens through
            // ReplaceSkill.
            case SysBtn.SelectSkillBookBtn:
                {
                    //锁定并没有开启的时候给出提示
                    SKillLockTip();
                }
                break;
            case SysBtn.ReplaceSkill:
                {
                    // Allowed only when the last UpdateInfo found a replacement book in the
                    // backpack; otherwise a message is queued.
                    if(m_bHaveCanPlaceBook)
                    {
                        ShowSkillBook();
                        if(null != m_replaceEffectObj)
                        {
                            m_replaceEffectObj.SetActive(false);
                        }
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("RiderInfo_17"));
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 加载资源
    /// </summary>
    void LoadAsset()
    {
        // Loads only while no prefab is held; the result arrives in OnCallBack.
        if (m_selItemInfoPrefab == null)
        {
            var asyncUI = m_listParent.AddComponent<IcAsyncAssetUI>();
            if (asyncUI != null)
            {
                asyncUI.AddCallBack(OnCallBack);
                asyncUI.AsyncLoadUIAsset(m_listParent, m_assetPath, "prefab");
            }
        }
    }

	/// <summary>
	/// 使用者回调函数
	/// </summary>
	/// <param name="asset">Asset.</param>
	void OnCallBack(UnityEngine.Object asset)
	{
		// An asset that is not a GameObject leaves the prefab null.
		m_selItemInfoPrefab = asset as GameObject;
	}
        
    /// <summary>
    /// 显示技能书界面
    /// </summary>
    void ShowSkillBook()
    {
        if(m_itemPanel == null)
        {
            // The panel is parented to this UI object itself.
            GameObject obj = CUtil.AddChild(gameObject, m_selItemInfoPrefab);
            if (obj == null) return;

            m_itemPanel = obj.GetComponent<IcSelectItemPanel>();
            m_itemPanel.AddCallBack(OnSelItemCallBack);
            // A z of -800 places the panel in front of this UI.
            m_itemPanel.transform.localPosition = new Vector3(0, 0, -800);
        }
        
        if(m_itemPanel != null)
        {
            m_itemPanel.gameObject.SetActive(true);
            // Lists replace-type rider skill books for selection.
            m_itemPanel.SetItems(EFilterType.EFT_Rider_ReplaceSkillBook, EIsType.EIS_Error,null, 1, false);
            
            // Clears the object and role recorded on the shared manager before the panel is used.
            IcCommonUIManager.Instance.m_czRecordCobj = null;
            IcCommonUIManager.Instance.m_czRecordRole = null;
        }
    }

    /// <summary>
    /// 技能书选择回调
    /// </summary>
    /// <param name="pObj"></param>
    /// <param name="bSel"></param>
    void OnSelItemCallBack(CIsObject pObj, bool bSel)
    {
        // m_bookObj is set before the item check, so an object without item data replaces the book
        // but leaves m_bookID unchanged.
        if (pObj == null) return;
        m_bookObj = pObj;
        CIsItem pIsItem = pObj.QueryItem();

        if (pIsItem == null) return;
        m_bookID = pIsItem.m_iItemID;
        // The slot is built only when none exists; disabling the select button's collider stops it
        // taking clicks while the slot covers it.
        if(null == m_skillSlot)
        {
            if(null != m_systemBtns[(int)SysBtn.SelectSkillBookBtn])
            {
                var collider = m_systemBtns[(int)SysBtn.SelectSkillBookBtn].GetComponent<BoxCollider>();
                if(null != collider)
                {
                    collider.enabled = false;
                }
            }
            if (null == m_tempSlot)
            {
                m_tempSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            }
            //由选择技能书生成插槽
            GameObject pSlot = CUtil.AddChild(m_slotParent, m_tempSlot);
            if (null == pSlot) return;
            m_skillSlot = pSlot.GetComponent<IcSlot>();
        }
        
        // Shows the chosen book in the slot.
        m_skillSlot.ServedObj = pObj;
        m_skillSlot.SetTrace(1, true);

        // After a choice, the learn effect turns on and the replace effect turns off.
        if(null != m_learnEffectObj)
        {
            m_learnEffectObj.SetActive(true);
        }
        if(null != m_replaceEffectObj)
        {
            m_replaceEffectObj.SetActive(false);
        }
    }
    
    /// <summary>
    /// 锁定将会弹出提示
    /// </summary>
    void SKillLockTip()
    {
        IcMessageQueue.PushMessage(Language.Get("RiderInfo_18"));
    }
    
	/// <summary>
	/// 技能升级事件
	/// </summary>
	void OnSkillLevelUpEvent()
	{
        // Without a chosen book the request stops with a message.
        if (m_bookObj == null)
        {
            IcMessageQueue.PushMessage(Language.Get("RiderInfo_19"));
            return;
        }
        int id = 0;
        var skillBook = m_bookObj.QueryItem();
        if (skillBook == null) return;
        // The book's m_iVNum0 is compared with the skill value in end attribute 0 to decide
        // between upgrade and replacement.
        id = skillBook.m_iVNum0;
        if (m_cObj == null) return;
        CIsData pData = m_cObj.QueryData();
        if (pData == null) return;

        // At least one end attribute is required, because only index 0 is read.
        if (pData.m_iCountEndAttr <= 0) return;
        CIsAttrData attrData = pData.m_endAttr[0];
        if (attrData == null) return;

        CIsObjectAttr attr = attrData.m_pAttr;
        if (attr == null) return;
        int skillType = attr.m_iValueNum;

        if (skillType == id)
            m_bReplaceToServer = true;
        else
            m_bReplaceToServer = false;

        if (m_bReplaceToServer)
        {
            // For example, level 0 gives the lock tip, level 10 gives the max message, and level 5
            // with no copies gives the missing-book message; a different skill type skips all
            // three checks.
            if (m_skillLevel < 1)
            {
                IcMessageQueue.PushMessage(Language.Get("RiderInfo_18"));
                return;
            }
            else if (m_skillLevel >= 10)
            {
                IcMessageQueue.PushMessage(Language.Get("RiderInfo_20"));
                return;
            }
            int numBook = CGameWorld.MainRole().GetBackPack().Count(m_bookID);
            if (0 >= numBook || m_bookObj == null)
            {
                IcMessageQueue.PushMessage(Language.Get("RiderInfo_21"));
                return;
            }
        }

        // The equip slot of the rider is sent alongside the object ids.
        int equid = m_cObj.m_oData.m_iEquidIn;

        // BeginWait is called before the packet is built.
        IcCommonUIManager.Instance.m_riderInfoManager.BeginWait();

        CNet pNet = CGameWorld.GetApp().MapNet;

        if (pNet != null)
        {
            CG_CmdPacket pPak = pNet.BeginWrite();
            if (pPak != null)
            {
                // Packet order is a short command, a byte subcommand, the rider id, the equip slot
                // and the book id; the receiver reads them in this order.
                pPak.WriteShort(CmdDefine.c2r_do_item);
                pPak.WriteByte(CmdDefine.CMD_ITEM_RIDE_LEARN_SKILL);
                pPak.WriteInt((int)m_cObj.m_oId);
                pPak.WriteInt(equid);
                pPak.WriteInt((int)m_bookObj.m_oId);

                pNet.Send(pPak);
            }
        }
    }

    #endregion

    #region public interface

    /// <summary>
    /// 更新界面显示信息
    /// </summary>
    /// <param name="pDataObj"></param>
    public void UpdateInfo(CIsObject cObj, int skillIndex)
    {
        // A negative index returns at once; the index is then used directly on m_endAttr.
        if (cObj == null) return;
        if (skillIndex < 0) return;
        m_cObj = cObj;
        CIsData pData = cObj.QueryData();

        CIsAttrData pAttrData = pData.m_endAttr[skillIndex];
        if (pAttrData == null) return;

        int index = -1;
        bool bSkillLock = false;
        CIsObjectAttr pAttr = pAttrData.m_pAttr;
        // With no attribute object the skill id comes from the rider item's m_iVNum0 and the flag
        // stays false; otherwise it comes from the attribute and the flag is true.
        if (pAttr == null)
        {
            index = cObj.QueryItem().m_iVNum0;
            bSkillLock = false;

        }
        else
        {
            bSkillLock = true;
            index = pAttrData.m_pAttr.m_iValueNum;
        }

        CBaseSkill pSkillInfo = null;
        pSkillInfo = CGameWorld.GetSkillManager().FindSkill(index);

        // An unknown skill returns before ClearInfo, so the previous display stays.
        if (pSkillInfo == null) return;
        ClearInfo();

        // For example, level 3 gives "Name Lv.3".
        m_skillLevel = pAttrData.m_iIndex;
        if (null != m_skillNameAndLevel)
            m_skillNameAndLevel.text = pSkillInfo.GetName() + " Lv." + m_skillLevel;
        if (null != m_currentSkillDesc)
            m_currentSkillDesc.text = pSkillInfo.GetSkillCurInfoByLvl(m_skillLevel);
        if (null != m_nextSkilDesc)
        {
            //最大级别为10
            if (m_skillLevel < 10)
                m_nextSkilDesc.text = pSkillInfo.GetSkillCurInfoByLvl(m_skillLevel + 1);
            else
                m_nextSkilDesc.text = string.Empty;
        }

        //视图上的效果信息
        m_bHaveCanPlaceBook = false;
        m_bNone = false;
        if (FindBookBySKill(pSkillInfo))
        {
            m_bReplace = false;
        }
        else if (CheckCanReplaceBook())
        {
            m_bHaveCanPlaceBook = true;
            m_bReplace = true;
        }
        else
        {
            m_bNone = true;
        }

        // Order matters here: the slot uses the m_bookObj found above, and SetEffectShow reads the
        // flags set above.
        SetBookInfo(pSkillInfo);
        CreateEffects();
        SetEffectShow(bSkillLock);
    }

    /// <summary>
    /// 是否查找到技能书
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    bool FindBookBySKill(CBaseSkill skill)
    {
        // Clearing first keeps a stale book from the previous rider out of the next request.
        m_bookObj = null;
        if (m_skillLevel < 1)
        {
            return false;
        }
        // Reads end attribute 0 rather than the index UpdateInfo was given.
        CIsAttrData attr = m_cObj.QueryData().m_endAttr[0];
        if (attr == null) return false;
        CIsObjectAttr pAttr = attr.m_pAttr;
        if (pAttr == null) return false;
        if (attr != null)
        {
            List<CIsObject> list = CGameWorld.MainRole().GetBackPack().GetItemByIsType(
                EIsType.EIS_RideSkillBook, EIsType.EIS_Error);

            foreach (var item in list)
            {
                // A book matches when its m_iVNum0 equals the skill value and its m_iVNum1 equals
                // level + 1; for level 3 that is a book with m_iVNum1 of 4. The first match in
                // list order wins.
                if (pAttr.m_iValueNum == item.QueryItem().m_iVNum0 && attr.m_iIndex + 1 == item.QueryItem().m_iVNum1)
                {
                    m_bookObj = item;
                    m_bookID = item.QueryItem().m_iItemID;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 设置界面插槽数据
    /// </summary>
    /// <param name="skill"></param>
    void SetBookInfo(CBaseSkill skill)
    {
        // Below level 1 no slot is built, and ClearInfo has already destroyed the old one.
        if (m_skillLevel < 1)
        {
            return;
        }
        if (null == m_tempSlot)
        {
            m_tempSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }

        // A missing parent or prefab leaves no slot.
        if (null == m_slotParent || null == m_tempSlot) return;

        // This is the same collider step as in OnSelItemCallBack, so the select button stops
        // taking clicks once a slot exists.
        if(null == m_skillSlot)
        {
            if (null != m_systemBtns[(int)SysBtn.SelectSkillBookBtn])
            {
                var collider = m_systemBtns[(int)SysBtn.SelectSkillBookBtn].GetComponent<BoxCollider>();
                if (null != collider)
                {
                    collider.enabled = false;
                }
            }
            //由选择技能书生成插槽
            GameObject pSlot = CUtil.AddChild(m_slotParent, m_tempSlot);
            m_skillSlot = pSlot.GetComponent<IcSlot>();
        }
        
        // m_bookObj is null here when FindBookBySKill found no match.
        m_skillSlot.ServedObj = m_bookObj;
        m_skillSlot.SetTrace(1, true);
    }

    /// <summary>
    /// 查找技能书ID(已经学会上一技能，那么可以获取到当前等级的技能书ID)
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    int FindBookID(CBaseSkill skill)
    {
        RideSkillType rideType = (RideSkillType)m_cObj.QueryItem().m_iVNum0;
        int bookID = 0;

        int bookstartIndex = 0;

        switch (rideType)
        {
            case RideSkillType.Type_ZhanSha:
                {
                    bookstartIndex = 26001;
                }
                break;
            case RideSkillType.Type_ShuiDun:
                {
                    bookstartIndex = 26021;
                }
                break;
            case RideSkillType.Type_QunDu:
                {
                    bookstartIndex = 26041;
                }
                break;
            case RideSkillType.Type_ShiHua:
                {
                    bookstartIndex = 26061;
                }
                break;
        }

        bookID = bookstartIndex + m_cObj.QueryData().m_endAttr[0].m_iIndex;

        return bookID;
    }
    
    /// <summary>
    /// 查找背包里是否有技能书可以替换
    /// </summary>
    /// <returns></returns>
    bool CheckCanReplaceBook()
    {
        // Any replacement book in the main item pack is enough to return true.
        CIsContainer pack = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
        if (pack == null) return false;
        List<CIsObject> list = pack.GetReplaceBookByIsTypeId();
        if (list == null) return false;
        if (list.Count > 0)
            return true;
        return false;
    }

    /// <summary>
    /// 设置特效的显示
    /// </summary>
    /// <param name="bSkillLock"></param>
    void SetEffectShow(bool bSkillLock)
    {
        //没有技能书信息按钮特效都不能显示
        if(!m_bNone)
        {
            if(null != m_learnEffectObj)
            {
                m_learnEffectObj.SetActive(!m_bReplace);
            }
            if(m_bFirstShow && m_bReplace && bSkillLock && null != m_replaceEffectObj)
            {
                m_replaceEffectObj.SetActive(true);
            }
        }
        if(null != m_tipLabel)
        {
            // The tip is shown in both the upgrade and the replace case, and hidden when neither
            // applies.
            m_tipLabel.gameObject.SetActive(!m_bNone);
        }

        if(null != m_systemBtns[(int)SysBtn.ReplaceSkill])
        {
            // The replace button shows only when the skill came from an attribute object.
            m_systemBtns[(int)SysBtn.ReplaceSkill].SetActive(bSkillLock);
        }
    }

    /// <summary>
    /// 创建特效
    /// </summary>
    void CreateEffects()
    {
        //按钮学习界面的效果
        if(null != m_learnEffectObj && m_pLearnEffect == null)
        {
            // Each effect is created once, parented to its anchor, scaled and played; its local
            // position is then reset so it sits on the anchor.
            m_pLearnEffect = CGameWorld.GetEffectManager().AddEffectPosition(5015, m_learnEffectObj.transform.position, 0.0f, Quaternion.identity);
            m_pLearnEffect.CreateEffect();
            m_pLearnEffect.SetParant(m_learnEffectObj.transform, true, true);
            m_pLearnEffect.SetScale(new Vector3(0.69f, 0.8f, 1.0f));
            m_pLearnEffect.PlayEffect();
            m_pLearnEffect.localPosition = Vector3.zero;
        }

        //按钮替换界面的效果
        if(null != m_replaceEffectObj && m_pReplaceEffect == null)
        {
            m_pReplaceEffect = CGameWorld.GetEffectManager().AddEffectPosition(5015, m_replaceEffectObj.transform.position, 0.0f, Quaternion.identity);
            m_pReplaceEffect.CreateEffect();
            m_pReplaceEffect.SetParant(m_replaceEffectObj.transform, true, true);
            m_pReplaceEffect.SetScale(new Vector3(0.63f, 0.68f, 1.0f));
            m_pReplaceEffect.PlayEffect();
            m_pReplaceEffect.localPosition = Vector3.zero;
        }

        //文本顶部的效果
        if(null != m_tipLabel && m_pTopTextTipEffect == null)
        {
            m_pTopTextTipEffect = CGameWorld.GetEffectManager().AddEffectPosition(5015, m_tipLabel.transform.position, 0.0f, Quaternion.identity);
            m_pTopTextTipEffect.CreateEffect();
            m_pTopTextTipEffect.SetParant(m_tipLabel.transform, true, true);
            m_pTopTextTipEffect.SetScale(new Vector3(1.7f, 0.65f, 1.0f));
            m_pTopTextTipEffect.PlayEffect();
            m_pTopTextTipEffect.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// 显示学习技能书成功特效
    /// </summary>
    public void ShowLearSuccessEffect()
    {
        // Without an anchor nothing is created or played.
        if(null == m_learnSuccessEffectParent) return;
        
        //按钮学习界面的效果
        if(m_pLearnSucessEffect == null)
        {
            // Created on the first call; every later call plays the same handle again.
            m_pLearnSucessEffect = CGameWorld.GetEffectManager().AddEffectPosition(5027, m_learnSuccessEffectParent.position, 0.0f, Quaternion.identity);
            m_pLearnSucessEffect.CreateEffect();
            m_pLearnSucessEffect.SetParant(m_learnSuccessEffectParent, true, true);
            m_pLearnSucessEffect.SetScale(1.0f);
            m_pLearnSucessEffect.PlayEffect();            
        }
        if(m_pLearnSucessEffect != null)
        {
            m_pLearnSucessEffect.PlayEffect();
        }
    }
    #endregion

    #region private method

    /// <summary>
    /// 清除界面显示信息
    /// </summary>
    void ClearInfo()
    {
        // Resets all labels, reshows the info container, hides both effect anchors and destroys
        // the slot so the next SetBookInfo or selection builds a fresh one.
        if (null != m_skillNameAndLevel)
            m_skillNameAndLevel.text = string.Empty;
        if (null != m_currentSkillDesc)
            m_currentSkillDesc.text = string.Empty;
        if (null != m_nextSkilDesc)
            m_nextSkilDesc.text = string.Empty;
        if (null != m_skillBookNum)
            m_skillBookNum.text = string.Empty;
        if (null != m_skillLevelFull)
            m_skillLevelFull.text = string.Empty;

        if(null != m_skillInfoContainer)
        {
            m_skillInfoContainer.SetActive(true);
        }
        
        if(null != m_learnEffectObj)
        {
            m_learnEffectObj.SetActive(false);
        }
        if(null != m_replaceEffectObj)
        {
            m_replaceEffectObj.SetActive(false);
        }

        if(null != m_skillSlot)
        {
            CUtil.Destroy(m_skillSlot.gameObject);
            m_skillSlot = null;
        }
    }
    #endregion

    #region 销毁

    void OnDestroy()
    {
        // Removes the same index-to-listener pairs that Start registered, then deletes the three
        // effect handles that CreateEffects made.
        for (int i = 0; i < (int)SysBtn.MaxBtnNum; ++i)
        {
            if (null != m_systemBtns[i])
                UIEventListener.Get(m_systemBtns[i], i).onClickIndex -= OnTriggerBtn;
        }

        if (m_pTopTextTipEffect != null)
        {
            m_pTopTextTipEffect.Delete();
            m_pTopTextTipEffect = null;
        }
        if (m_pReplaceEffect != null)
        {
            m_pReplaceEffect.Delete();
            m_pReplaceEffect = null;
        }
        if (m_pLearnEffect != null)
        {
            m_pLearnEffect.Delete();
            m_pLearnEffect = null;
        }
    }

    #endregion
}
