/*
 * Runs an equipment upgrade panel. It picks an item from the object recorded on IcCommonUIManager,
 * from the first suitable equipped item, or from the selection panel opened by button 3.
 * RefreshObj shows that item beside its next-level preview, with material counts, cost and success
 * rate. While doing so it fills the shared state (CailiaoObj, isEnoughCailiao, m_iNeedBuyNum,
 * m_money) that qianghuaClick reads, so a refresh must run before the upgrade button is useful. A
 * press checks the level cap, materials and currency, plays the hammer tweens and then sends the
 * upgrade packet in SendToServer. The server result arrives through RefreshQiangHuaResult, which
 * refreshes the view and replays the result and level effects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake registers the panel as IcCommonUIManager.Instance.ItemStrengthenManage, so the manager
/// holds a reference to this component for as long as it exists.
/// </summary>
public class IcItemStrengthen : MonoBehaviour
{
    /// <summary>
    /// Button indices as dispatched in AllbtnClick: 0 upgrades, 1 runs the rule script, 2 deletes
    /// the window and 3 opens the item selection panel.
    /// </summary>
    public const int MAX_BUTTON_NUM = 4;
    /// <summary>
    /// Two columns: index 0 is the current item and index 1 its next-level preview. The two
    /// material slots use the same indices, 0 for item 25090 and 1 for item 20031.
    /// </summary>
    public const int MAX_SHUXINGIFO = 2;
    /// <summary>
    /// Sprite name given to the gem marker on extra-attribute rows whose m_iId is negative.
    /// </summary>
    private const string ATTR_BAOSHI_YOU = "baoshiyou";
    /// <summary>
    /// Sprite name given to the gem marker on open rows, those between m_iCountEndAttr and
    /// iMaxEwai().
    /// </summary>
    private const string ATTR_BAOSHI_WU = "baoshikong";

    // 所有按钮
    [SerializeField]
    private GameObject[] m_allBtn = new GameObject[MAX_BUTTON_NUM];
    // 消耗label
    [SerializeField]
    private UILabel m_ConstLab;
    //成功率label
    [SerializeField]
    private UILabel m_SuccessLab;
    // 规则
    [SerializeField]
    private GameObject m_GuizeClose;
    // 宝石
    [SerializeField]
    private GameObject m_obaoshiObjParent;
    [SerializeField]
    private GameObject m_baoshiItem;
    //锤子的移动
    [SerializeField]
    private TweenPosition m_TwPosi;

    // background图片
    [SerializeField]
    private UITexture m_leftbg;
    [SerializeField]
    private UITexture m_Rightbg;
    //装备底图
    [SerializeField]
    private UITexture m_leftTex;
    [SerializeField]
    private UITexture m_RightTex;
    // 锤子图
    [SerializeField]
    private UITexture m_Chuizi;

    /// <summary>
    /// These flags hold the results of MyTxtResources.GetTmpPic in SetPic; OnDestroy unloads a
    /// texture only when its flag is false.
    /// </summary>
    private bool m_bloadingBgUpdate;
    private bool m_bloadingBgRight;
    private bool m_bloadingBgtex;
    private bool m_bloadcuizi;
    /// <summary>
    /// Asset path of the selection panel prefab that LoadAsset requests asynchronously.
    /// </summary>
    [SerializeField]
    private string m_assetPath;

    [SerializeField]
    private GameObject[] m_parents = new GameObject[MAX_SHUXINGIFO];
    [SerializeField]
    private UILabel[] m_QianghuaNameLab = new UILabel[MAX_SHUXINGIFO];
    [SerializeField]
    private UILabel[] m_FirstQianghuaInfo = new UILabel[MAX_SHUXINGIFO];
    [SerializeField]
    private UILabel[] m_SecondQianghuaInfo = new UILabel[MAX_SHUXINGIFO];

    [SerializeField]
    private UIGrid[] m_shuxingParendGrid = new UIGrid[MAX_SHUXINGIFO];
    //次数label
    [SerializeField]
    private UILabel[] m_NumLab = new UILabel[MAX_SHUXINGIFO];
    // 材料ICon
    [SerializeField]
    private GameObject[] m_CailiaoIcon = new GameObject[MAX_SHUXINGIFO];
    [SerializeField]
    private GameObject[] m_CailiaoIconParent = new GameObject[MAX_SHUXINGIFO];
    //选择装备
    private IcSlot[] m_slot = new IcSlot[MAX_SHUXINGIFO];
    // ListView
    [SerializeField]
    private GameObject m_listParent = null;
    /// <summary>
    /// Stays null until OnCallBack receives the loaded asset, and button 3 instantiates from
    /// whatever it holds.
    /// </summary>
    private GameObject m_selItemInfoPrefab = null;
    /// <summary>
    /// Created on the first press of button 3 and reused on later presses.
    /// </summary>
    private IcSelectItemPanel m_itemPanel = null;

    /// <summary>
    /// Copied from m_cobj.m_oData.m_iEquidIn in qianghuaClick and written as the last int of the
    /// upgrade packet.
    /// </summary>
    private int m_iroleid = 0;
    /// <summary>
    /// Effect id picked by level band in SendToServer; RefreshQiangHuaResult compares it with
    /// m_iNowLvlEffect to decide whether m_ShandianFirstEffect must be rebuilt.
    /// </summary>
    private int m_ilvleffect = 0;

    // 存储当前选择的eqobj
    private CIsObject m_cobj = null;
    //特效
    private IcEffectFixPosition m_pBtnEffect;
    private IcEffectFixPosition m_ShandianFirstEffect;
    private IcEffectFixPosition m_ShandianLoopEffect;
    [SerializeField]
    private GameObject m_SDeffectParent;
    /// <summary>
    /// Effect id that m_ShandianFirstEffect was last built with; it starts at 0.
    /// </summary>
    private int m_iNowLvlEffect = 0;
    /// <summary>
    /// Shortfall recorded by whichever ShowCailiaoInfo call last found too few items, because both
    /// slots write the same field; qianghuaClick passes it to BuyQuick.
    /// </summary>
    private int m_iNeedBuyNum = 0;

    [SerializeField]
    private GameObject[] m_EwaiInfos = new GameObject[MAX_SHUXINGIFO];
    [SerializeField]
    private UILabel[] m_EwaiInfoBefore = new UILabel[6];
    [SerializeField]
    private UILabel[] m_EwaiInfobehand = new UILabel[6];
    /// <summary>
    /// Local positions of the six extra-attribute rows, read once from m_EwaiInfoBefore in InitVes;
    /// both columns use them as the base for the +9 and +27 offsets.
    /// </summary>
    private Vector3[] m_oVes = new Vector3[6];

    [SerializeField]
    private GameObject m_bg;
    /// <summary>
    /// Cost for the current level, set in ShowConstAndSuccess and passed to TryUseTongBan when the
    /// upgrade button is pressed.
    /// </summary>
    private int m_money = 0;

    // 强化表
    private int[] g_iFangJuNeedNum = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 2, 2, 3, 4, 5, 5, 5, 5, 5 };

    [SerializeField]
    private GameObject m_effectParent= null;
    /// <summary>
    /// Result effects are created the first time they are needed and replayed on later results.
    /// </summary>
    private IcEffectFixPosition pQianghuaResultSuccess = null;
    private IcEffectFixPosition pQianghuaResultFail = null;

    /// <summary>
    /// Material slots, one per material index, created on first use in ShowCailiaoInfo under
    /// m_CailiaoIconParent.
    /// </summary>
    private IcSlot[] m_iconSlots = new IcSlot[MAX_SHUXINGIFO];
    /// <summary>
    /// Count-1 objects built by GetObj from the material item ids; they serve for display and for
    /// item-id lookups, not as the player's stacks.
    /// </summary>
    private CIsObject[] CailiaoObj = new CIsObject[MAX_SHUXINGIFO];

    // 是否有足够的材料和铜板
    private bool[] isEnoughCailiao = new bool[2];

    private void Awake()
    {
        // Runs before Start, so the manager already has the reference before the panel fills
        // itself in.
        IcCommonUIManager.Instance.ItemStrengthenManage = this;
    }

    // Use this for initialization
    private void Start()
    {
        InitButtons();
        LoadAsset();
        // InitFirstslot calls InitVes before any row is moved, so m_oVes records the positions set
        // in the scene rather than shifted ones.
        InitFirstslot();
        SetPic();

        InitLanguage();
    }

    private void InitLanguage()
    {
        // Each button's caption is a child UILabel named "lab"; only buttons 0 and 1 get
        // translated text here.
        m_allBtn[0].transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("TextBtnStrengthen");
        m_allBtn[1].transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("TextBtnRules");
    }
    private void InitVes()
    {
        // This must run before ShoweWaiSHuxingInfo first repositions labels; otherwise the
        // recorded positions would already include the +27 offset.
        for(int ind = 0; ind < 6; ind++)
        {
            m_oVes[ind] = m_EwaiInfoBefore[ind].transform.localPosition;
        }
    }

    /// <summary>
    /// 加载纹理
    /// </summary>
    private void SetPic()
    {
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/bg_002", m_leftbg);
        m_bloadingBgtex = MyTxtResources.GetTmpPic("uipic/Active/bg_009", m_leftTex);
        // The right equipment texture shares the left one's texture object, which is why OnDestroy
        // unloads both under the same m_bloadingBgtex flag.
        m_RightTex.mainTexture = m_leftTex.mainTexture;
        m_bloadcuizi = MyTxtResources.GetTmpPic("uipic/activity/chuizi", m_Chuizi);
    }

    private void OnDestroy()
    {
        // The whole release block depends on m_leftbg, and every reference it clears is nulled
        // after any unloading, so a second pass would find m_leftbg null and skip.
        if (m_leftbg != null)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_leftbg.mainTexture);
            }
            if(!m_bloadcuizi)
            {
                Resources.UnloadAsset(m_Chuizi.mainTexture);
            }
            if (!m_bloadingBgtex)
            {
                Resources.UnloadAsset(m_leftTex.mainTexture);
                Resources.UnloadAsset(m_RightTex.mainTexture);
            }
            //释放内存
            m_leftbg.mainTexture = null;
            m_leftbg = null;

            m_leftTex.mainTexture = null;
            m_leftTex = null;

            m_RightTex.mainTexture = null;
            m_RightTex = null;

            m_Chuizi.mainTexture = null;
            m_Chuizi = null;
        }
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            // Passing i to UIEventListener.Get makes onClickIndex hand that index back to
            // AllbtnClick, which uses it to pick the action.
            UIEventListener.Get(m_allBtn[i], i).onClickIndex += AllbtnClick;
        }

        UIEventListener.Get(m_GuizeClose, -1).onClick += GuizeCloseClick;
    }

    private void GuizeCloseClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
    }
    private void LoadAsset()
    {
        if (m_selItemInfoPrefab == null)
        {
            // The loader is added to m_listParent, and OnCallBack stores the result. The null
            // check means that once a prefab is held, no new loader is added.
            IcAsyncAssetUI asyncAssetUI = m_listParent.AddComponent<IcAsyncAssetUI>();
            if (asyncAssetUI != null)
            {
                asyncAssetUI.AddCallBack(OnCallBack);
                asyncAssetUI.AsyncLoadUIAsset(m_listParent, m_assetPath, "prefab");
            }
        }
    }

    private void OnCallBack(UnityEngine.Object asset)
    {
        // The as cast leaves the field null when the loaded asset is not a GameObject.
        m_selItemInfoPrefab = asset as GameObject;
    }

    private void AllbtnClick(GameObject go, int index)
    {
        if (go == null || index < 0 || index > MAX_BUTTON_NUM)
        {
            return;
        }

        switch (index)
        {
            case 0:
                qianghuaClick();
                break;
            case 1:
                // Button 1 runs the Lua rule file otherdata/lua/rule/36.
                IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 36));
                break;
			case 2:
				IcCommonUIManager.Instance.DeleteWindow("ItemStrengthenPlane", true);
                // Clearing the recorded object makes the next InitFirstslot fall back to
                // FirstChooseEq.
                IcCommonUIManager.Instance.m_czRecordCobj = null;
                break;
            case 3:
                // 装备选择界面
                if (m_itemPanel == null)
                {
                    // The panel is built under this object from the async prefab; if AddChild
                    // yields null, the press does nothing.
                    GameObject prefab = CUtil.AddChild(gameObject, m_selItemInfoPrefab, false);
                    if (prefab == null)
                    {
                        return;
                    }
                    m_itemPanel = prefab.GetComponent<IcSelectItemPanel>();
                    m_itemPanel.AddCallBack(OnSelItemCallBack);
                }
                if (m_itemPanel != null)
                {
                    m_itemPanel.gameObject.SetActive(true);
                    m_itemPanel.SetItems(EFilterType.EFT_XQ_qianghuaFangju, EIsType.EIS_Error, null, 1, false, 0, 0);
                    // Clearing the recorded object and role means the next InitFirstslot will not
                    // reuse the previous selection and will set m_iEquidIn to 0.
                    IcCommonUIManager.Instance.m_czRecordCobj = null;
                    IcCommonUIManager.Instance.m_czRecordRole = null;
                }
                break;
        }
    }
    //强化点击
    void qianghuaClick()
    {
        if (m_cobj == null)
        {
            IcMessageQueue.PushMessage(Language.Get("ChooseAggrandizement"));
            return;
        }
		// Attribute 1 holds the item's current upgrade level here and throughout the class.
		int ilvl = m_cobj.QueryData ().GetAttr (1);//当前购买的装备等级
        int nMaxLvl = CGameWorld.m_FangjuLvlMax;
        // Items of type EIS_ShiZhuang cap at 20; every other type caps at
        // CGameWorld.m_FangjuLvlMax. A type-ShiZhuang item at level 20 is therefore rejected with
        // StrengthenUpper.
        if (m_cobj.m_pItem.m_eType == EIsType.EIS_ShiZhuang)
        {
            nMaxLvl = 20;
        }

        if (ilvl < 0 || ilvl >= nMaxLvl)
        {
            IcMessageQueue.PushMessage(Language.Get("StrengthenUpper"));
            return;
        }

        // The checks run in order: material 0, then material 1, then currency. A material shortage
        // opens quick-buy for that item with m_iNeedBuyNum and stops there.
        if (!isEnoughCailiao[0])
        {
            if (IcCommonUIManager.Instance != null)
            {
                IcCommonUIManager.Instance.BuyQuick(25090, m_iNeedBuyNum);
            }
            return;
        }
        if (!isEnoughCailiao[1])
        {
            if (IcCommonUIManager.Instance != null)
            {
                IcCommonUIManager.Instance.BuyQuick(20031, m_iNeedBuyNum);
            }
            return;
        }
        // m_money comes from the last ShowConstAndSuccess; a false result from TryUseTongBan stops
        // the upgrade before any animation.
        if (!CGameWorld.MainRole().TryUseTongBan(m_money))
        {
            return;
        }
        // 强化装备id 
        CIsData ce = m_cobj.m_oData;
        m_iroleid = ce.m_iEquidIn; 

        CIsContainer pBag = CGameWorld.MainRole().GetBackPack();
        if (pBag == null)
        {
            return;
        }
        CIsObject cobj = CailiaoObj[0];
        if (cobj == null)
        {
            return;
        }
        // The hammer texture's parent carries the TweenRotation that is played before the packet
        // is sent.
        GameObject m_uiMainAnimation = m_Chuizi.transform.parent.gameObject;
        if (m_uiMainAnimation == null)
        {
            return;
        }
        m_uiMainAnimation.gameObject.SetActive(true);
        TweenRotation m_rotation = m_uiMainAnimation.GetComponent<TweenRotation>();
        if (m_rotation == null)
        {
            return;
        }
        m_rotation.ResetToBeginning();
        m_rotation.PlayForward();
        // The upgrade button's collider stays off until SendToServer turns it back on, which
        // blocks repeat presses during the animation.
        m_allBtn[0].GetComponent<Collider>().enabled = false;
        StartCoroutine(SendToServer(m_rotation.duration, m_uiMainAnimation));
    }
    /// <summary>
    /// Runs as a coroutine. It waits half the rotation time, plays the position tween and waits its
    /// duration minus 0.2 s, then hides the animation and re-enables the button. Only after that
    /// does it choose the level effect and send the packet.
    /// </summary>
    IEnumerator SendToServer(float itime, GameObject go)
    {
        yield return new WaitForSeconds(itime / 2);

        m_TwPosi.ResetToBeginning();
        m_TwPosi.PlayForward();

        yield return new WaitForSeconds(m_TwPosi.duration - 0.2f);
        
        go.gameObject.SetActive(false);
        m_allBtn[0].GetComponent<Collider>().enabled = true;
        // This is the level before the upgrade, since the result has not arrived yet. Bands are
        // below 10, 10 to 14, and 15 or more, so level 12 picks 5024.
        int iLvl = m_cobj.QueryData().GetAttr(1);
        if (iLvl < 10)
        {
            m_ilvleffect = 5023;
        }
        else if (iLvl >= 10 && iLvl < 15)
        {
            m_ilvleffect = 5024;
        }
        else
        {
            m_ilvleffect = 5025;
        }

        //向服务器发消息
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket sendpacket = net.BeginWrite();
            if (sendpacket != null)
            {
                // Field order is a short command, a byte subcommand, the object id and then
                // m_iroleid.
                sendpacket.WriteShort(CmdDefine.c2r_do_item);
                sendpacket.WriteByte(CmdDefine.CMD_ITEM_QIANG_HUA_FANGJU);
                sendpacket.WriteInt((int)m_cobj.m_oId);
                sendpacket.WriteInt(m_iroleid);
                if (net.Send(sendpacket))
                {
                    // The wait state starts only when Send reports success.
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem, null);
                }
            }
        }
    }
    /// <summary>
    /// Empties both columns, the cost and the success labels and hides m_bg; the equipment slots
    /// are left for the caller to hide.
    /// </summary>
    private void ClearAllinfo()
    {
        for (int i = 0; i < MAX_SHUXINGIFO; ++i)
        {
            m_QianghuaNameLab[i].text = string.Empty;
            m_FirstQianghuaInfo[i].transform.parent.gameObject.SetActive(false);
            m_SecondQianghuaInfo[i].transform.parent.gameObject.SetActive(false);
            m_CailiaoIcon[i].SetActive(false);
            m_NumLab[i].text = string.Empty;
            m_EwaiInfos[i].SetActive(false);
        }
        m_ConstLab.text = string.Empty;
        m_SuccessLab.text = string.Empty;
        m_bg.SetActive(false);
    }

    /// <summary>
    /// The selection flag is ignored; any non-null object becomes the current item and the view is
    /// rebuilt.
    /// </summary>
    private void OnSelItemCallBack(CIsObject cObj, bool bSel)
    {
        if (cObj == null)
        {
            return;
        }
        m_cobj = cObj;
        SetObj();
        RefreshObj();
    }

    /// <summary>
    /// Each column's slot is created once from the shared item-slot prefab. Both columns are first
    /// shown with m_cobj, and ShowShuxingInfo later swaps column 1 to the next-level object.
    /// </summary>
    private void SetObj()
    {
        for (int i = 0; i < MAX_SHUXINGIFO; i ++)
        {
            if (m_slot[i] == null)
            {
                GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
                if (prefab != null)
                {
                    GameObject go = CUtil.AddChild(m_parents[i], prefab, false);
                    if (go != null)
                    {
                        m_slot[i] = go.GetComponent<IcSlot>();
                    }
                }
            }
            m_slot[i].gameObject.SetActive(true);
            m_slot[i].ServedObj = m_cobj;
            m_slot[i].IsEnable = false;
        }
    }

    public void RefreshObj()
    {
        // ShoweWaiSHuxingInfo adds new gem sprites on each call, so the ones from the previous
        // build are deleted first.
        CUtil.DeleteAllChildren(m_obaoshiObjParent);
        ShowShuxingInfo(m_cobj, 0);
        ShoweWaiSHuxingInfo(m_cobj, 0);

        int lvl = m_cobj.m_oData.GetAttr(1);
        int nMaxLvl = CGameWorld.m_FangjuLvlMax;
        if (m_cobj.m_pItem.m_eType == EIsType.EIS_ShiZhuang)
        {
            nMaxLvl = 20;
        }

        if (lvl >= nMaxLvl)
        {
            // At the cap only column 0 stays visible; materials, cost and preview are cleared.
            ClearAllinfo();
            m_slot[1].gameObject.SetActive(false);
            return;
        }

        m_CailiaoIcon[0].SetActive(true);
        m_CailiaoIcon[1].SetActive(true);

        // Items of type EIS_ShiZhuang always need both materials. If either GetObj fails, the
        // method returns before the preview, cost and effects are shown.
        if (m_cobj.m_pItem.m_eType == EIsType.EIS_ShiZhuang)
        {
            m_CailiaoIcon[1].gameObject.SetActive(true);
            CailiaoObj[0] = GetObj(25090);
            if (CailiaoObj[0] == null)
            {
                return;
            }
            ShowCailiaoInfo(CailiaoObj[0], 0);

            CailiaoObj[1] = GetObj(20031);
            if (CailiaoObj[1] == null)
            {
                return;
            }
            ShowCailiaoInfo(CailiaoObj[1], 1);
        }
        else if (lvl < 9)
        {
            // Below level 9 the table g_iFangJuNeedNum needs none of item 20031, so its icon is
            // hidden.
            m_CailiaoIcon[1].gameObject.SetActive(false);

            CailiaoObj[0] = GetObj(25090);
            if (CailiaoObj[0] == null)
            {
                return;
            }
            ShowCailiaoInfo(CailiaoObj[0], 0);
            // Marking the second material as sufficient lets qianghuaClick pass its second check.
            isEnoughCailiao[1] = true;
        }
        else
        {
            m_CailiaoIcon[1].gameObject.SetActive(true);

            CailiaoObj[0] = GetObj(25090);
            if (CailiaoObj[0] == null)
            {
                return;
            }
            ShowCailiaoInfo(CailiaoObj[0], 0);
            
            CailiaoObj[1] = GetObj(20031);
            if (CailiaoObj[1] == null)
            {
                return;
            }
            ShowCailiaoInfo(CailiaoObj[1], 1);
        }
        m_slot[1].gameObject.SetActive(true);

        CIsObject needObj = new CIsObject();
        // BCreateNextLvlCobj builds the preview from m_cobj; when it fails, column 1 keeps
        // whatever it showed before.
        bool bCreate = needObj.BCreateNextLvlCobj(m_cobj);
        if (bCreate)
        {
            ShowShuxingInfo(needObj, 1);
            ShoweWaiSHuxingInfo(needObj, 1);
        }
        ShowConstAndSuccess();
        // Every refresh starts its own waittime coroutine.
        StartCoroutine(waittime()); 

    }
    /// <summary>
    /// Looks up the item template by id and builds a count-1 object from it; null if the template
    /// is missing or creation fails.
    /// </summary>
    private CIsObject GetObj(int iId)
    {
        CIsItem pItem = CGameWorld.GetItemManager().Search(iId);
        if (pItem != null)
        {
            CIsObject cobj = new CIsObject();
            if (cobj.BCreateCIsObject(pItem, 1))
            {
                return cobj;
            }
        }
        return null;
    }

    /// <summary>
    /// The recorded object from IcCommonUIManager wins over FirstChooseEq. With nothing found, or
    /// an item of type EIS_QIANG_FANGJU or EIS_QIANG_SHOUSHI, the panel is only cleared.
    /// </summary>
    private void InitFirstslot()
    {
        InitVes();
        if(IcCommonUIManager.Instance.m_czRecordCobj != null)
        {
            m_cobj = IcCommonUIManager.Instance.m_czRecordCobj;
        }
        else
        {
            FirstChooseEq();
        }
        if(m_cobj == null)
        {
            ClearAllinfo();
            return;
        }
        if (m_cobj.m_pItem.m_eType == EIsType.EIS_QIANG_FANGJU || m_cobj.m_pItem.m_eType == EIsType.EIS_QIANG_SHOUSHI)
        {
            ClearAllinfo();
        }
        else
        {
            SetObj();
            RefreshObj();
            // m_iEquidIn is written after RefreshObj: 0 when no role was recorded or the recorded
            // role is the main role, otherwise that role's m_iDataId. qianghuaClick later sends
            // this value.
            if (IcCommonUIManager.Instance.m_czRecordRole == null || IcCommonUIManager.Instance.m_czRecordRole == CGameWorld.MainRole())
            {
                m_cobj.m_oData.m_iEquidIn = 0;
            }
            else
            {
                m_cobj.m_oData.m_iEquidIn = IcCommonUIManager.Instance.m_czRecordRole.m_iDataId;
            }
        }
    }
    /// <summary>
    /// Waits m_iDelayTime and then attaches the button effect to the upgrade button. Effect 5022 is
    /// created once with a float.MaxValue duration under m_SDeffectParent; later calls only Delete
    /// and replay it.
    /// </summary>
    IEnumerator waittime()
    {
        yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
        
        m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_allBtn[0], 1.0f);

        if (m_ShandianLoopEffect == null)
        {
            m_ShandianLoopEffect = CGameWorld.GetEffectManager().AddEffectPosition(5022, m_SDeffectParent.transform.position, float.MaxValue, Quaternion.identity);
            if (m_ShandianLoopEffect != null)
            {
                m_ShandianLoopEffect.SetPosition(Vector3.zero);
                m_ShandianLoopEffect.CreateEffect();
                m_ShandianLoopEffect.SetParant(m_SDeffectParent.transform, true, true);
                m_ShandianLoopEffect.SetScale(1.0f);
                m_ShandianLoopEffect.PlayEffect();
            }
        }
        else
        {
            m_ShandianLoopEffect.Delete();
            m_ShandianLoopEffect.PlayEffect();
        }

    }
    /// <summary>
    /// 找到一件合适的装备显示
    /// </summary>
    private void FirstChooseEq()
    {
        CIsEquipmentBox equipbox = CGameWorld.MainRole().GetEquipBox();
        if (equipbox == null)
        {
            return;
        }
        CIsObject[] m_cobjHz = equipbox.GetAllItem();
        for (int i = 0; i < m_cobjHz.Length; i++)
        {
            if (m_cobjHz[i] == null)
                continue;
            if (m_cobjHz[i].m_pItem.m_eType == EIsType.EIS_Weapon || m_cobjHz[i].m_pItem.m_eType == EIsType.EIS_Ride)
                continue;
            int ilvl = m_cobjHz[i].QueryData().GetAttr(1);
            if (ilvl >= CGameWorld.GetStrengthMaxlvl())
                continue;
            m_cobj = m_cobjHz[i];
            break;
        }
    }
    /// <summary>
    /// 显示材料信息
    /// </summary>
    /// <param name="cobj"></param>
    /// <param name="index"></param>
    private void ShowCailiaoInfo(CIsObject cobj, int index)
    {
        if (m_iconSlots[index] == null)
        {
            GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (prefab != null)
            {
                GameObject go = CUtil.AddChild(m_CailiaoIconParent[index], prefab, false);
                if (go != null)
                {
                    m_iconSlots[index] = go.GetComponent<IcSlot>();
                }
            }
        }
        
        int iTrace = 0;
        if(index == 1)
        {
            if (m_cobj.m_pItem.m_eType == EIsType.EIS_ShiZhuang)
            {
                iTrace = 5;
            }
            else
            {
                int ilvl = m_cobj.m_oData.GetAttr(1);
                iTrace = g_iFangJuNeedNum[ilvl];
                if (iTrace > 5)
                {
                    iTrace = 5;
                }
            }
        }
        else
        {
            int ilvl = m_cobj.m_oData.GetAttr(1);
            iTrace = ilvl + 1;
        }

        // The slot starts disabled and is enabled only below, when the player is short.
        m_iconSlots[index].ServedObj = cobj;
        m_iconSlots[index].IsEnable = false;
        m_iconSlots[index].SetTrace(iTrace, false);

        CIsContainer p = CGameWorld.MainRole().GetBackPack();
        int iCount = p.Count(cobj.QueryItem().m_iItemID);
        // A negative count returns early, leaving the label, colour and flag from the previous
        // refresh.
        if (iCount < 0)
        {
            return;
        }
        if(iCount >= iTrace)
        {
            m_NumLab[index].color = Color.green;
            isEnoughCailiao[index] = true;
        }
        else
        {
            m_iconSlots[index].IsEnable = true;
            m_NumLab[index].color = Color.red;
            isEnoughCailiao[index] = false;
            // Example: needing 4 with 1 in the bag records 3 and shows "1/4" in red.
            m_iNeedBuyNum = iTrace - iCount;
        }
        m_NumLab[index].text = string.Format("{0}/{1}", iCount, iTrace);
    }
    /// <summary>
    /// 显示const和成功率
    /// </summary>
    public void ShowConstAndSuccess()
    {
        // Reads the per-type table for the current level (0 to 19, the array range), then sets the
        // cost label and m_money, and finally the success rate.
        CIsObject cobj = m_cobj;
        if (cobj == null)
        {
            return;
        }

        CIsItem pItem = cobj.QueryItem();
        CIsData pData = cobj.QueryData();
        if (pItem == null || pData == null)
        {
            return;
        }
        stFangEnhanceInfo fanginfo = CGameWorld.GetItemManager().GetFangEnhanceInfo((int)pItem.m_eType);
        if (fanginfo == null)
        {
            return;
        }
        int ilvl = pData.GetAttr(1);
        if (ilvl < 0 || ilvl >= 20)
        {
            return;
        }
        int itongban = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
        // The cost is green when the stored currency attribute covers it, red otherwise; m_money
        // is set even if the method returns before the rate is shown.
        Color color = itongban >= fanginfo.m_iMoney[ilvl] ? Color.green : Color.red;
        m_money = fanginfo.m_iMoney[ilvl];
        m_ConstLab.text = IcColorDB.GetColorFormatStr(color, fanginfo.m_iMoney[ilvl].ToString());

        int imatrialLuck = 0;
        CIsItem pIsItem = CGameWorld.GetItemManager().Search(CailiaoObj[0].QueryItem().m_iItemID);
        if(pIsItem == null)
        {
            return;
        }
        // The rate is 8400 divided by the level's base luck, using integer division, and clamped
        // to 1..100. A base of 200 gives 42%; a base of 84 or less gives 100%.
        imatrialLuck += 8400;

        int iBaseLuck = fanginfo.m_iBaseLuck[ilvl];
        if (iBaseLuck < 1)
        {
            // A base below 1 becomes 1000000, which makes the quotient 0 and so a displayed rate
            // of 1%.
            iBaseLuck = 1000000;
        }

        long isuccess = imatrialLuck / iBaseLuck;
        if (isuccess < 1)
        {
            isuccess = 1;
        }
        else if (isuccess > 100)
        {
            isuccess = 100;
        }
        m_SuccessLab.text = string.Format("{0}:{1}%", Language.Get("SuccessRate"), isuccess);
    }

    // 显示属性信息
    private void ShowShuxingInfo(CIsObject cobj, int index)
    {
        if (cobj == null || index < 0 || index > MAX_SHUXINGIFO)
        {
            return;
        }

        CIsItem pItem = cobj.QueryItem();
        if (pItem == null)
        {
            return;
        }
        CIsData pData = cobj.QueryData();
        if (pData == null)
        {
            return;
        }

        m_slot[index].ServedObj = cobj;
        m_QianghuaNameLab[index].text = cobj.QualityName;

		// When the two role attributes are 20 and 21, both values appear on the first row as a
		// range "a~b" and the second row is hidden.
		if (pItem.m_iRoleAttr1 == 20 && pItem.m_iRoleAttr2 == 21)
        {
            m_FirstQianghuaInfo[index].transform.parent.gameObject.SetActive(true);

            int iValue = 0;
            int iValue2 = 0;
            bool bcolor2 = pData.GetAttrNumTow(out iValue, out iValue2, pItem);
            if (bcolor2)
            {
                if (index == 0)
                {
                    m_FirstQianghuaInfo[index].text = string.Format("[ceb089]{0}:[-][FF64FF]{1}~{2}[-]", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), iValue, iValue2);
                }
                else
                {
                    m_FirstQianghuaInfo[index].text = string.Format("[FF64FF]{0}~{1}[-]", iValue, iValue2);
                }
            }
            else
            {
                if (index == 0)
                {
                    m_FirstQianghuaInfo[index].text = string.Format("[ceb089]{0}:{1}~{2}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), iValue, iValue2);
                }
                else
                {
                    m_FirstQianghuaInfo[index].text = string.Format("{0}~{1}", iValue, iValue2);
                }
            }

            m_SecondQianghuaInfo[index].transform.parent.gameObject.SetActive(false);
            m_shuxingParendGrid[index].enabled = true;
        }
        else
        {
            // Otherwise each attribute with an id above 0 gets its own row, and an id of 0 or less
            // hides that row.
            int iValue = 0;
            int iValue2 = 0;
            bool bcolor2 = pData.GetAttrNumTow(out iValue, out iValue2, pItem);
            m_FirstQianghuaInfo[index].transform.parent.gameObject.SetActive(true);
            m_SecondQianghuaInfo[index].transform.parent.gameObject.SetActive(true);
            if (bcolor2)
            {
                if (pItem.m_iRoleAttr1 > 0)
                {
                    if (index == 0)
                    {
                        m_FirstQianghuaInfo[index].text = string.Format("[ceb089]{0}:[-]  [FF64FF]{1}[-]",
                            CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), iValue);
                    }
                    else
                    {
                        m_FirstQianghuaInfo[index].text = string.Format("[FF64FF]{0}[-]",
                            iValue);
                    }
                }
                else
                {
                    m_FirstQianghuaInfo[index].transform.parent.gameObject.SetActive(false);
                }

                if (pItem.m_iRoleAttr2 > 0)
                {
                    if (index == 0)
                    {
                        m_SecondQianghuaInfo[index].text = string.Format("[ceb089]{0}:[-]  [FF64FF]{1}[-]",
                           CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr2), iValue2);
                    }
                    else
                    {
                        m_SecondQianghuaInfo[index].text = string.Format("[FF64FF]{0}[-]",
                           iValue2);
                    }
                }
                else
                {
                    m_SecondQianghuaInfo[index].transform.parent.gameObject.SetActive(false);
                }
                m_shuxingParendGrid[index].enabled = true;
            }
            else
            {
                // When GetAttrNumTow returns false, the rows use data attributes 3 and 4 instead
                // of its outputs.
                if (pItem.m_iRoleAttr1 > 0)
                {
                    if (index == 0)
                    {
                        m_FirstQianghuaInfo[index].text = string.Format("[ceb089]{0}:[-]  {1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), pData.GetAttr(3));
                    }
                    else
                    {
                        m_FirstQianghuaInfo[index].text = string.Format("{0}", pData.GetAttr(3));
                    }
                }
                else
                {
                     m_FirstQianghuaInfo[index].transform.parent.gameObject.SetActive(false);
                }

                if (pItem.m_iRoleAttr2 > 0)
                {
                    if (index == 0)
                    {
                        m_SecondQianghuaInfo[index].text = string.Format("[ceb089]{0}:[-]  {1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr2), pData.GetAttr(4));
                    }
                    else
                    {
                        m_SecondQianghuaInfo[index].text = string.Format("{0}", pData.GetAttr(4));
                    }
                }
                else
                {
                    m_SecondQianghuaInfo[index].transform.parent.gameObject.SetActive(false);
                }

                m_shuxingParendGrid[index].enabled = true;
            }
        }
    }
    /// <summary>
    /// 显示额外属性
    /// </summary>
    private void ShoweWaiSHuxingInfo(CIsObject cobj, int index)
    {
        if (cobj == null || index < 0 || index > MAX_SHUXINGIFO)
        {
            return;
        }

        CIsItem pItem = cobj.QueryItem();
        if (pItem == null)
        {
            return;
        }
        CIsData pData = cobj.QueryData();
        if (pData == null)
        {
            return;
        }

        string[] s_Estrs = new string[6];
        UILabel u_Euilabel;
        Vector3 v_pos = Vector3.zero;
        m_EwaiInfos[index].SetActive(true);

        int ilen = pData.iMaxEwai();
        if (ilen <= 6)
        {
            for (int i = 0; i < ilen; i++)
            {
                if (i < pData.m_iCountEndAttr)
                {
                    if(index == 0)
                    {
                        // Column 0 uses GetStrInfo and column 1 uses GetInfo for the same
                        // attribute.
                        s_Estrs[i] = pData.m_endAttr[i].GetStrInfo();
                    }
                    else
                    {
                        s_Estrs[i] = pData.m_endAttr[i].GetInfo();
                    }

                    if (index == 0)
                    {
                        u_Euilabel = m_EwaiInfoBefore[i];
                    }
                    else
                    {
                        u_Euilabel = m_EwaiInfobehand[i];
                    }
                    v_pos = m_oVes[i];
                    
                    // In column 0, an attribute with a negative id gets a gem sprite at x+9 with
                    // its label moved to x+27; column 1 hides that row.
                    if (pData.m_endAttr[i].m_iId < 0)
                    {
                        if (index == 1)
                        {
                            u_Euilabel.gameObject.SetActive(false);
                        }
                        else
                        {
                            GameObject gobao = CUtil.AddChild(m_obaoshiObjParent, m_baoshiItem, false);
                            if (gobao == null)
                            {
                                // A failed AddChild ends the whole layout, leaving later rows as
                                // they were; a missing UISprite only skips this row.
                                return;
                            }
                            gobao.SetActive(true);
                            UISprite usp = gobao.GetComponent<UISprite>();
                            if (usp == null)
                            {
                                continue;
                            }
                            usp.spriteName = ATTR_BAOSHI_YOU;
                            gobao.transform.localPosition = new Vector3(v_pos.x + 9, v_pos.y, v_pos.z);

                            u_Euilabel.gameObject.SetActive(true);
                            u_Euilabel.transform.localPosition = new Vector3(v_pos.x + 27, v_pos.y, v_pos.z);
                            u_Euilabel.text = s_Estrs[i];
                        }
                    }
                    else
                    {
                        // Rows without a marker go back to the recorded position, undoing any +27
                        // shift from an earlier build. Column 1 labels take column 0's recorded
                        // local positions.
                        u_Euilabel.transform.localPosition = v_pos;
                        if (index == 0)
                        {
                            m_EwaiInfoBefore[i].gameObject.SetActive(true);
                            m_EwaiInfoBefore[i].text = s_Estrs[i];
                        }
                        else
                        {
                            m_EwaiInfobehand[i].gameObject.SetActive(true);
                            m_EwaiInfobehand[i].text = s_Estrs[i];
                        }
                    }
                    
                    m_bg.SetActive(true);
                }
                else if (i >= pData.m_iCountEndAttr && i < ilen)
                {
                    // Open rows appear only in column 0, marked with ATTR_BAOSHI_WU and the grey
                    // TipsCanInlayGem text.
                    if (index == 0)
                    {
                        u_Euilabel = m_EwaiInfoBefore[i];
                        u_Euilabel.gameObject.SetActive(true);

                        v_pos = m_oVes[i];
                        GameObject gobao = CUtil.AddChild(m_obaoshiObjParent, m_baoshiItem, false);
                        if (gobao == null)
                        {
                            return;
                        }
                        gobao.SetActive(true);

                        UISprite usp = gobao.GetComponent<UISprite>();
                        if (usp == null)
                        {
                            continue;
                        }
                        usp.spriteName = ATTR_BAOSHI_WU;
                        gobao.transform.localPosition = new Vector3(v_pos.x + 9, v_pos.y, v_pos.z);

                        u_Euilabel.transform.localPosition = new Vector3(v_pos.x + 27, v_pos.y, v_pos.z);
                        u_Euilabel.text = string.Format("[808080]" + Language.Get("TipsCanInlayGem") + "[-]");
                    }
                    else
                    {
                        m_EwaiInfobehand[i].gameObject.SetActive(false);
                    }
                }
            }
            // Rows from ilen up to 5 are hidden in the column being drawn.
            int icha = 6 - ilen;
            if (icha > 0)
            {
                for (int i = ilen; i < 6; i++)
                {
                    if (index == 0)
                    {
                        m_EwaiInfoBefore[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        m_EwaiInfobehand[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            m_EwaiInfos[index].SetActive(false);
            m_bg.SetActive(false);
        }
    }

    /// <summary>
    /// 强化的结果刷新
    /// </summary>
    /// <param name="cobj"></param>
    public void RefreshQiangHuaResult(int iId, CIsObject cobj)
    {
        
        if (iId <= 0)
        {
            RefreshObj();
            if (pQianghuaResultFail == null)
            {
                pQianghuaResultFail = CGameWorld.GetEffectManager().AddEffectPosition(5008, m_effectParent.transform.position, 0.0f, Quaternion.identity);
                if (pQianghuaResultFail != null)
                {
                    pQianghuaResultFail.SetPosition(Vector3.zero);
                    pQianghuaResultFail.CreateEffect();
                    pQianghuaResultFail.SetParant(m_effectParent.transform, true, true);
                    pQianghuaResultFail.SetScale(1.0f);
                    pQianghuaResultFail.PlayEffect();
                }
            }
            else
            {
                pQianghuaResultFail.Delete();
                pQianghuaResultFail.PlayEffect();
            }
        }
        if (iId == 1)
        {
            if(cobj == null)
            {
                return;
            }
            m_cobj = cobj;
            RefreshObj();
            if (pQianghuaResultSuccess == null)
            {
                pQianghuaResultSuccess = CGameWorld.GetEffectManager().AddEffectPosition(5007, m_effectParent.transform.position, 0.0f, Quaternion.identity);
                if (pQianghuaResultSuccess != null)
                {
                    pQianghuaResultSuccess.SetPosition(Vector3.zero);
                    pQianghuaResultSuccess.CreateEffect();
                    pQianghuaResultSuccess.SetParant(m_effectParent.transform, true, true);
                    pQianghuaResultSuccess.SetScale(1.0f);
                    pQianghuaResultSuccess.PlayEffect();
                }
            }
            else
            {
                pQianghuaResultSuccess.Delete();
                pQianghuaResultSuccess.PlayEffect();
            }
        }
        // A new effect id means the old level effect is destroyed and rebuilt. For example, a send
        // at level 9 chose 5023, and the first send from level 10 chooses 5024.
        if(m_ilvleffect != m_iNowLvlEffect)
        {
            m_iNowLvlEffect = m_ilvleffect;
            if (m_ShandianFirstEffect != null)
            {
                m_ShandianFirstEffect.DestroyEffect();
                m_ShandianFirstEffect = null;
            }
        }
       
        if(m_ShandianFirstEffect == null)
        {
            m_ShandianFirstEffect = CGameWorld.GetEffectManager().AddEffectPosition(m_iNowLvlEffect, m_SDeffectParent.transform.position, 0.0f, Quaternion.identity);
            if (m_ShandianFirstEffect != null)
            {
                m_ShandianFirstEffect.SetPosition(Vector3.zero);
                m_ShandianFirstEffect.CreateEffect();
                m_ShandianFirstEffect.SetParant(m_SDeffectParent.transform, true, true);
                m_ShandianFirstEffect.SetScale(1.0f);
                m_ShandianFirstEffect.PlayEffect();
            }
        }
        else
        {  
            m_ShandianFirstEffect.Delete();
            m_ShandianFirstEffect.PlayEffect();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
