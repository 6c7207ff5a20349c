/*
 * Runs a Unity UI panel that lists festival activities and shows the details of the selected one.
 * Awake registers the panel with IcCommonUIManager. Start builds one button per open activity and
 * selects the first one; that selection fills m_pdata, which the detail view and the Go button
 * both read. After that, Start sets the labels and background pictures and begins a delayed
 * effect. Picking an activity shows one of two views: a login-day reward grid, or a description
 * with a remaining count, an open level and up to five reward slots. OnDestroy releases the loaded
 * textures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 节日活动面板
/// </summary>
public class IcAllJieRiActivePlane : MonoBehaviour
{
    const int MAX_ITEM_NUM = 100000;
    public GameObject m_FirstPlaneModel;
    public UIGrid m_table;
    public UIGrid m_grid;

    [SerializeField]
    GameObject m_close;
    [SerializeField]
    GameObject m_GoBtn;
    [SerializeField]
    UILabel m_RenwuName;
    [SerializeField]
    UILabel m_miaosu;
    [SerializeField]
    UILabel m_ZuidaCengsu;
    [SerializeField]
    UILabel m_Kaifanglvl;
    [SerializeField]
    GameObject m_TeshuAwarObj;
    /// <summary>
    /// Holds the selected activity. ButtonClick overwrites it on every selection, and
    /// ShowActiveInfo and GobtnClick read it instead of their own argument.
    /// </summary>
    [SerializeField]
    StJieRiActive m_pdata;

    [SerializeField]
    GameObject m_otherActivePanel;//礼包活动企划
    [SerializeField]
    GameObject m_LoadActivePanel;//7日登陆活动企划
    [SerializeField]
    IcIndividualWelfare m_model;//7日登陆活动企划
    [SerializeField]
    UIGrid m_LoadGrid;//7日登陆活动企划
    /// <summary>
    /// Assigned only in WaitTime, so in the shown code it is still null when that coroutine first
    /// checks it.
    /// </summary>
    IcEffectFixPosition m_pEffect = null;//一键达成特效
    [SerializeField]
    GameObject m_EffectParent;//一键达成特效父节点

    private int m_index;

    [SerializeField]
    UITexture m_topBgTex;
    /// <summary>
    /// Stores the result of MyTxtResources.GetTmpPic. OnDestroy unloads the texture only when this
    /// is false, and the same holds for the two flags below.
    /// </summary>
    bool m_bloadingBgUpdate;

    [SerializeField]
    UITexture m_NameTex;
    bool m_bloadName;

    [SerializeField]
    UITexture m_bgdiTex;
    bool m_bloaddi;

    [SerializeField]
    UILabel m_AwardLab;
    [SerializeField]
    UILabel m_GoLab;
    /// <summary>
    /// Kept only when the login-day view is shown, so that Refresh can redraw that view later.
    /// </summary>
    StJieRiActive m_pJieriActiveData;

    /// <summary>
    /// A button's position in this list is also the index its click listener reports to
    /// ButtonClick.
    /// </summary>
    List<CbuttonInfo> m_oCbuttonlist = new List<CbuttonInfo>();
    /// <summary>
    /// Sprite for the selected button's background; the next field is the sprite for every
    /// unselected button.
    /// </summary>
    string m_ClicKName = "iconN_001";
    string m_NoClicKName = "iconN_002";
    /// <summary>
    /// Passed back into AddbuttonEffect each time, and deleted when the level is too low.
    /// </summary>
    IcEffectFixPosition m_pBtnEffect = null;
    /// <summary>
    /// Reused across selections and grown only when a day index reaches its count, so switching
    /// activities never adds duplicate rows.
    /// </summary>
    List<IcIndividualWelfare> m_welfareList = new List<IcIndividualWelfare>();
    /// <summary>
    /// Grows to at most five slots, one per reward index in ShowActiveAward.
    /// </summary>
    List<IcSlot> m_slotAward = new List<IcSlot>();

    void Awake()
    {
        IcCommonUIManager.Instance.IcAllJieRiActivePlaneManage = this;
    }

    private static float m_time = 0;
    void Start()
    {
        InitActiveInfo();
        InitButton();
        InitLabs();
        SetPic();
        StartCoroutine(WaitTime());
    }
    /// <summary>
    /// Waits 0.3 seconds and then creates the panel's effect at the effect parent. The effect's
    /// position is reset to zero before it is attached, scaled to 1 and played.
    /// </summary>
    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(0.3f);
        if (m_pEffect == null)
        {
            //添加特效
            m_pEffect = CGameWorld.GetEffectManager().AddEffectPosition(5030, m_EffectParent.transform.position);
            if (m_pEffect != null)
            {
                m_pEffect.SetPosition(Vector3.zero);
                m_pEffect.CreateEffect();
                m_pEffect.SetParant(m_EffectParent.transform, true, true);
                m_pEffect.SetScale(1.0f);
                m_pEffect.PlayEffect();
            }
        }
        else
        {
            m_pEffect.Delete();
            m_pEffect.PlayEffect();
        }
    }
    /// <summary>
    /// Loads the top and bottom background pictures once. The name picture is loaded separately for
    /// each selection in ShowActiveInfo.
    /// </summary>
    void SetPic()
    {
        string name = string.Format("uipic/Active/{0}", "TopBg");
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic(name, m_topBgTex);

        m_bloaddi = MyTxtResources.GetTmpPic("uipic/Active/BG", m_bgdiTex);
    }
    /// <summary>
    /// For each of the three textures, the asset is unloaded only when its GetTmpPic flag is false.
    /// The texture reference is then cleared in every case.
    /// </summary>
    void OnDestroy()
    {
        if (m_topBgTex != null)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_topBgTex.mainTexture);
            }
            m_topBgTex.mainTexture = null;
            m_topBgTex = null;
        }
        if (m_bgdiTex != null)
        {
            if (!m_bloaddi)
            {
                Resources.UnloadAsset(m_bgdiTex.mainTexture);
            }
            m_bgdiTex.mainTexture = null;
            m_bgdiTex = null;
        }
        if (m_NameTex != null)
        {
            if (!m_bloadName)
            {
                Resources.UnloadAsset(m_NameTex.mainTexture);
            }
            m_NameTex.mainTexture = null;
            m_NameTex = null;
        }
        m_oCbuttonlist = null;
        m_slotAward = null;
    }

    /// <summary>
    /// 初始化标签
    /// </summary>
    void InitLabs()
    {
        m_AwardLab.text = Language.Get("Award");
        m_GoLab.text = Language.Get("ImmediatelyTo");
    }

    /// <summary>
    /// 初始化按钮响应方法
    /// </summary>
    void InitButton()
    {
        // Handlers are added with +=, and Start is the only caller, so each button gets one
        // handler for the panel's life.
        UIEventListener.Get(m_close).onClick += CloseClick;
        UIEventListener.Get(m_GoBtn).onClick += GobtnClick;
    }

    /// <summary>
    /// Closes this panel by its window name and restores the window state for the current map type.
    /// </summary>
    void CloseClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        IcCommonUIManager.Instance.DeleteWindow("JieRiActivePanel");
        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
    }

    /// <summary>
    /// The map setting must be 0 and the player's level must reach the open level. The target id
    /// then picks the action. For example, 0 or a negative id opens WelfareUI, 1 runs a script with
    /// m_iGetnpcId[1], 350 opens HuodongPanel with that target, and 3500 walks to NPC 3500. Ids
    /// 200, 1000 to 3000, and 10000 or more match no branch and only close the panel.
    /// </summary>
    void GobtnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            bool isShowUI = map.m_setting.m_iflyandUseItem == 0;
            if (!isShowUI)
            {
                IcMessageQueue.PushMessage(Language.Get("ThCurrentMapToTheOperation"));
                return;
            }
        }

        int iCurLvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        int iOpenLvl = m_pdata.m_iOpenLvl;
        if (iCurLvl < iOpenLvl)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));//等级不够
            return;
        }
        // Camp is shifted down by one before GetNpcId uses it. ShowActiveInfo resolves the id the
        // same way.
        int iFaceId = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP) - 1;

        int npcId = m_pdata.m_iGetnpcId[0];
        if (npcId != 1)
        {
            npcId = m_pdata.GetNpcId(iFaceId);
        }
        // A negative id is clamped to 0, and 0 then falls into the under-200 welfare branch.
        if (npcId < 0)
        {
            npcId = 0;
        }
        else if (npcId == 1)//怪物
        {
            CNet pNet = CGameWorld.GetApp().MapNet;
            if (pNet != null)
            {
                CG_CmdPacket packet = pNet.BeginWrite();
                if (packet != null)
                {
                    packet.WriteShort(CmdDefine.c2r_run_script);
                    packet.WriteByte(CmdDefine.SCRIPT_NPC);
                    packet.WriteInt(0);
                    packet.WriteShort((short)m_pdata.m_iGetnpcId[1]);
                    if (pNet.Send(packet))
                    {
                        // The monster list is cleared only when Send reports success.
                        CGameWorld.GetTaskManager().m_oAllMapMon.Clear();
                    }
                }
            }

            return;
        }

        if (npcId < 200)//200以内的功能
        {
            if (IcCommonUIManager.Instance == null)
            {
                return;
            }

            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Duihuan;
            IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
            IcCommonUIManager.Instance.OpenWindow("WelfareUI");
            return;
        }
        else if (npcId > 200 && npcId < 1000)//200和1000之间的功能
        {
            if (IcCommonUIManager.Instance == null)
            {
                return;
            }
            IcCommonUIManager.Instance.gotoTarget = (EMaterialDefault)npcId;
            IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
            IcCommonUIManager.Instance.OpenWindow("HuodongPanel");
            return;
        }
        else if (npcId > 3000 && npcId < 10000)//NPC
        {
            CGameWorld.GetApp().MyGoToNpc(npcId);
            CGameWorld.GetActiveDataManage().m_iNowActiveId = m_pdata.m_iActiveId;
        }

        // Reached after the NPC branch and after any id that no range matched. The earlier
        // branches return before this line.
        IcCommonUIManager.Instance.DeleteWindow("JieRiActivePanel");
    }

    /// <summary>
    /// Uses each loop index as the lookup key and skips entries that are missing or have m_iOpen
    /// set to 0. Because the listener index is taken from the list count, skipped entries leave no
    /// gaps. For example, if index 1 is closed, index 2 gets listener index 1.
    /// </summary>
    void InitActiveInfo()
    {
        //取得功能列表数据并添加至table
        for (int i = 0; i < CGameWorld.GetActiveDataManage().StJieRiActiveInfoListCount(); i++)
        {
            StJieRiActive jieRiActive = new StJieRiActive();
            jieRiActive = CGameWorld.GetActiveDataManage().FindJieRiActiveInfoByActiveId(i);
            if (jieRiActive == null || jieRiActive.m_iOpen == 0)
            {
                continue;
            }
            GameObject tempObj = CUtil.AddChild(m_table.gameObject, m_FirstPlaneModel);
            if (tempObj != null)
            {
                tempObj.SetActive(true);
                CbuttonInfo tempScript = tempObj.GetComponent<CbuttonInfo>();
                if (jieRiActive != null)
                {
                    tempScript.GetJieRiActiveInfo(jieRiActive);

                    m_oCbuttonlist.Add(tempScript);

                    /** 添加点击function按键监听函数 */
                    UIEventListener.Get(tempScript.gameObject, m_oCbuttonlist.Count - 1).onClickIndex += this.ButtonClick;
                }
            }
        }
        // The table is re-enabled after its children are added, which triggers its layout.
        m_table.enabled = true;
        if (m_oCbuttonlist.Count > 0)
        {
            // Selects the first activity during Start. This fills m_pdata before the Go button can
            // be used.
            ButtonClick(m_oCbuttonlist[0].gameObject, 0);
        }
    }

    /// <summary>
    /// Gives the selected button the selected sprite and every other button the unselected sprite.
    /// m_pdata must be assigned before ShowActiveInfo runs, because that method reads the NPC id
    /// from m_pdata.
    /// </summary>
    void ButtonClick(GameObject go, int iIndex)
    {
        if (go == null || iIndex < -1 || iIndex > m_oCbuttonlist.Count)
        {
            return;
        }

        for (int i = 0; i < m_oCbuttonlist.Count; i++)
        {
            if (i == iIndex)
            {
                m_oCbuttonlist[i].m_bg.spriteName = m_ClicKName;
            }
            else
            {
                m_oCbuttonlist[i].m_bg.spriteName = m_NoClicKName;
            }
        }

        m_pdata = m_oCbuttonlist[iIndex].m_sTJieRiActiveInfo;
        ShowActiveInfo(m_oCbuttonlist[iIndex].m_sTJieRiActiveInfo);
    }

    private void ShowActiveInfo(StJieRiActive pdata)
    {
        if (pdata == null)
        {
            return;
        }
        // Starts from the default state of the normal view with the Go button visible. The
        // branches below then switch panels or hide parts.
        m_LoadActivePanel.SetActive(false);
        m_otherActivePanel.SetActive(true);
        m_GoBtn.SetActive(true);

        int iFaceId = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP) - 1;
        int iGetNpc = m_pdata.m_iGetnpcId[0];

        if (iGetNpc != 1)
        {
            iGetNpc = m_pdata.GetNpcId(iFaceId);
        }

        // A resolved id of 0 selects the login-day reward view. In that view the Go button stays
        // active.
        if (iGetNpc == 0)
        {
            m_LoadActivePanel.SetActive(true);
            m_otherActivePanel.SetActive(false);
            m_pJieriActiveData = pdata;
            ShowOtherActiveInfo(pdata);
        }
        else
        {
            // An id of 2 keeps the details visible but hides the Go button.
            if (iGetNpc == 2)
            {
                m_GoBtn.SetActive(false);
            }
            RefreshVes();
            m_ZuidaCengsu.gameObject.SetActive(false);
            m_TeshuAwarObj.SetActive(false);

            // A picture name of "1" means there is no name picture, so the texture is cleared.
            if (pdata.m_ActiveNamePicName != "1")
            {
                string name = string.Format("uipic/Active/{0}", pdata.m_ActiveNamePicName);
                m_bloadName = MyTxtResources.GetTmpPic(name, m_NameTex);
                m_NameTex.MakePixelPerfect();
            }
            else
            {
                m_NameTex.mainTexture = null;
            }

            // The configured text stores line breaks as the two characters backslash and n. For
            // example, "A\nB" becomes two lines.
            m_miaosu.text = pdata.m_ActiveMubiaoName.Replace("\\n", "\n");
            m_GoLab.text = Language.Get("ImmediatelyTo");

            if (pdata.m_iCishuNum > 0)
            {
                // The remaining count is shown only when the activity has a positive count limit.
                int iRestCishu = IcCommonUIManager.Instance.GetDoEventNum(23, pdata.m_iCishuNum);
                m_ZuidaCengsu.gameObject.SetActive(true);
                m_ZuidaCengsu.text = string.Format(Language.Get("TodayTheRestOf"), iRestCishu);
            }

            ShowOpenLvl(pdata);
            ShowActiveAward(pdata);
        }
    }
    /// <summary>
    /// 展示七日登陆活动
    /// </summary>
    /// <param name="pdata"></param>
    private void ShowOtherActiveInfo(StJieRiActive pdata)
    {
        if (pdata == null)
        {
            return;
        }
        // Takes the day count from the saved login attribute modulo 100. For example, a value of
        // 1203 gives 3, so days 0 to 2 are reached and day 3 onward is not. Each row is labeled
        // with its 1-based day number and also gets its claimed state.
        bool isEnoughDay = false;
        int login = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_LoginDay);
        int CountDay = login % 100;
        for (int i = 0; i < CGameWorld.GetActiveDataManage().GetDayAwardCount(); i++)
        {
            stJieRiDayAward structAward = CGameWorld.GetActiveDataManage().GetDayAward(i);
            if (pdata == null)
            {
                continue;
            }
            if (i < CountDay)
            {
                isEnoughDay = true;
            }
            else
            {
                isEnoughDay = false;
            }
            // Rows are created only when the day index goes past the existing rows; earlier rows
            // are reused and given new values.
            if (i >= m_welfareList.Count)
            {
                GameObject tempObj = CUtil.AddChild(m_LoadGrid.gameObject, m_model.gameObject);
                if (tempObj != null)
                {
                    tempObj.SetActive(true);
                    IcIndividualWelfare tempScript = tempObj.GetComponent<IcIndividualWelfare>();
                    if (tempScript != null)
                    {
                        m_welfareList.Add(tempScript);
                    }
                }
            }
            bool isHasGet = false;
            isHasGet = CGameWorld.MainRole().IsJieRiDayAward(i);
            m_welfareList[i].Valuation(i, Welfare.Welfare_JIERIAWARD, string.Format(Language.Get("IcWelfare_4"), (i + 1)),
                                        structAward.m_iAwardType,
                                        structAward.m_iAwardValue,
                                        isEnoughDay,
                                        isHasGet, true);
        }
        m_LoadGrid.enabled = true;
    }
    public void Refresh()
    {
        // Does nothing until the login-day view has been shown once, because m_pJieriActiveData is
        // null until then.
        StJieRiActive pdata = m_pJieriActiveData;
        ShowOtherActiveInfo(pdata);
    }
    void RefreshVes()
    {
        // Turns on the SpringPanel above the description and sets its target to (0, 79, 0), which
        // moves that scroll view to a fixed position for each new selection.
        SpringPanel panel = m_miaosu.GetComponentInParent<SpringPanel>();
        if (panel == null)
        {
            return;
        }
        panel.target = new Vector3(0, 79, 0);
        panel.enabled = true;
    }
    //展示开放等级
    void ShowOpenLvl(StJieRiActive pdata)
    {
        if (pdata == null)
        {
            return;
        }

        // Compares the player's level with the open level. The level text is empty when the level
        // is high enough and shows the required level otherwise. StopAllCoroutines cancels a
        // pending SetEffect so that only the latest selection decides the button effect. It also
        // stops WaitTime if that coroutine is still waiting.
        int iOpenLvl = pdata.m_iOpenLvl;
        int iCurLvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        if (iCurLvl >= iOpenLvl)
		{
            StopAllCoroutines();
            StartCoroutine(SetEffect(true));
            m_Kaifanglvl.text = string.Empty;
		}
		else
		{
            StopAllCoroutines();
            StartCoroutine(SetEffect(false));
            m_Kaifanglvl.text = string.Format(Language.Get("FormatLvlOpen"), iOpenLvl);
		}
    }
    /// <summary>
    /// Waits for the manager's delay before adding or deleting the Go button effect.
    /// </summary>
    IEnumerator SetEffect( bool isEnough)
    {
        yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
        if (isEnough)
        {
            m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_GoBtn);
        }
        else
        {

            if (m_pBtnEffect != null)
            {
                m_pBtnEffect.Delete();
            }
        }

    }
    /// <summary>
    /// RGB颜色格式化
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    string GetColStr(string str)
    {
        // Wraps the string in color formatting for RGB 206, 176, 137, each scaled to the 0 to 1
        // range.
        return IcColorDB.GetColorFormatStr(new Color(206.0f / 255, 176.0f / 255, 137.0f / 255), str);
    }

    /// <summary>
    /// Fills five reward slots from the slot prefab and stops early if the prefab is not available.
    /// It reads m_iAwards[0] to m_iAwards[4], so the activity needs at least five award entries.
    /// </summary>
    void ShowActiveAward(StJieRiActive pdata)
    {
        if (pdata == null)
        {
            return;
        }

        GameObject tempModel = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        if (tempModel == null)
        {
            return;
        }

        for (int i = 0; i < 5; i++)
        {
            if (i >= m_slotAward.Count || m_slotAward.Count == 0)
            {
                GameObject tempObj = CUtil.AddChild(m_grid.gameObject, tempModel);
                if (tempObj != null)
                {
                    IcSlot tempScript = tempObj.GetComponent<IcSlot>();
                    m_slotAward.Add(tempScript);
                }
            }

            if (m_slotAward[i] != null)
            {
                // An item id of 0 or above MAX_ITEM_NUM counts as no reward, and its slot is
                // hidden.
                if (pdata.m_iAwards[i].m_iItemId == 0 || pdata.m_iAwards[i].m_iItemId > MAX_ITEM_NUM)
                {
                    m_slotAward[i].gameObject.SetActive(false);
                }
                else
                {
                    m_slotAward[i].gameObject.SetActive(true);
                    // The item id is passed as the award type, together with its item count.
                    m_slotAward[i].SetAwardSlot((EAwardType)pdata.m_iAwards[i].m_iItemId, pdata.m_iAwards[i].m_iItemNum);

                }

            }
        }
        // The grid is re-enabled after the slots are updated, which triggers its layout.
        m_grid.enabled = true;
    }
    void Update()
    {
    }
}
