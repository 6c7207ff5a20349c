/*
 * Drives a servant (mercenary) panel: on Start it wires the tab buttons and starts a coroutine
 * that loads six tab prefabs one at a time. When the last one arrives it fills a grid with one
 * item per servant, picks a default servant and opens the starting tab. Clicking a tab hides every
 * sub-panel, creates the chosen one from its prefab on first use, and passes it the selected role
 * held in m_pRole. Server callbacks such as StarUpBack, JichengBack and FujiangShengPinBack update
 * role attributes and then call Refresh, which passes m_pRole again to whichever sub-panels are
 * active. The selected role is also mirrored into IcCommonUIManager fields, which Close clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcMercenaryPanelManage : MonoBehaviour
{
    /// <summary>
    /// Each value is also an index: into m_allButtons, into m_classifyPrefabs and m_PerfabPath for
    /// the six tabs, and the click index that TriggerButtonEvent receives. Values below EBT_Close
    /// are tabs; EBT_MaxNum only sizes the button array.
    /// </summary>
    private enum Button_Type
    {
        EBT_ShuXing = 0,
        EBT_ZhuangBei,
        EBT_JiNeng,
        EBT_ShengJi,
        EBT_ShengPin,
        EBT_JiCheng,
        EBT_Close,
        EBT_MaxNum,
    }
    private const int MAX_BUTTON_NUM = 7;
    private const int MAX_UP_BUTTON_NUM = 6;

    private IcBackContainerUI m_backContainerUI;

    [SerializeField]
    private IcFujiangInfo m_fuShuxingUI;

    private IcMercenarySkillUi m_IcMercenarySkillUi;
    private IcFujianglvlUp m_fujianglvlUpUI;
    private IcFuShengPinPlane m_fuShengPinUi;//佣兵升品面板
    private IcFuJiangJiCheng m_FujiangJiCheng;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[(int)Button_Type.EBT_MaxNum];
    /// <summary>
    /// Slot i is filled by EntityLoadedPrefabs for tab i; while it is still null, that tab's click
    /// creates no sub-panel.
    /// </summary>
    private GameObject[] m_classifyPrefabs = new GameObject[6];
    [SerializeField]
    private UISprite[] m_allButtonSprites = new UISprite[6];
    [SerializeField]
    private UILabel[] m_allButtonLabs = new UILabel[6];
    [SerializeField]
    private string m_selBgSpriteName = string.Empty;
    [SerializeField]
    private string m_norBgSpriteName = string.Empty;

    [SerializeField]
    private UISprite m_xuanzhongEffect;

    //佣兵Item
    private IcLoaderAsset m_fuJiangAsset = null;
    private IcFuheroItem m_fuheroItmePrefab = null;


    /// <summary>
    /// Read only by SetJiangItemPrefab; InitBaseInfo fetches the item prefab through its own
    /// literal path instead.
    /// </summary>
    public string FUHERO_PATH = "ui/window/mercenarypanel/FuHeroInfo.perfab";
    

    /// <summary>
    /// These six public paths are mapped by SetPrefabPath to tab keys 0 to 5 in the order they
    /// appear here.
    /// </summary>
    public string FUJIANG_SHUXING_PATH = "ui/window/mercenarypanel/FujiangShuxingPlane.perfab";
    public string FUJIANG_ZHUANGBEI_PATH = "ui/window/backpackpanel/backpackcontainer.prefab";
    public string FUJIANG_SKILL_PATH = "ui/window/mercenarypanel/FujiangShuxingPlane.perfab";
    public string FUJIANG_LVLUP_PATH = "ui/window/mercenarypanel/FuJinglvlUpPlane.perfab";
    public string FUJIANG_SHENGPIN_PATH = "ui/window/mercenarypanel/FujiangShuxingPlane.perfab";
    public string FUJIANG_JICHENG_PATH = "ui/window/mercenarypanel/FujiangJiCheng.perfab";

    /// <summary>
    /// Tab index to asset path, filled once by SetPrefabPath and read by SetPrefabsPanel.
    /// </summary>
    private Dictionary<int, string> m_PerfabPath = new Dictionary<int, string>();

    /// <summary>
    /// Index of the single load in flight, set before StartLoad so EntityLoadedPrefabs knows which
    /// m_classifyPrefabs slot to fill.
    /// </summary>
    private int m_iPrefabIndex;
    /// <summary>
    /// Load gate: true means no tab load is pending, so SetPrefabsPanel may start the next one;
    /// EntityLoadedPrefabs sets it back to true.
    /// </summary>
    private bool isFinishied = true;
    /// <summary>
    /// Makes InitBaseInfo run once, on the first completed load of slot 5.
    /// </summary>
    private bool m_bFirst = true;

    /// <summary>
    /// Registers an indexed click handler on each assigned button. Tab 4 is shown only when
    /// CGameWorld.m_FujiangShengpin is 1. Tab 5 is hidden when the ServantJiCheng activity is
    /// absent; when the activity exists but tab 4 is hidden, tab 5 moves to tab 4's position so no
    /// gap remains. Entries 4 and 5 must be assigned.
    /// </summary>
    private void InitButtons()
    {
        for (int i = 0; i < (int)Button_Type.EBT_MaxNum; ++i)
        {
            if ((null != m_allButtons[i]))
            {
                // The index passed here comes back as iIndex in TriggerButtonEvent; OnDestroy
                // removes the handler with the same index.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }

        bool show = CGameWorld.m_FujiangShengpin == 1 ? true : false;
        m_allButtons[4].SetActive(show);
        if (!IcOpActivityData.HasActivity(eOperatingActivity.ServantJiCheng))
        {
            m_allButtons[5].SetActive(false);
        }
        else if (!show)
        {
            m_allButtons[5].transform.localPosition = m_allButtons[4].transform.localPosition;
        }
    }
    /// <summary>
    /// Handles every button. Tabs restyle the bar, hide all sub-panels, then show and fill the
    /// chosen one with m_pRole. Close deletes the window.
    /// </summary>
    private void TriggerButtonEvent(GameObject go, int iIndex)
    {
        #region TabButton

        // Close (6) skips restyling and clearing, so only the six tabs change selection state.
        if (iIndex < (int)Button_Type.EBT_Close)
        {
            for (int i = 0; i < (int)Button_Type.EBT_Close; ++i)
            {
                if (null != m_allButtonSprites[i])
                {
                    m_allButtonSprites[i].spriteName = i == iIndex
                        ? m_selBgSpriteName
                        : m_norBgSpriteName;
                }

                if (null != m_allButtonLabs[i])
                {
                    m_allButtonLabs[i].color = i == iIndex
                        ? Color.white
                        : Color.gray;
                    // Example: clicking tab 2 makes label 2 white at size 24 and labels 0, 1, 3, 4
                    // and 5 gray at size 22.
                    m_allButtonLabs[i].fontSize = i == iIndex ? 24 : 22;
                }
            }

            // Hiding everything first leaves only the sub-panel activated below visible.
            ClearClassifyPanel();
        }

        #endregion

        // An index with no matching case does nothing beyond the restyling above.
        Button_Type type = (Button_Type)iIndex;
        switch (type)
        {
            case Button_Type.EBT_ShuXing:
                {
                    // With no selected role the tab returns here, and every sub-panel stays hidden
                    // after the clear.
                    if (null == m_pRole)
                    {
                        return;
                    }
                    // This sub-panel is a serialized reference, not created from
                    // m_classifyPrefabs, so slot 0's loaded prefab is not used here.
                    if (null != m_fuShuxingUI)
                    {
                        m_fuShuxingUI.gameObject.SetActive(true);
                        m_fuShuxingUI.GetFuShuXingInfo(m_pRole);
                    }

                }
                break;
            case Button_Type.EBT_ZhuangBei:
                {
                    if (null == m_pRole)
                    {
                        return;
                    }
                    // The panel is created only once, under m_classifyPanel; later clicks reuse
                    // it. If slot 1's prefab has not loaded yet, this click shows nothing.
                    if (null == m_backContainerUI
                        && null != m_classifyPrefabs[iIndex]
                        && null != m_classifyPanel)
                    {
                        GameObject goBackContainer =
                            CUtil.AddChild(m_classifyPanel, m_classifyPrefabs[iIndex], false);
                        if (null != goBackContainer)
                        {
                            // This panel is offset to (200, 15, 0); the other created panels sit
                            // at the origin.
                            goBackContainer.transform.localPosition = new Vector3(200, 15, 0);
                            m_backContainerUI =
                                goBackContainer.GetComponent<IcBackContainerUI>();
                        }
                    }
                    if (null != m_backContainerUI)
                    {
                        m_backContainerUI.gameObject.SetActive(true);
                        // Bag capacity comes from the role's ERA_MAX_BAG_SIZE attribute and is
                        // passed with the constant 6 to UpdateBackPack; Refresh repeats the same
                        // call.
                        int iPackSize = m_pRole.GetAttr((int)ERoleAttr.ERA_MAX_BAG_SIZE);
                        m_backContainerUI.UpdateBackPack(6, iPackSize);
                        m_backContainerUI.SetBContainerBg(true);
                    }
                }
                break;
            case Button_Type.EBT_JiNeng:
                {
                    if (null == m_pRole)
                    {
                        return;
                    }
                    if (null == m_IcMercenarySkillUi
                        && null != m_classifyPrefabs[iIndex]
                        && null != m_classifyPanel)
                    {
                        GameObject goSkillInfoPlane =
                            CUtil.AddChild(m_classifyPanel, m_classifyPrefabs[iIndex], false);
                        if (null != goSkillInfoPlane)
                        {
                            goSkillInfoPlane.transform.localPosition = Vector3.zero;
                            m_IcMercenarySkillUi =
                                goSkillInfoPlane.GetComponent<IcMercenarySkillUi>();
                            // On first creation Valuation runs here and again just below;
                            // GetComponent's result is used without a null check.
                            m_IcMercenarySkillUi.Valuation(m_pRole);
                        }
                    }
                    if (null != m_IcMercenarySkillUi)
                    {
                        m_IcMercenarySkillUi.gameObject.SetActive(true);
                        m_IcMercenarySkillUi.Valuation(m_pRole);
                    }
                }
                break;
            case Button_Type.EBT_ShengJi:
                {
                    if (null == m_pRole)
                    {
                        return;
                    }
                    // Same create-once pattern as the other tabs, using slot 3's prefab and
                    // IcFujianglvlUp.
                    if (null == m_fujianglvlUpUI
                        && null != m_classifyPrefabs[iIndex]
                        && null != m_classifyPanel)
                    {
                        GameObject oRoleLvlPlane =
                            CUtil.AddChild(m_classifyPanel, m_classifyPrefabs[iIndex], false);
                        if (null != oRoleLvlPlane)
                        {
                            oRoleLvlPlane.transform.localPosition = Vector3.zero;
                            m_fujianglvlUpUI =
                                oRoleLvlPlane.GetComponent<IcFujianglvlUp>();
                            m_fujianglvlUpUI.GetRoleLvlInfo(m_pRole);
                        }
                    }
                    if (null != m_fujianglvlUpUI)
                    {
                        m_fujianglvlUpUI.gameObject.SetActive(true);
                        m_fujianglvlUpUI.GetRoleLvlInfo(m_pRole);
                    }
                }
                break;
            case Button_Type.EBT_ShengPin:
                {
                    if (null == m_pRole)
                    {
                        return;
                    }
                    // Same create-once pattern, using slot 4's prefab and IcFuShengPinPlane.
                    if (null == m_fuShengPinUi
                        && null != m_classifyPrefabs[iIndex]
                        && null != m_classifyPanel)
                    {
                        GameObject oRolePinZhi =
                            CUtil.AddChild(m_classifyPanel, m_classifyPrefabs[iIndex], false);
                        if (null != oRolePinZhi)
                        {
                            oRolePinZhi.transform.localPosition = Vector3.zero;
                            m_fuShengPinUi =
                                oRolePinZhi.GetComponent<IcFuShengPinPlane>();
                            m_fuShengPinUi.GetRolePinZhiInfo(m_pRole);
                        }
                    }
                    if (null != m_fuShengPinUi)
                    {
                        m_fuShengPinUi.gameObject.SetActive(true);
                        m_fuShengPinUi.GetRolePinZhiInfo(m_pRole);
                    }
                }
                break;
            case Button_Type.EBT_JiCheng://佣兵继承
                {
                    if (null == m_pRole)
                    {
                        return;
                    }
                    // Same create-once pattern, using slot 5's prefab and IcFuJiangJiCheng.
                    if (null == m_FujiangJiCheng
                        && null != m_classifyPrefabs[iIndex]
                        && null != m_classifyPanel)
                    {
                        GameObject oRoleJiCheng =
                            CUtil.AddChild(m_classifyPanel, m_classifyPrefabs[iIndex], false);
                        if (null != oRoleJiCheng)
                        {
                            oRoleJiCheng.transform.localPosition = Vector3.zero;
                            m_FujiangJiCheng =
                                oRoleJiCheng.GetComponent<IcFuJiangJiCheng>();
                            m_FujiangJiCheng.GetJiChengRole(m_pRole);
                        }
                    }
                    if (null != m_FujiangJiCheng)
                    {
                        m_FujiangJiCheng.gameObject.SetActive(true);
                        m_FujiangJiCheng.GetJiChengRole(m_pRole);
                    }
                }
                break;
            case Button_Type.EBT_Close:
                {
                    // Deletes the window through the manager and clears both manager role
                    // references that InitBaseInfo and CallbackFujiang set.
                    IcCommonUIManager.Instance.DeleteWindow("mercenarypanel",true);
                    IcCommonUIManager.Instance.m_itemInfoRole = null;
                    IcCommonUIManager.Instance.m_czRecordRole = null;
                }
                break;
        }
    }

    /// <summary>
    /// Hides all six sub-panels that exist; panels not created yet are skipped. Nothing is
    /// destroyed, so a later tab click reactivates the same instance.
    /// </summary>
    private void ClearClassifyPanel()
    {
        if (null != m_backContainerUI)
        {
            m_backContainerUI.gameObject.SetActive(false);
        }
        if (null != m_fuShuxingUI)
        {
            m_fuShuxingUI.gameObject.SetActive(false);
        }

        if (null != m_fujianglvlUpUI)
        {
            m_fujianglvlUpUI.gameObject.SetActive(false);
        }
        if (null != m_IcMercenarySkillUi)
        {
            m_IcMercenarySkillUi.gameObject.SetActive(false);
        }
        if (null != m_fuShengPinUi)
        {
            m_fuShengPinUi.gameObject.SetActive(false);
        }
        if (null != m_FujiangJiCheng)
        {
            m_FujiangJiCheng.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Star-up reply. The packet is read in this order: sbyte result, int servant data id, sbyte
    /// star count, short skill id. A non-OK result shows its message and stops; an unknown servant
    /// stops before the star count is read.
    /// </summary>
    public void StarUpBack(CG_CmdPacket pPacket)
    {
        EToClientMsg eReply = (EToClientMsg)pPacket.ReadSByte();
        if (eReply != EToClientMsg.Msg_Sys_OK)
        {
            Language.ShowToClientMsg(eReply);
            return;
        }
  
        int roledataid = pPacket.ReadInt();
        // The servant is found by data id among the main role's servants, not taken from m_pRole;
        // on success it becomes m_pRole below.
        IcRole role = CGameWorld.MainRole().GetServantByDataId(roledataid);


        if (role == null)
        {
            return;
        }
        sbyte starcount = pPacket.ReadSByte();
        //添加显示属性加成
        for (int i = 0; i < 4; i++)
        {
            // Takes a snapshot of four counted attributes before the new star is set. After the
            // packet is read, each slot becomes new minus old. For example, an attack of 120
            // before and 150 after gives 30.
            m_addAttr[i] = role.GetValidAttr(CRoleDefine.g_iCountAttrIndex[i]);
        }
        
        // The star count is stored in ERA_LEVEL. CountAttr must run before GetZhanLi and before
        // the second attribute pass, so both read recomputed values.
        role.SetAttr((int)ERoleAttr.ERA_LEVEL, starcount);
        role.CountAttr();
        int rolefight = role.GetZhanLi();


        IcCommonUIManager.Instance.TaskStateUI.SetZhanLiUp(rolefight);
        IcCommonUIManager.Instance.TaskStateUI.RoleZhanLi = rolefight;

        // A positive skill id that the skill manager knows pushes a "FormatAdvanceSuccess" message
        // with the servant's bracketed name and the skill name; zero, negative or unknown ids push
        // nothing.
        int iSkillDataId = pPacket.ReadShort();
        if (iSkillDataId > 0)
        {
            CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iSkillDataId);
            if (pSkill != null)
            {
                IcMessageQueue.PushMessage(
                                    string.Format(
                                        Language.Get("FormatAdvanceSuccess"), 
                                        role.BracketsName, 
                                        pSkill.GetName())
                                    );
            }
        }

        for (int i = 0; i < 4; i++)
        {
            m_addAttr[i] = role.GetValidAttr(CRoleDefine.g_iCountAttrIndex[i]) - m_addAttr[i];
        }
        //加载属性成功动画
        m_pRole = role;
        Refresh();

        // Both manager fields are set before AddWindow opens "UiPetUp".
        IcCommonUIManager.Instance.m_ePetUpType = IcPetUpShow.EUpType.starup;
        IcCommonUIManager.Instance.m_pPetUpRole = role;
        //add ui
        CGameWorld.GetUIManager().AddWindow("UiPetUp", 0, true);
    }

    /// <summary>
    /// Level-up reply: just redraws the header and the active sub-panels for the current selection.
    /// </summary>
    public void FujianglvlUpBack()
    {
        Refresh();
    }

    /// <summary>
    /// A negative index is ignored. Otherwise the value is cast to FightBtn_Type, stored in the
    /// static IcFujiangInfo.NowType, and the attribute panel relabels its fight button.
    /// </summary>
    public void FujiangShuxingFightBtnBack(int index)
    {
        if (index <0)
        {
            return;
        }

        if (null != m_fuShuxingUI)
        {
            IcFujiangInfo.NowType=(FightBtn_Type)index;
            m_fuShuxingUI.ShowFightBtnLabel();
        }

    }

    /// <summary>
    /// Quality-up reply. A negative quality is ignored. The new quality goes into ERA_QUALITY on
    /// the servant found by iDataId, followed by CountAttr; the combat power pushed to TaskStateUI
    /// and the panel refresh both read m_pRole, the selected servant.
    /// </summary>
    public void FujiangShengPinBack(int iDataId, int iquality)
    {
        if (iquality<0)
        {
            return;
        }
        IcRole role = CGameWorld.MainRole().GetServantByDataId(iDataId);

        if (role==null)
        {
            return;
        }
        role.SetAttr((int)ERoleAttr.ERA_QUALITY, iquality);
        role.CountAttr();

        int iZhanli=m_pRole.GetZhanLi();
        IcCommonUIManager.Instance.TaskStateUI.SetZhanLiUp(iZhanli);
        IcCommonUIManager.Instance.TaskStateUI.RoleZhanLi = iZhanli;

        if (null!=m_fuShengPinUi)
        {
            m_fuShengPinUi.GetRolePinZhiInfo(m_pRole);
        }


    }

    /// <summary>
    /// After a skill book purchase, only the skill panel, if it exists, updates its count display.
    /// </summary>
    public void BuySkillBookBack()
    {
        if (null != m_IcMercenarySkillUi)
        {
            m_IcMercenarySkillUi.ShonNum();
        }
    }

    //继承回调
    public void JichengBack(int idataid, int iDoType)
    {
        // The effect plays before the servant lookup, so it runs even when idataid matches no
        // servant.
        if (null != m_FujiangJiCheng)
        {
            m_FujiangJiCheng.ShowEffect();
        }

        // iDoType 1 sets ERA_BACK_PACK_RESTRICT to 1 and ERA_PROPERTY_POINT to 0; 2 sets ERA_LEVEL
        // to 1; 3 does both. Any other value changes no attribute, but CountAttr and Refresh still
        // run.
        IcRole role = CGameWorld.MainRole().GetServantByDataId(idataid);
        if (role == null)
        {
            return;
        }
        //设置已继承属性
        if (iDoType == 1)
        {
            role.SetAttr((int)ERoleAttr.ERA_BACK_PACK_RESTRICT, 1);
            role.SetAttr((int)ERoleAttr.ERA_PROPERTY_POINT, 0);
        }
        else if (iDoType == 2)
        {
            role.SetAttr((int)ERoleAttr.ERA_LEVEL, 1);
        }
        else if (iDoType == 3)
        {
            role.SetAttr((int)ERoleAttr.ERA_BACK_PACK_RESTRICT, 1);
            role.SetAttr((int)ERoleAttr.ERA_PROPERTY_POINT, 0);
            role.SetAttr((int)ERoleAttr.ERA_LEVEL, 1);

        }
        role.CountAttr();
        Refresh();
    }

    /// <summary>
    /// Redraws the header, then passes m_pRole to each sub-panel that exists and is active. Hidden
    /// panels are skipped and get fresh data when their tab is next clicked. Does nothing without a
    /// selected role.
    /// </summary>
    public void Refresh()
    {
        if (null == m_pRole)
        {
            return;
        }

        ShowFujiangInfo();

        if (null!=m_fuShuxingUI && m_fuShuxingUI.gameObject.activeSelf)
        {
            m_fuShuxingUI.GetFuShuXingInfo(m_pRole);
        }

        if (null != m_fujianglvlUpUI && m_fujianglvlUpUI.gameObject.activeSelf)
        {
            m_fujianglvlUpUI.GetRoleLvlInfo(m_pRole);
        }

        if (null != m_IcMercenarySkillUi && m_IcMercenarySkillUi.gameObject.activeSelf)
        {
            m_IcMercenarySkillUi.Valuation(m_pRole);
        }

        if (null != m_fuShengPinUi && m_fuShengPinUi.gameObject.activeSelf)
        {
            m_fuShengPinUi.GetRolePinZhiInfo(m_pRole);
        }

        if (null != m_FujiangJiCheng && m_FujiangJiCheng.gameObject.activeSelf)
        {
            m_FujiangJiCheng.GetJiChengRole(m_pRole);
        }

        if (null != m_backContainerUI && m_backContainerUI.gameObject.activeSelf)
        {
            int iPackSize = m_pRole.GetAttr((int)ERoleAttr.ERA_MAX_BAG_SIZE);
            m_backContainerUI.UpdateBackPack(6, iPackSize);
            m_backContainerUI.SetBContainerBg(true);
        }
    }

    /// <summary>
    /// Adds a low-priority IcLoaderAsset to this object for FUHERO_PATH, with EntityLoadedFuJiang
    /// as its callback.
    /// </summary>
    private void SetJiangItemPrefab()
    {
        m_fuJiangAsset = gameObject.AddComponent<IcLoaderAsset>();
        m_fuJiangAsset.loadLowPriority = true;
        m_fuJiangAsset.SetAssetPath(FUHERO_PATH, "prefab", null);
        m_fuJiangAsset.SetLoadedCallback(this.EntityLoadedFuJiang);
        m_fuJiangAsset.StartLoad();
    }

    /// <summary>
    /// Caches the IcFuheroItem component of the loaded prefab; a null asset leaves
    /// m_fuheroItmePrefab unchanged.
    /// </summary>
    private void EntityLoadedFuJiang(UnityEngine.Object asset)
    {
        if (null == asset)
        {
            return;
        }
        GameObject go = asset as GameObject;
        m_fuheroItmePrefab = go.GetComponent<IcFuheroItem>();
        if (null == m_fuheroItmePrefab)
        {
            return;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this must run only once per instance; Start
    /// calls it once.
    /// </summary>
    private void SetPrefabPath()
    {
        m_PerfabPath.Add(0, FUJIANG_SHUXING_PATH);
        m_PerfabPath.Add(1, FUJIANG_ZHUANGBEI_PATH);
        m_PerfabPath.Add(2, FUJIANG_SKILL_PATH);
        m_PerfabPath.Add(3, FUJIANG_LVLUP_PATH);
        m_PerfabPath.Add(4, FUJIANG_SHENGPIN_PATH);
        m_PerfabPath.Add(5, FUJIANG_JICHENG_PATH);
    }

    /// <summary>
    /// Loads tab prefabs 0 to 5 strictly one after another. Each pass starts a load only while
    /// isFinishied is true, clears the gate and advances index; the coroutine then yields each
    /// frame until EntityLoadedPrefabs sets the gate again. Trace: when load 5 starts, index
    /// becomes 6, the check below bumps it to 7, and the coroutine ends without waiting for that
    /// last load.
    /// </summary>
    private IEnumerator SetPrefabsPanel()
    {
        int index = 0;
        while (index < 6)
        {
            while (isFinishied)
            {
                string path = null;
                if (m_PerfabPath.TryGetValue(index, out path))
                {
                    isFinishied = false;

                    // Each load adds another IcLoaderAsset component to m_classifyPanel, six in
                    // total, so m_classifyPanel must be assigned before Start.
                    IcLoaderAsset temp = m_classifyPanel.AddComponent<IcLoaderAsset>();
                    if (temp != null)
                    {
                        m_iPrefabIndex = index;
                        temp.loadLowPriority = true;
                        temp.SetAssetPath(path, "prefab", null);
                        temp.SetLoadedCallback(this.EntityLoadedPrefabs);
                        temp.StartLoad(); 
                        index++;
                    }
                }
                // Ends both loops after the last load is requested: the gate stays false for the
                // inner loop, and 7 fails the outer test.
                if (index == 6)
                {
                    isFinishied = false;
                    index++;
                }
                yield return 0;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Stores the asset in the slot recorded when the load started (null if the asset is not a
    /// GameObject), then reopens the gate. Because loads run in order, slot 5 is the last, so
    /// InitBaseInfo waits for all six.
    /// </summary>
    private void EntityLoadedPrefabs(UnityEngine.Object asset)
    {
        m_classifyPrefabs[m_iPrefabIndex] = asset as GameObject;
        
        isFinishied = true;

        if (m_bFirst && m_iPrefabIndex==5)
        {
            m_bFirst = false;
            InitBaseInfo();
        }
    }

    /// <summary>
    /// Passes an HP update on only while the attribute panel is visible; SetExp does the same for
    /// experience.
    /// </summary>
    public void setHp()
    {
        if (null!=m_fuShuxingUI && m_fuShuxingUI.gameObject.activeSelf)
        {
            m_fuShuxingUI.SetHp();
        }
    }
    public void SetExp()
    {
        if (null != m_fuShuxingUI && m_fuShuxingUI.gameObject.activeSelf)
        {
            m_fuShuxingUI.SetExp();
        }
    }

    /// <summary>
    /// StartCoroutine runs SetPrefabsPanel up to its first yield right away, so load 0 begins
    /// inside Start. The panel also registers itself with IcCommonUIManager here; OnDestroy clears
    /// it.
    /// </summary>
    void Start()
    {
        InitButtons();
        SetPrefabPath();
        StartCoroutine(SetPrefabsPanel());

        InitLabs();

        Setpic();

        // Update calls SetMoney only when this regulator's IsReady returns true, not on every
        // frame.
        m_regulator = new IcRegulator(1.0f);

        IcCommonUIManager.Instance.MerCenaryPanelManage = this;
    }

    /// <summary>
    /// Each label text comes from a Language key; index order matches Button_Type.
    /// </summary>
    private void InitLabs()
    {
        m_allButtonLabs[0].text = Language.Get("Hero_Property");
        m_allButtonLabs[1].text = Language.Get("Hero_Equip");
        m_allButtonLabs[2].text = Language.Get("Hero_Skill");
        m_allButtonLabs[3].text = Language.Get("Hero_LvlelUp");
        m_allButtonLabs[4].text = Language.Get("Hero_PinzhiUp");
        m_allButtonLabs[5].text = Language.Get("Text_Inherit");
    }

    /// <summary>
    /// Picks the tab to open from the manager's gotoTarget. -1 opens tab 0 and 401 opens tab 3; any
    /// other value is used directly as a button index, so 6 would run Close. Afterwards gotoTarget
    /// is reset to EMD_None, so a later call reads EMD_None.
    /// </summary>
    private void InitTriggers()
    {
        int iTarget = (int)IcCommonUIManager.Instance.gotoTarget;
        if (iTarget == -1)
        {
            iTarget = 0;
        }
        else if (iTarget == 401) //佣兵升级
        {
            iTarget = 3;
        }
        GameObject go = m_allButtons[iTarget];
        if (null != go)
        {
            TriggerButtonEvent(go, iTarget);
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }
    [SerializeField]
    private UITexture m_roleBg;

    private bool m_bloadingBgUpdate = false;
    /// <summary>
    /// Loads the background "uipic/Servant/bg_015" into m_roleBg and fixes its size at 404 by 520.
    /// GetTmpPic's result is kept for OnDestroy.
    /// </summary>
    private void Setpic()
    {

        string path = string.Format("uipic/Servant/{0}", "bg_015");

        m_bloadingBgUpdate = MyTxtResources.GetTmpPic(path, m_roleBg);

        m_roleBg.height = 520;
        m_roleBg.width = 404;
    }
    /// <summary>
    /// Destroys the model show, then unloads the background texture only when GetTmpPic returned
    /// false. It detaches the click handlers with the same indices used in InitButtons and
    /// unregisters the panel from the manager.
    /// </summary>
    void OnDestroy()
    {
        ClearRoleShow();
        if (null != m_roleBg)
        {
            if(!m_bloadingBgUpdate)
                Resources.UnloadAsset(m_roleBg.mainTexture);
            m_roleBg.mainTexture = null;
            m_roleBg = null;
        }
        for (int i = 0; i < (int)Button_Type.EBT_MaxNum; ++i)
        {
            if ((null != m_allButtons[i]))
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }

        m_oallSerVant = null;
        m_oAllFuhero = null;
        IcCommonUIManager.Instance.MerCenaryPanelManage = null;

    }
    //抽屉面板
    [SerializeField]
    private GameObject m_classifyPanel;

    private bool bFirstLoad;

    #region 主界面名及金钱更新
    /// <summary>
    /// 暂存武将的-供武将位置显示摆放
    /// </summary>
    private List<IcRole> m_oallSerVant = new List<IcRole>();
    /// <summary>
    /// One entry per non-null servant, added in InitBaseInfo; ShowFujiangInfo redraws them by
    /// index.
    /// </summary>
    private List<IcFuheroItem> m_oAllFuhero = new List<IcFuheroItem>();

    [SerializeField]
    private UILabel m_Money;
    [SerializeField]
    private UILabel m_Zhuanshi;

    /// <summary>
    /// Money and the VIP currency are formatted with CRoleDefine.GetNumBySeparator.
    /// </summary>
    private void SetMoney()
    {
        m_Money.text = CRoleDefine.GetNumBySeparator(CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money));
        m_Zhuanshi.text = CRoleDefine.GetNumBySeparator(CGameWorld.MainRole().GetVipMoney());
    }

    private IcRegulator m_regulator;
    private void Update()
    {
        if (null != m_regulator && m_regulator.IsReady())
        {
            SetMoney();
        }
    }
    #endregion

    /// <summary>
    /// Write-only and null-safe: setting it does nothing when the label is unassigned; RoleFight
    /// works the same way.
    /// </summary>
    private string RoleName
    {
        set { if (null != m_roleName) m_roleName.text = value; }
    }
    [SerializeField]
    UILabel m_roleName;
    private string RoleFight
    {
        set { if (null != m_roleFight) m_roleFight.text = value; }
    }
    [SerializeField]
    UILabel m_roleFight;
    //佣兵升品计算时的时候附加的属性
    private int[] m_addAttr = new int[4];

    /// <summary>
    /// Draws the selected servant's ERA_LEVEL value as stars in ShowFujiangInfo.
    /// </summary>
    public Cstars m_Star;
    /// <summary>
    /// The selected servant that every tab and callback works on; set by InitBaseInfo,
    /// CallbackFujiang and StarUpBack, and null until one is chosen.
    /// </summary>
    private IcRole m_pRole;
    [SerializeField]
    private GameObject m_gird;
    [SerializeField]
    private IcModelView m_modeView;
    private IcRoleShow m_roleShow;
    /*
     * 初始化武将信息
     */
    private void InitBaseInfo()
    {
        // Runs once after every tab prefab has loaded. It returns early without a grid or item
        // prefab, or if the servant list is null. It then rebuilds the grid with one item per
        // non-null servant, each wired to CallbackFujiang.
        GameObject go = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/mercenarypanel/FuHeroInfo.prefab");
        if (null != go)
        {
            m_fuheroItmePrefab = go.GetComponent<IcFuheroItem>();
        }
        if (null == m_gird||null==m_fuheroItmePrefab)
        {
            return;
        }
        IcLog.Log("IninBassInfoOk");
        m_oallSerVant = CGameWorld.MainRole().GetServantList(true);
        if (null == m_oallSerVant)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_gird);
        int icount = m_oallSerVant.Count;
        for (int i = 0; i < icount; i++)
        {
            if (null == m_oallSerVant[i])
            {
                continue;
            }
            GameObject fuheroitemtemp = CUtil.AddChild(m_gird, m_fuheroItmePrefab.gameObject, false);
            if (null != fuheroitemtemp)
            {
                IcFuheroItem fuheroitem = fuheroitemtemp.GetComponent<IcFuheroItem>();
                if (null != fuheroitem)
                {
                    IcRole role = m_oallSerVant[i];
                    if (role != null)
                    {
                        fuheroitem.ShowFujiangInfo(role,true);
                        fuheroitem.AddIcFuheroItemCallBack(this.CallbackFujiang);


                        // 第一次进来默认一个武将选中

                        m_oAllFuhero.Add(fuheroitem);
                    }
                    // Default selection: with fight servants, every item whose type id equals the
                    // first fight servant's is selected, and m_pRole becomes that fight servant
                    // object, so the last match wins. Without fight servants, only index 0 is
                    // selected, so a null first entry leaves nothing selected.
                    if (CGameWorld.MainRole().m_fightServants.Count > 0)
                    {
                        if (role.GetTypeId() == CGameWorld.MainRole().m_fightServants[0].GetTypeId())
                        {
                            m_pRole = CGameWorld.MainRole().m_fightServants[0];
                            IcCommonUIManager.Instance.m_itemInfoRole = m_pRole;
                            IcCommonUIManager.Instance.m_czRecordRole = m_pRole;
                            this.CallbackFujiang(fuheroitem);
                        }
                    }
                    else
                    {
                        if (i == 0)
                        {
                            m_pRole = role;
                            IcCommonUIManager.Instance.m_itemInfoRole = m_pRole;
                            IcCommonUIManager.Instance.m_czRecordRole = m_pRole;
                            this.CallbackFujiang(fuheroitem);
                        }
                    }

                    
                }
            }
        }

        // The grid is enabled only after all items are added, so it lays them out in one pass.
        if (null != m_gird)
        {
            UIGrid uigrid = m_gird.GetComponent<UIGrid>();
            if (null!=uigrid)
            {
                uigrid.enabled = true;
            }
        }
        // Draws the header with a model rebuild, then opens the tab from InitTriggers, which needs
        // m_pRole to show content.
        ShowFujiangInfo(true);
        InitTriggers();
    }

    /// <summary>
    /// Redraws the name, combat power, stars, every servant item and the equipment for m_pRole.
    /// Quality below 0 counts as 0. Example: a quality of 3 shows the name followed by a colored
    /// "+3"; a quality of 0 shows the name alone. Each item i is redrawn with entry i of a freshly
    /// fetched servant list. The 3D model is rebuilt only when isChangeModel is true.
    /// </summary>
    private void ShowFujiangInfo(bool isChangeModel = false)
    {
        if (null == m_pRole)
        {
            return;
        }

        int ilevel = m_pRole.GetAttr((int)ERoleAttr.ERA_QUALITY);
        if (ilevel < 0)
        {
            ilevel = 0;
        }
        if (ilevel == 0)
        {   RoleName = string.Format("{0}", m_pRole.GetName());}
        else
        {
            RoleName = string.Format("{0}{1}", m_pRole.GetName(), GetColStr("+" + ilevel));
        }

        RoleFight = string.Format("{0} {1}",GetXitongColStr(Language.Get("ZhanLi") + "："), m_pRole.GetZhanLi());
        IcCommonUIManager.Instance.TaskStateUI.RoleZhanLi = m_pRole.GetZhanLi();

        int iStarlevel = m_pRole.GetAttr((int)ERoleAttr.ERA_LEVEL);
        m_Star.ShowStars(iStarlevel);

        for (int i = 0; i < m_oAllFuhero.Count; i++)
        {
            m_oAllFuhero[i].ShowFujiangInfo(CGameWorld.MainRole().GetServantList(true)[i],true);
        }
        if (isChangeModel)
        {
            SetModeView();
        }

        ShowRoleEquip();
    }

    private string GetColStr(string str)
    {
        // Blue text color built from the 0 to 255 components 75, 164 and 227.
        return IcColorDB.GetColorFormatStr(new Color(75.0f / 255.0f, 164.0f / 255.0f, 227.0f / 255.0f), str);
    }

    private string GetXitongColStr(string str)
    {
        // Tan text color for the combat power label prefix, from components 206, 173 and 137.
        return IcColorDB.GetColorFormatStr(new Color(206f / 255.0f, 173f / 255.0f, 137f / 255.0f), str);
    }
    /// <summary>
    /// Servant item click. For an item carrying a role, it moves the highlight onto the item and
    /// toggles it off and on, updates m_pRole and the manager references, refreshes the level-up
    /// prompt, and rebuilds the header with the model. Refresh runs even when the item has no role.
    /// </summary>
    private void CallbackFujiang(IcFuheroItem fujiangInfo)
    {
        if (null != fujiangInfo)
        {
            if (fujiangInfo.m_fujiangInfo != null)
            {
                m_xuanzhongEffect.gameObject.SetActive(false);
                m_pRole = fujiangInfo.m_fujiangInfo;
                m_xuanzhongEffect.transform.parent = fujiangInfo.transform;
                m_xuanzhongEffect.transform.position = fujiangInfo.transform.position;
                m_xuanzhongEffect.gameObject.SetActive(true);
                IcCommonUIManager.Instance.m_itemInfoRole = m_pRole;
                IcCommonUIManager.Instance.m_czRecordRole = m_pRole;
                IcCommonUIManager.Instance.CityHandUIManage.SetPromptStatus(Prompt.Prompt_ServantLvl,
                    IcCommonUIManager.Instance.CityHandUIManage.bServantLvlUp(m_pRole));
                ShowFujiangInfo(true);
            }
            Refresh();
        }
    }

    /// <summary>
    /// Skips the rebuild when the current show already references m_pRole. Otherwise it destroys
    /// the old show before creating a new one.
    /// </summary>
    private void SetModeView()
    {
        if (m_roleShow != null && m_roleShow.GetReferenceRole() == m_pRole)
        {
            return;
        }

        ClearRoleShow();
        // 为武将描述使用 
        if (m_pRole.GetTypeId() == 1274 || m_pRole.GetTypeId() == 1374)
        {
            int index = UnityEngine.Random.Range(0, 2);
            IcRole temp = null;
            if (index == 0)
            {
                temp = CGameWorld.GetRoleManager().CreateRole(1274, 0);
            }
            else
            {
                temp = CGameWorld.GetRoleManager().CreateRole(1374, 0);
            }
            CreateRoleShow(temp);
            return;
        }
        CreateRoleShow(m_pRole);
    }

    /// <summary>
    /// RefreshView receives the show even when CreateRoleShow returns null; CreateRole runs only
    /// for a non-null show.
    /// </summary>
    private void CreateRoleShow(IcRole role)
    {
        if (null == m_modeView || null == role)
        {
            return;
        }
        m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, (int)ShowType.WINDOW);
        m_modeView.RefreshView(m_roleShow);
        if (m_roleShow != null)
        {
            m_roleShow.CreateRole();
        }
    }

    /// <summary>
    /// Returns the show to the show manager and drops the reference, so SetModeView's same-role
    /// check fails and a new show is built next time.
    /// </summary>
    private void ClearRoleShow()
    {
        if (m_roleShow != null)
        {
            CGameWorld.GetShowManager().DestroyRoleShow(m_roleShow);
            m_roleShow = null;
        }
    }

    #region 显示武将装备
    [SerializeField]
    private GameObject m_roleEquips;
    private GameObject m_templateSlot;
    /// <summary>
    /// One slot per equipment position; slots are created on the first ShowRoleEquip and reused
    /// afterward.
    /// </summary>
    private IcSlot[] m_temporaryItems = new IcSlot[(int)ESlotMax.CS_PET_PACK_SIZE];
    /// <summary>
    /// Fills the equipment slots for m_pRole. The slot template is fetched once from the manager's
    /// async prefab cache; if it is still missing, or no role or container is set, nothing is
    /// drawn.
    /// </summary>
    public void ShowRoleEquip()
    {
        if (null == m_templateSlot)
        {
            m_templateSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }

        if (null == m_pRole || null == m_roleEquips || null == m_templateSlot)
        {
            return;
        }

        CIsEquipmentBox pEquip = m_pRole.GetEquipBox();

        GameObject go = null;
        IcSlot itemSlot = null;
        CIsObject pRole = null;

        // The first half of the slots stack in a left column, the rest in a right column at x 284,
        // in reverse order. For example, with p of 6, slots 0, 1 and 2 get y 0, 84 and 168, and
        // slots 3, 4 and 5 get y 168, 84 and 0 at x 284.
        for (int p = (int)ESlotMax.CS_PET_PACK_SIZE, i = 0; i < p; i++)
        {
            itemSlot = m_temporaryItems[i];
            if (null == itemSlot)
            {
                go = CUtil.AddChild(m_roleEquips, m_templateSlot, false);
                if (i < p / 2)
                {
                    go.transform.localPosition = new Vector3(0, i * 84);
                }
                else
                {
                    go.transform.localPosition = new Vector3(284, (p - 1 - i) * 84);
                }
                itemSlot = go.GetComponent<IcSlot>();
                if (null != itemSlot)
                {
                    m_temporaryItems[i] = itemSlot;
                }
            }
            if (null != itemSlot)
            {
                // Without an equipment box, each slot is emptied and shows its position's static
                // picture.
                if (pEquip == null)
                {
                    itemSlot.ServedObj = null;
                    itemSlot.SetStaticPic(i);
                    continue;
                }
                pRole = pEquip.m_PetItem[i];
                if (pRole != null)
                {
                    itemSlot.ServedObj = pRole;
                    itemSlot.m_isFunction = true;
                    if (pRole != null)
                    {
                       itemSlot.Index = i;
                    }

                    //佣兵经验提示———获得佣兵经验
                    if (0 == i)
                    {
                        // Only slot 0 drives m_Remind. Its item needs an EAT_Star value of 6, or
                        // the reminder is parked at x 9999 and the slot's remaining checks are
                        // skipped.
                        int iType = pRole.m_oData.GetAttr((int)EAttrType.EAT_Star);
                        if (6 != iType)
                        {
                            m_Remind.transform.localPosition = new Vector3(9999f, -65f, 0);
                            continue;
                        }
                        //佣兵等级
                        int ilevel = pRole.m_oData.GetAttr((int)EAttrType.EAT_Lvl);
                        // Only levels 0 to 19 reach the lookup; any other level leaves m_Remind
                        // where it was.
                        if (ilevel < 0 || ilevel >= 20)
                        {
                            continue;
                        }
                        //经验值
                        int iExp = pRole.m_oData.GetAttr((int)EAttrType.EAT_ChengZhangLvl);
                        //下一级
                        int iNextExp = CGameWorld.GetItemManager().g_iChengZhangExp[ilevel];
                        // Example: an experience of 500 against a threshold of 400 places the
                        // reminder at (-389, -68); 300 parks it at x 9999.
                        if (iExp >= iNextExp)
                        {
                            m_Remind.transform.localPosition = new Vector3(-389,-68,0);
                        }
                        else
                        {
                            m_Remind.transform.localPosition = new Vector3(9999f, -65f, 0);
                        }
                    }
                }
                else
                {
                    // An empty slot 0 parks the reminder, since there is no item to check.
                    if (i == 0)
                    {
                        m_Remind.transform.localPosition = new Vector3(9999f, -65f, 0);
                    }
                    itemSlot.ServedObj = null;
                    itemSlot.SetStaticPic(i);
                }
            }
        }
    }

    //佣兵可升级提示
    [SerializeField]
    private GameObject m_Remind;
    #endregion
}
