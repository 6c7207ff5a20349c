/*
 * Runs a suit-compose window: it lists the player's backpack suit pieces that match the active
 * compose entry's vocation, lets the player tick exactly three as ingredients, and shows the
 * materials, coin cost, success rate and a preview of possible results. The first ticked piece
 * fixes the type (weapon or other), and the list is filtered so the other two must match it.
 * ClickGou keeps the slot arrays, materials display and preview in step. The compose button checks
 * slots, materials and coins, plays a rotation tween, then sends the chosen object ids to the
 * server. GetResult handles the reply: it plays a success or fail effect, then either rebuilds
 * everything or drops only the failed ingredient.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// MonoBehaviour for the compose window; all state lives in the per-instance arrays below, indexed
/// 0..MAX_CAILIAOITEM-1 for ingredients and 0..MAX_CAILIAO-1 for required materials.
/// </summary>
public class IcTaozhuangHc : MonoBehaviour
{
    /// <summary>
    /// Number of ingredient pieces a compose needs; HaveEmptyNum must reach 0 before composing is
    /// allowed.
    /// </summary>
    private const int MAX_CAILIAOITEM = 3;
    /// <summary>
    /// Number of required-material slots: slot 0 always shows configured material index 2, and slot
    /// 1 shows index 0 or 1 depending on the chosen type.
    /// </summary>
    private const int MAX_CAILIAO = 2;

    [SerializeField]
    private GameObject m_HechengBtn = null;
    [SerializeField]
    private GameObject m_GuizeBtn = null;
    [SerializeField]
    private GameObject m_CloseBtn = null;
    [SerializeField]
    private GameObject m_closeSuccess = null;
    [SerializeField]
    private UILabel m_NeedMoneylab = null;
    [SerializeField]
    private GameObject m_ResultItem = null;
    [SerializeField]
    private UILabel m_SuccessRatlab = null;
    [SerializeField]
    private GameObject m_LookItemParents = null;
    [SerializeField]
    private UIGrid m_lookItemGrid = null;


    [SerializeField]
    private TaoZhuangHcItem m_Model = null;
    [SerializeField]
    private GameObject m_RightPanel = null;
    [SerializeField]
    private UIGrid m_RightGrid = null;

    [SerializeField]
    private UITexture m_topBgTex = null;
    [SerializeField]
    private UITexture m_BgTex = null;
    [SerializeField]
    private UILabel m_GetItemName = null;
    /// <summary>
    /// Return values of the two GetTmpPic calls in SetPic; OnDestroy unloads a texture through
    /// Resources.UnloadAsset only when its flag is false.
    /// </summary>
    private bool m_bloadSuccess;
    private bool bm_bloadBg;

    [SerializeField]
    private GameObject m_effectpanel = null;
    [SerializeField]
    private GameObject m_effectFailpanel = null;

    /// <summary>
    /// Item type of the first piece ticked while all slots were empty; SetYulanInfo uses it to
    /// choose the weapon or armor start id for the preview.
    /// </summary>
    private int m_iBeginType = 0;

    [SerializeField]
    private GameObject[] m_IconCailiao = new GameObject[MAX_CAILIAOITEM];
    [SerializeField]
    private GameObject[] m_NeedCailiaoIcon = new GameObject[MAX_CAILIAO];
    [SerializeField]
    private UILabel[] m_NeedCailiaoCountlab = new UILabel[MAX_CAILIAO];

    /// <summary>
    /// Visible ingredient slots, created once from the itemSlot prefab in InitStartSlots and reused
    /// by hiding and disabling them.
    /// </summary>
    private IcSlot[] m_IconSlot = new IcSlot[MAX_CAILIAOITEM];

    private IcSlot[] m_NeedCailiaoSlot = new IcSlot[MAX_CAILIAO];

    /// <summary>
    /// Mirrors whether m_ChooseSlot[i] is filled; ClickGou scans it to find the first free
    /// ingredient position.
    /// </summary>
    private bool[] m_bHaveIcon = new bool[MAX_CAILIAOITEM];

    private IcSlot m_ResultSlot = null;

    /// <summary>
    /// Every row created in InitFirstInfo, in the same order as AllList; the weapon and non-weapon
    /// lists below hold the same row objects split by AllList[i]'s item type, and ShowItemGrid
    /// hides rows by membership in them.
    /// </summary>
    private List<TaoZhuangHcItem> m_AllTaozhuangList = new List<TaoZhuangHcItem>();
    private List<TaoZhuangHcItem> m_AllTaozhuangWuqiList = new List<TaoZhuangHcItem>();
    private List<TaoZhuangHcItem> m_AllTaoZhuangFangjulist = new List<TaoZhuangHcItem>();

    /// <summary>
    /// Backpack objects returned for the active vocation; index i here pairs with
    /// m_AllTaozhuangList[i].
    /// </summary>
    private List<CIsObject> AllList = new List<CIsObject>();
    /// <summary>
    /// Per-row delay step for the row scale-in animation; row i starts after waitTime * i seconds.
    /// </summary>
    private float waitTime = 0.15f;

    /// <summary>
    /// Strength level (EAT_Lvl) of the piece in each ingredient slot, 0 when empty; the highest
    /// value is stamped onto every preview item.
    /// </summary>
    private int[] m_istrenghLvl = new int[MAX_CAILIAOITEM];

    /// <summary>
    /// Either null (empty) or the same IcSlot as m_IconSlot[i]; HaveEmptyNum counts nulls here, and
    /// GoHecheng sends the ServedObj ids in this order.
    /// </summary>
    private IcSlot[] m_ChooseSlot = new IcSlot[MAX_CAILIAOITEM];

    /// <summary>
    /// Result effects created lazily on the first success or failure and then replayed on later
    /// results.
    /// </summary>
    private IcEffectFixPosition pQianghuaResultSuccess = null;
    private IcEffectFixPosition pQianghuaResultFail = null;

    /// <summary>
    /// Which configured material (0 or 1) is shown in material slot 1, or -1 after clear(); BuyBack
    /// reads it to redraw the same material.
    /// </summary>
    private int m_iCailiaoIndex = -1;
    /// <summary>
    /// Per material slot, whether the backpack count meets the requirement; set by ShowIcon and
    /// checked in order by HeChengBtnClick.
    /// </summary>
    private bool[] m_benough = new bool[MAX_CAILIAO];

    /// <summary>
    /// Distinct preview item ids built by SetYulanInfo and turned into slots by SetYulanSlot.
    /// </summary>
    private List<int> m_iItemIdList = new List<int>();
    #region menber
    /// <summary>
    /// Write-only label setters that skip the write when the label is not assigned; clear() uses
    /// them to blank both labels.
    /// </summary>
    private string NeedMoney
    {
        set
        {
            if (m_NeedMoneylab != null)
            {
                m_NeedMoneylab.text = value;
            }
        }
    }

    private string SuccessRat
    {
        set
        {
            if (m_SuccessRatlab != null)
            {
                m_SuccessRatlab.text = value;
            }
        }
    }
    #endregion
    /// <summary>
    /// Registers this instance on the shared UI manager as TaoZhuanHcManage, which makes its public
    /// GetResult and BuyBack reachable from there.
    /// </summary>
    private void Awake()
    {
        IcCommonUIManager.Instance.TaoZhuanHcManage = this;
    }
    // Use this for initialization
    void Start()
    {
        // Slots must exist before the list is built, because ClickGou (wired as each row's
        // callback) writes into m_IconSlot; at this point m_ChooseSlot is all null, so no row
        // starts ticked.
        InitButtons();
        InitStartSlots();
        InitFirstInfo();
        SetPic();
        SetLanguage();
    }

    /// <summary>
    /// Looks up child labels by fixed hierarchy paths and fills them with localized strings; a
    /// renamed child would make FindChild return null here.
    /// </summary>
    private void SetLanguage()
    {
        base.transform.FindChild("bgs/frames/yulan/GameObject/Yulanlab").GetComponent<UILabel>().text = Language.Get("SuitCompose_3");
        m_GuizeBtn.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextBtnRules");
        m_HechengBtn.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Hero_Compound");
        m_closeSuccess.GetComponent<UILabel>().text = Language.Get("SuitCompose_5");
    }

    /// <summary>
    /// Loads both background textures and keeps the loader's return values for OnDestroy.
    /// </summary>
    private void SetPic()
    {
        m_bloadSuccess = MyTxtResources.GetTmpPic("uipic/Others/bg_018", m_topBgTex);
        bm_bloadBg = MyTxtResources.GetTmpPic("uipic/Others/bg_017", m_BgTex);
    }

    /// <summary>
    /// Releases textures based on the SetPic flags, then drops the texture and list references so
    /// nothing is reachable after the window is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (m_topBgTex != null)
        {
            if (!m_bloadSuccess)
            {
                Resources.UnloadAsset(m_topBgTex.mainTexture);
            }
            m_topBgTex.mainTexture = null;
            m_topBgTex = null;
        }

        if (m_BgTex != null)
        {
            if (!bm_bloadBg)
            {
                Resources.UnloadAsset(m_BgTex.mainTexture);
            }
            m_BgTex.mainTexture = null;
            m_BgTex = null;
        }

        m_AllTaozhuangList = null;
        m_AllTaozhuangWuqiList = null;
        m_AllTaoZhuangFangjulist = null;
    }

    // initButtons
    private void InitButtons()
    {
        // The -1 passed to UIEventListener.Get is handed through as is; each button gets exactly
        // one handler here because InitButtons runs once from Start.
        UIEventListener.Get(m_HechengBtn, -1).onClick += HeChengBtnClick;
        UIEventListener.Get(m_GuizeBtn, -1).onClick += GuiZeClick;
        UIEventListener.Get(m_CloseBtn, -1).onClick += CloseClick;
        UIEventListener.Get(m_closeSuccess, -1).onClick += CloseSuccessClick;
    }

    // HeChengBtnClick
    private void HeChengBtnClick(GameObject go)
    {
        // Checks run in a fixed order: all three slots filled, compose entry present, material 0,
        // material 1, then coin payment; only after TryUseTongBan succeeds does the animation and
        // send start.
        if (go == null)
        {
            return;
        }
        
        int iEmptNum = HaveEmptyNum();
        if (iEmptNum > 0)                       // 合成材料不满3个不能合成
        {
            IcMessageQueue.PushMessage(Language.Get("SuitCompose_1"));
            return;
        }
        stTaoZhuangHC TzhOne = CGameWorld.GetActiveDataManage().FindTaoZhuangHC();
        if (TzhOne == null)
        {
            return;
        }
        if (!m_benough[0]) // 首先判断材料
        {
            if (IcCommonUIManager.Instance != null)
            {
                // Material slot 0 displays configured index 2 (see GetCailiaoIconAndSuccessRate),
                // so the quick-buy uses that same id and count.
                IcCommonUIManager.Instance.BuyQuick(TzhOne.m_HCcailiaoId[2], TzhOne.m_HCcailiaoNum[2]); // 材料不足买材料
                return;
            }
        }
        if (!m_benough[1])
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_202"));
            return;
        }

        // Coins are charged here on the client side before the packet is sent; if the charge
        // fails, nothing is animated or sent.
        if (!CGameWorld.MainRole().TryUseTongBan(TzhOne.m_money))
        {
            return;
        }
       
        // The rotation tween on the background drives the wait: GoHecheng sends shortly before it
        // finishes, e.g. with a 1.0 s tween the packet goes out after 0.8 s.
        TweenRotation tw = m_BgTex.GetComponent<TweenRotation>();
        if (tw == null)
        {
            return;
        }
        tw.ResetToBeginning();
        tw.PlayForward();
        StartCoroutine(GoHecheng(tw.duration));        
    }

    private IEnumerator GoHecheng(float itime)
    {
        // Waits the tween length minus 0.2 s, then builds the compose packet: command short,
        // sub-command byte, an int 0, then one int object id per filled ingredient slot in slot
        // order.
        yield return new WaitForSeconds(itime-0.2f);
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            // 客户端发送合成协议
            CG_CmdPacket pPacket = net.BeginWrite();

            if (pPacket != null)
            {
                pPacket.WriteShort(CmdDefine.c2r_do_item);
                pPacket.WriteByte((sbyte)TO_CMD.EOM_Suit_Compose);
                pPacket.WriteInt(0);

                // Empty slots or slots without a CIsObject are skipped, so the packet would carry
                // fewer than three ids; HeChengBtnClick only starts this when all three are
                // filled.
                for (int j = 0; j < MAX_CAILIAOITEM; j++)
                {
                    if (m_ChooseSlot[j] == null)
                        continue;

                    CIsObject cObj = m_ChooseSlot[j].ServedObj as CIsObject;
                    if (cObj == null)
                        continue;

                    pPacket.WriteInt((int)cObj.m_oId);
                }

                net.Send(pPacket);
            }
        }        
    }

    // GuiZeClick
    private void GuiZeClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Runs the rule script whose path ends in the numeric value of the compose-rules enum.
        IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", (int)IcLuaConst.IcLuaConst_Rule.LuaEnum_taozhuangHecheng));
    }

    // CloseClick
    private void CloseClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Asks the UI manager to remove this window by its registered name.
        IcCommonUIManager.Instance.DeleteWindow("TaozhuangHC", true);
    }
    private void CloseSuccessClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Hides the success result item and its effect panel, dismissing the success display.
        m_ResultItem.SetActive(false);
        m_effectpanel.SetActive(false);
    }

    // initFirstInfo
    private void InitFirstInfo()//展示背包所有有的同职业的套装的信息
    {
        // Rebuilds the right-hand list from scratch: it fetches matching backpack pieces, deletes
        // existing rows, and creates one row per piece, re-ticking any piece still referenced by
        // m_ChooseSlot.
        stTaoZhuangHC TzhOne = CGameWorld.GetActiveDataManage().FindTaoZhuangHC();
        if (TzhOne == null)
        {
            return;
        }
        CIsContainer pack = CGameWorld.MainRole().GetBackPack();
        if (pack == null)
        {
            return;
        }

        AllList = pack.GetItemByTaoZhuangId(TzhOne.m_vocation);// 所有同职业背包中的套装

        if (AllList == null)
        {
            return;
        }

        // Children and all three lists are emptied first, so on each pass m_AllTaozhuangList.Count
        // equals i and the branch below creates a new row for every backpack piece.
        CUtil.DeleteAllChildren(m_RightGrid.gameObject);
        m_AllTaozhuangList.Clear();
        m_AllTaozhuangWuqiList.Clear();
        m_AllTaoZhuangFangjulist.Clear();
        for (int i = 0; i < AllList.Count; i++)
        {
            if (i >= m_AllTaozhuangList.Count || m_AllTaozhuangList.Count == 0)
            {
                GameObject item = CUtil.AddChild(m_RightGrid.gameObject , m_Model.gameObject , false);
                if (item != null)
                {
                    item.SetActive(true);
                    // Rows start with zero X and Z scale so they stay invisible until Play runs
                    // their TweenScale after a staggered delay.
                    item.transform.localScale = new Vector3(0, 1, 0);
                    TaoZhuangHcItem hcItem = item.GetComponent<TaoZhuangHcItem>();
                    if (hcItem != null)
                    {
                        m_AllTaozhuangList.Add(hcItem);
                        if (AllList[i].m_pItem.m_eType == EIsType.EIS_Weapon)
                        {
                            m_AllTaozhuangWuqiList.Add(hcItem);
                        }
                        else
                        {
                            m_AllTaoZhuangFangjulist.Add(hcItem);
                        }
                        hcItem.ShowGouOrNot(false);
                    }
                }
            }
            m_AllTaozhuangList[i].gameObject.SetActive(true);
            m_AllTaozhuangList[i].SetItemInfo(AllList[i]);
            m_AllTaozhuangList[i].ShowGouOrNot(false);

            // Compares by object identity with the ServedObj of each filled slot, so after a
            // rebuild, pieces that are still selected show their tick again.
            for (int j = 0; j < 3; j++)
            {
                if (m_ChooseSlot[j] == null)
                    continue;

                if (m_AllTaozhuangList[i].m_NowCisObj == m_ChooseSlot[j].ServedObj)
                {
                    m_AllTaozhuangList[i].m_bchoose = true;
                    m_AllTaozhuangList[i].ShowGouOrNot(true);
                }
            }            
            
            // Registers ClickGou as this row's tick callback; rows are new objects after a
            // rebuild, so the handler is not stacked on an old row.
            m_AllTaozhuangList[i].AddHCGouCallBack(ClickGou);
            StartCoroutine(Play(i, m_AllTaozhuangList[i]));
        }

        if (m_RightGrid != null)
        {
            m_RightGrid.enabled = true;
        }
    }

    private IEnumerator Play(int iNdex , TaoZhuangHcItem taozhuangItem)
    {
        // Row 0 plays at once, and row 3 waits 0.45 s with the default 0.15 s step; a row
        // destroyed in the meantime is skipped by the null check.
        yield return new WaitForSeconds(waitTime * iNdex);
        if (taozhuangItem != null)
        {
            TweenScale tweenSca = taozhuangItem.gameObject.GetComponent<TweenScale>();
            if (tweenSca != null)
            {
                tweenSca.ResetToBeginning();
                tweenSca.PlayForward();
            }
        }
    }

    // initStartSlots
    private void InitStartSlots()
    {
        // 打开合成界面，右边面板向左滑动
        SpringPanelBack();
        //初始化可高需要合成的道具的的框
        for (int i = 0; i < MAX_CAILIAOITEM; ++i)
        {
            // First run creates the slot under its holder from the itemSlot prefab; later runs
            // only hide and disable the existing slot. A null prefab leaves the entry null.
            if (m_IconSlot[i] == null)
            {
                GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
                if (prefab != null)
                {
                    GameObject slotObj = CUtil.AddChild(m_IconCailiao[i], prefab, false);
                    if (slotObj != null)
                    {
                        m_IconSlot[i] = slotObj.GetComponent<IcSlot>();
                        m_IconSlot[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                m_IconSlot[i].gameObject.SetActive(false);
                m_IconSlot[i].IsEnable = false;
            }
        }

        // 初始化需要材料框
        for (int j = 0; j < MAX_CAILIAO; j++)
        {
            if (m_NeedCailiaoSlot[j] == null)
            {
                GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
                if (prefab != null)
                {
                    GameObject slotObj = CUtil.AddChild(m_NeedCailiaoIcon[j], prefab, false);
                    if (slotObj != null)
                    {
                        m_NeedCailiaoSlot[j] = slotObj.GetComponent<IcSlot>();
                        m_NeedCailiaoSlot[j].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                m_NeedCailiaoSlot[j].gameObject.SetActive(false);
                m_NeedCailiaoSlot[j].IsEnable = false;
            }
        }
    }

    // ClickGou     // 勾中以后返回当前点击道具信息
    private void ClickGou(TaoZhuangHcItem PHcItem)
    {
        // Toggles one backpack piece in or out of the three ingredient slots and then refreshes
        // the materials, the filtering and the preview.
        if (PHcItem == null)
        {
            return;
        }

        bool bnoChange = false;
        if (PHcItem.m_NowCisObj == null)
        {
            return;
        }

        // 选择的时候判断，已选的取消限制
        if (PHcItem.m_bchoose == true)
        {
            // Deselect path: finds the slot whose ServedObj is this piece, empties it and resets
            // its flags; bnoChange records whether a match was found so the row's tick is cleared
            // only then.
            for (int i = 0; i < MAX_CAILIAOITEM; i++)
            {
                if (m_ChooseSlot[i] == null)
                {
                    continue;
                }
                CIsObject cObj = m_ChooseSlot[i].ServedObj as CIsObject;
                if (cObj == null)
                {
                    continue;
                }
                if (cObj == PHcItem.m_NowCisObj)
                {
                    // 取消以后去掉相关选择
                    m_ChooseSlot[i] = null;
                    m_IconSlot[i].gameObject.SetActive(false);
                    m_IconSlot[i].IsEnable = false;
                    m_bHaveIcon[i] = false;
                    m_istrenghLvl[i] = 0;
                    bnoChange = true;
                    break;
                }
            }
            // After removal, 3 empty slots means nothing is chosen, so materials are cleared and
            // SetChooseType(0) shows all rows again; any empty slot removes the preview, which
            // only exists when all three are filled.
            int iEmptNum = HaveEmptyNum();
            if (iEmptNum == MAX_CAILIAOITEM)// 全部取消需要消息材料图标
            {
                GetCailiaoIconAndSuccessRate(0);
                SetChooseType(0);
                
            }
            if (iEmptNum > 0)// 预览消失
            {
                SetYulanNone();
            }
            if (bnoChange == true)
            {
                PHcItem.ShowGouOrNot(false);
                PHcItem.m_bchoose = false;
            }
        }
        else
        {
            // Select path: with 0 empty slots the choice is refused with a message.
            int iEmptNum = HaveEmptyNum();
            if (iEmptNum == 0)
            {
                IcMessageQueue.PushMessage(Language.Get("SuitCompose_2"));
                return;
            }

            // First pick (all slots empty): it hides any previous result slot, shows materials for
            // this piece's type, filters the list to that type, and always fills slot 0.
            if (iEmptNum == MAX_CAILIAOITEM)// 第一个
            {
                if (m_ResultSlot != null)
                {
                    m_ResultSlot.gameObject.SetActive(false);
                    m_ResultSlot.IsEnable = false;
                }
                PHcItem.m_bchoose = !PHcItem.m_bchoose;
                PHcItem.ShowGouOrNot(PHcItem.m_bchoose);

                // The item type chosen here drives both the material set and which rows remain
                // visible for the next two picks.
                EIsType type = PHcItem.m_NowCisObj.m_pItem.m_eType;

                GetCailiaoIconAndSuccessRate((int)type);

                SetChooseType((int)type);

                m_IconSlot[0].gameObject.SetActive(true);
                m_IconSlot[0].ServedObj = PHcItem.m_NowCisObj;
                m_IconSlot[0].IsEnable = true;

                m_ChooseSlot[0] = m_IconSlot[0];   // 记录对应的道具
                m_istrenghLvl[0] = PHcItem.m_NowCisObj.QueryData().GetAttr((int)EAttrType.EAT_Lvl);
                m_bHaveIcon[0] = true;
                m_iBeginType = (int)type;
            }
            else
            {
                // Later picks go into the lowest slot whose m_bHaveIcon is false, so freeing slot
                // 1 of three and picking again fills slot 1.
                int iindex = 0;             // 按照可以转入的写入
                for (int i = 0; i < MAX_CAILIAOITEM; i++)
                {
                    if (m_bHaveIcon[i] == false)
                    {
                        iindex = i;
                        break;
                    }

                }
                m_IconSlot[iindex].gameObject.SetActive(true);
                m_IconSlot[iindex].ServedObj = PHcItem.m_NowCisObj;
                m_IconSlot[iindex].IsEnable = true;

                m_ChooseSlot[iindex] = m_IconSlot[iindex]; // 记录对应的道具
                m_bHaveIcon[iindex] = true;
                m_istrenghLvl[iindex] = PHcItem.m_NowCisObj.QueryData().GetAttr((int)EAttrType.EAT_Lvl);
                PHcItem.m_bchoose = !PHcItem.m_bchoose;
                PHcItem.ShowGouOrNot(PHcItem.m_bchoose);
            }
            // The preview is built only once all three slots are filled.
            int imm = HaveEmptyNum();
            if (imm == 0)
            {
                SetYulanInfo();
            }
        }
    }

    /// <summary>
    /// Counts null entries in m_ChooseSlot, so the result ranges from 0 (all chosen) to
    /// MAX_CAILIAOITEM (none chosen).
    /// </summary>
    int HaveEmptyNum()
    {
        int iEmptyNum = 0;
        for (int i = 0; i < MAX_CAILIAOITEM; i++)
        {
            if (m_ChooseSlot[i] == null)
            {
                iEmptyNum = iEmptyNum + 1;
            }
        }
        return iEmptyNum;
    }
    /// <summary>
    /// 第一个选择的类型决定剩下的2个选择
    /// </summary>
    /// <param name="itype"></param>
    private void SetChooseType(int itype = 0)
    {
        // ShowItemGrid hides the rows in the list it is given. Passing the non-weapon list after a
        // weapon pick leaves only weapons visible, and the default case leaves only non-weapons;
        // EIS_Error (0) shows everything.
        switch ((EIsType)itype)
        {
            case EIsType.EIS_Error:    // 不限制
                ShowItemGrid(m_AllTaozhuangList);
                break;
            case EIsType.EIS_Weapon:
                ShowItemGrid(m_AllTaoZhuangFangjulist);
                break;
            default:
                ShowItemGrid(m_AllTaozhuangWuqiList);
                break;
        }
    }

    // getCailiaoIconAndSuccessRate
    private void GetCailiaoIconAndSuccessRate(int itype = 0)
    {
        // Type 0 clears all selection and material state through clear(); otherwise it fills both
        // material slots, records m_iCailiaoIndex, colours the coin label by whether saved money
        // covers the cost, and shows the success rate.
        stTaoZhuangHC TzhOne = CGameWorld.GetActiveDataManage().FindTaoZhuangHC();
        if (TzhOne == null)
        {
            return;
        }
        // 第一个需要材料恒定
        if (itype == 0)
        {
            clear();
            return;
        }
        // Material slot 0 always uses configured index 2; slot 1 uses index 0 for weapons and
        // index 1 for any other type.
        ShowIcon(0, TzhOne.m_HCcailiaoId[2], TzhOne.m_HCcailiaoNum[2]);
        // 第二个，第三个需要材料变化
        if (itype == (int)EIsType.EIS_Weapon)
        {
            ShowIcon(1, TzhOne.m_HCcailiaoId[0], TzhOne.m_HCcailiaoNum[0]);
            m_iCailiaoIndex = 0;
        }
        else
        {
            ShowIcon(1, TzhOne.m_HCcailiaoId[1], TzhOne.m_HCcailiaoNum[1]);
            m_iCailiaoIndex = 1;
        }

        // Green when saved money is at least m_money, red otherwise; this is only a display, and
        // the actual charge happens in HeChengBtnClick.
        int havemoney = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money);
        if (havemoney >= TzhOne.m_money)
        {
            m_NeedMoneylab.color = Color.green;
        }
        else
        {
            m_NeedMoneylab.color = Color.red;
        }
        m_NeedMoneylab.text = TzhOne.m_money.ToString();
        m_SuccessRatlab.text = string.Format("{0}： {1}%", Language.Get("SuccessRate"), TzhOne.m_Successrate);
    }

    /// <summary>
    /// Redraws the same materials, coin colour and rate as GetCailiaoIconAndSuccessRate, using the
    /// stored m_iCailiaoIndex for slot 1 so updated backpack counts are reflected.
    /// </summary>
    public void BuyBack()
    {
        stTaoZhuangHC TzhOne = CGameWorld.GetActiveDataManage().FindTaoZhuangHC();
        if (TzhOne == null)
        {
            return;
        }

        ShowIcon(0, TzhOne.m_HCcailiaoId[2], TzhOne.m_HCcailiaoNum[2]);
        // Indexes the config arrays with m_iCailiaoIndex, which is only 0 or 1 after a type has
        // been chosen and -1 after clear().
        ShowIcon(1, TzhOne.m_HCcailiaoId[m_iCailiaoIndex], TzhOne.m_HCcailiaoNum[m_iCailiaoIndex]);

        int havemoney = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money);
        if (havemoney >= TzhOne.m_money)
        {
            m_NeedMoneylab.color = Color.green;
        }
        else
        {
            m_NeedMoneylab.color = Color.red;
        }
        m_NeedMoneylab.text = TzhOne.m_money.ToString();
        m_SuccessRatlab.text = string.Format("{0}： {1}%", Language.Get("SuccessRate"), TzhOne.m_Successrate);
    }

    /// <summary>
    /// Shows a material slot with a display object for itemId and compares the backpack count with
    /// the requirement: for example, needing 5 while holding 3 gives a red label and m_benough
    /// false. If the display object cannot be built or the count is negative, it returns early and
    /// leaves the label and flag as they were.
    /// </summary>
    private void ShowIcon(int index, int itemId, int itemNum)
    {
        if (m_NeedCailiaoSlot[index] != null)
        {
            m_NeedCailiaoSlot[index].gameObject.SetActive(true);
            m_NeedCailiaoSlot[index].IsEnable = true;

            CIsObject cObj = GetObj(itemId);
            if (cObj == null)
            {
                return;
            }
            m_NeedCailiaoSlot[index].ServedObj = cObj;

            CIsContainer pack = CGameWorld.MainRole().GetBackPack();
            int havenum = pack.Count(itemId);
            if (havenum < 0)
            {
                return;
            }
            if (itemNum > havenum)
            {
                m_NeedCailiaoCountlab[index].color = Color.red;
                m_benough[index] = false;
            }
            else
            {
                m_NeedCailiaoCountlab[index].color = Color.green;
                m_benough[index] = true;
            }
            // The label shows the required amount, not the amount the player holds.
            m_NeedCailiaoCountlab[index].text = itemNum.ToString();
        }
    }

    // 取得当前视图中的物品或者装备
    private CIsObject GetObj(int iId)
    {
        // Builds a new single-count CIsObject from the item template so a slot can display it;
        // returns null when the template is not found or creation fails.
        CIsItem pIsItem = CGameWorld.GetItemManager().Search(iId);
        if (pIsItem != null)
        {
            CIsObject pObject = new CIsObject();
            if (pObject.BCreateCIsObject(pIsItem, 1))
            {
                return pObject;
            }
        }
        return null;
    }

    // 刷新右边道具面板到左边,套装面板进入
    private void SpringPanelBack()
    {
        // Springs the right panel to x = 245, the position it slides to when the window opens and
        // whenever the list is re-filtered.
        SpringPanel sp = m_RightPanel.GetComponent<SpringPanel>();
        if (sp != null)
        {
            sp.target = new Vector3(245f, 0, 0);
            sp.enabled = true;
        }
    }

    /// <summary>
    /// 预览格子
    /// </summary>
    /// <param name="NowList"></param>
    private void ShowItemGrid(List<TaoZhuangHcItem> NowList)
    {
        // With a subset list, rows in it are hidden and all others are shown; with the full list,
        // every row is shown. Ticks are redrawn from each row's m_bchoose in both cases.
        if (NowList == null)
        {
            return;
        }
        SpringPanelBack();
        if (NowList != m_AllTaozhuangList)
        {
            for (int i = 0; i < m_AllTaozhuangList.Count; i++)
            {
                if (NowList.Contains(m_AllTaozhuangList[i]))
                {
                    m_AllTaozhuangList[i].gameObject.SetActive(false);
                }
                else
                {
                    m_AllTaozhuangList[i].gameObject.SetActive(true);
                }
                m_AllTaozhuangList[i].ShowGouOrNot(m_AllTaozhuangList[i].m_bchoose);
            }
        }
        else
        {
            for (int i = 0; i < m_AllTaozhuangList.Count; i++)
            {
                m_AllTaozhuangList[i].gameObject.SetActive(true);
                m_AllTaozhuangList[i].ShowGouOrNot(m_AllTaozhuangList[i].m_bchoose);
            }
        }
        // The grid is re-enabled after a short delay instead of immediately, so the re-layout
        // happens after the row visibility changes.
        StartCoroutine(dengdai(0.05f));// 等待列表重置再reposition
    }

    /// <summary>
    /// After the delay, re-enables the grid if it still exists.
    /// </summary>
    private IEnumerator dengdai(float flo)
    {
        yield return new WaitForSeconds(flo);

        if (m_RightGrid != null)
        {
            m_RightGrid.enabled = true;
        }
    }


    /// <summary>
    /// 清理道具信息
    /// </summary>
    private void clear()
    {
        // Resets the whole selection: labels, material flags, m_iCailiaoIndex, all three
        // ingredient slots with their flags and levels, the preview children and both material
        // slots. Row ticks and m_iBeginType are not touched here.
        SuccessRat = string.Empty;
        NeedMoney = string.Empty;

        m_NeedCailiaoCountlab[0].text = string.Empty;
        m_NeedCailiaoCountlab[1].text = string.Empty;

        m_benough[0] = false;
        m_benough[1] = false;
        m_iCailiaoIndex = -1;

        for (int i = 0; i < MAX_CAILIAOITEM; i++)
        {
            if (m_IconSlot[i] != null)
            {
                m_IconSlot[i].gameObject.SetActive(false);
                m_IconSlot[i].IsEnable = false;
            }
            m_ChooseSlot[i] = null;
            m_bHaveIcon[i] = false;
            m_istrenghLvl[i] = 0;

        }

        // 清理预览框
        CUtil.DeleteAllChildren(m_lookItemGrid.gameObject);

        // 清理材料框
        for (int j = 0; j < MAX_CAILIAO; j++)
        {
            if (m_NeedCailiaoSlot[j] != null)
            {
                m_NeedCailiaoSlot[j].gameObject.SetActive(false);
                m_NeedCailiaoSlot[j].IsEnable = false;
            }
        }
    }

    // 物品预览框
    private void SetYulanNone()
    {
        // Empties the preview ids and slots and springs the preview panel back to x = 53.
        m_iItemIdList.Clear();
        CUtil.DeleteAllChildren(m_lookItemGrid.gameObject);
        SpringPanel sp = m_LookItemParents.GetComponent<SpringPanel>();
        if (sp != null)
        {
            // Fixed target position for the preview panel when it has no content.
            sp.target = new Vector3(53f, 0, 0);
            sp.enabled = true;
        }
    }

    // setYulanInfo
    private void SetYulanInfo()
    {
        // Computes the preview ids from the three chosen pieces: each piece gives a part index
        // (via GetTaoZhuangIndex) and its metier minus one. Every metier is then combined with
        // every part, giving up to 9 distinct ids.
        m_iItemIdList.Clear();
        stTaoZhuangHC TzhOne = CGameWorld.GetActiveDataManage().FindTaoZhuangHC();
        if (TzhOne == null)
        {
            return;
        }
        // Unfilled or non-CIsObject slots leave 0 in both arrays.
        int[] nums = new int[MAX_CAILIAOITEM];
        int[] profession = new int[MAX_CAILIAOITEM];

        int TaoZhuangItemId = 0;
        // 得到第1,2,3个的部位和套装信息
        for (int i = 0; i < m_ChooseSlot.Length; i++)
        {
            CIsObject cObj = m_ChooseSlot[i].ServedObj as CIsObject;
            if (cObj == null)
            {
                continue;
            }

            int ipart = GetTaoZhuangIndex(cObj.m_pItem.m_ePart);
            int iprofession = cObj.m_pItem.m_iMetier;
            nums[i] = ipart;
            profession[i] = iprofession - 1;
        }

        // The start id comes from the type of the first pick and selects which formula below
        // applies.
        if (m_iBeginType == (int)EIsType.EIS_Weapon) //EIS_Armor 是选择的EIS_Weapon
        {
            TaoZhuangItemId = TzhOne.m_StartWuqiId;
        }
        else
        {
            TaoZhuangItemId = TzhOne.m_StartFangjuId;
        }
        // 规律
        for (int i = 0; i < MAX_CAILIAOITEM; i++)
        {
            for (int j = 0; j < MAX_CAILIAOITEM; j++)
            {
                int itemId = 0;
                if (TaoZhuangItemId == TzhOne.m_StartWuqiId)
                {
                    // Weapon formula: start + 100*metier + 100*part; for example metier value 3
                    // with part 0 gives start + 200.
                    itemId = TaoZhuangItemId + 100 * profession[i] + 100 * nums[j];
                }
                else if (TaoZhuangItemId == TzhOne.m_StartFangjuId)
                {
                    // Non-weapon formula: start + 1000*metier + 100*part; for example metier value
                    // 2 with a glove (part 1) gives start + 1000 + 100.
                    itemId = TaoZhuangItemId + 1000 * profession[i] + 100 * nums[j];
                }

                // Duplicates are dropped, so three pieces sharing one metier and part produce a
                // single preview id.
                if (!m_iItemIdList.Contains(itemId))
                {
                    m_iItemIdList.Add(itemId);
                }
            }
        }
        // Builds the preview slots now that the id list is complete.
        SetYulanSlot();

    }

    private void SetYulanSlot()
    {
        // Finds the highest strength level among the three slots; the <= comparison does not
        // change the result on ties.
        int istrenghLvl = 0;
        // 取最大的强化等级
        for (int i = 0; i < m_istrenghLvl.Length; i++)
        {
            if (istrenghLvl <= m_istrenghLvl[i])
            {
                istrenghLvl = m_istrenghLvl[i];
            }
        }

        // Replaces all preview slots with one per id; ids without a template get an empty slot,
        // because the continue skips only the assignment.
        CUtil.DeleteAllChildren(m_lookItemGrid.gameObject);
        for (int i = 0; i < m_iItemIdList.Count; i++)
        {
            GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (prefab != null)
            {
                GameObject slotObj = CUtil.AddChild(m_lookItemGrid.gameObject, prefab, false);
                if (slotObj != null)
                {
                    IcSlot icon = slotObj.GetComponent<IcSlot>();

                    if (icon != null)
                    {
                        CIsObject cObj = GetObj(m_iItemIdList[i]);
                        if (cObj == null)
                        {
                            continue;
                        }
                        // Each preview object is a fresh copy from GetObj, so stamping the highest
                        // strength level changes only the preview, not the backpack pieces.
                        cObj.QueryData().SetAttr((int)EAttrType.EAT_Lvl, istrenghLvl);
                        icon.ServedObj = cObj;
                    }
                }
            }
        }
        // Re-enables the grid after the slots are added so it can lay them out.
        if (m_lookItemGrid != null)
        {
            m_lookItemGrid.enabled = true;
        }
    }

    // 转为套装信息
    private int GetTaoZhuangIndex(EEquipPart ePart)
    {
        // Maps an equipment part to the column used in the preview formula: weapon and armor map
        // to 0, glove to 1, shoe to 2 and cap to 3. Any other part maps to -1.
        int iindex = -1;
        switch (ePart)
        {
            case EEquipPart.EEP_Weapon:
                iindex = 0;
                break;
            case EEquipPart.EEP_Armor:
                iindex = 0;
                break;
            case EEquipPart.EEP_Glove:
                iindex = 1;
                break;
            case EEquipPart.EEP_Shoe:
                iindex = 2;
                break;
            case EEquipPart.EEP_Cap:
                iindex = 3;
                break;
        }
        return iindex;
    }

    /// <summary>
    /// Handles the compose reply. A leading int of 0 or less means failure and is followed by a
    /// byte naming the failed ingredient slot; a positive int is the value used to find the
    /// resulting item in the backpack.
    /// </summary>
    public void GetResult(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int iResult = pPacket.ReadInt();

        // Failure path: it creates and plays the fail effect on the fail panel on first use, or
        // replays the existing effect, then drops only the failed ingredient through FailRefresh.
        if (iResult <= 0)
        {
            int index = pPacket.ReadByte();
            // 失败特效
            if (pQianghuaResultFail == null)
            {
                // The new effect is positioned at the panel, then reparented to it at local zero
                // with scale 1 so it follows the panel.
                pQianghuaResultFail = CGameWorld.GetEffectManager().AddEffectPosition((int)EEffectMapDefine.EEffect_qhSuccess, m_effectFailpanel.transform.position, 0, Quaternion.identity);
                if (pQianghuaResultFail != null)
                {
                    pQianghuaResultFail.SetPosition(Vector3.zero);
                    pQianghuaResultFail.CreateEffect();
                    pQianghuaResultFail.SetParant(m_effectFailpanel.transform, true, true);
                    pQianghuaResultFail.SetScale(1f);
                    pQianghuaResultFail.PlayEffect();
                }
            }
            else
            {
                pQianghuaResultFail.Delete();
                pQianghuaResultFail.PlayEffect();
            }

            FailRefresh(index);
        }
        else
        {
            // Success path: it shows the result item and its effect panel, fills the result slot
            // with the item found by the returned value, sets the obtained-item text, and plays
            // the result scale tween.
            m_effectpanel.SetActive(true);
            m_ResultItem.SetActive(true);


            // The result slot is created once and reused; ClickGou hides it again when a new first
            // piece is picked.
            if (m_ResultSlot == null)
            {
                GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
                if (prefab != null)
                {
                    GameObject slotObj = CUtil.AddChild(m_ResultItem, prefab, false);
                    if (slotObj != null)
                    {
                        m_ResultSlot = slotObj.GetComponent<IcSlot>();
                    }
                }
            }

            if (m_ResultSlot != null)
            {
                m_ResultSlot.gameObject.SetActive(true);
                m_ResultSlot.IsEnable = true;

                CIsContainer pack = CGameWorld.MainRole().GetBackPack();
                if (pack == null) return;
                // A missing backpack pack or item returns early, which also skips the success
                // effect and Refresh below.
                CIsObject cObj = pack.QueryItemId(iResult);
                if (cObj == null)
                {
                    return;
                }
                m_ResultSlot.ServedObj = cObj;
                // The slot is disabled after its object is set, so the result is shown but cannot
                // be used.
                m_ResultSlot.IsEnable = false;

                m_GetItemName.text = string.Format(Language.Get("SuitCompose_4"), cObj.QualityName);

                TweenScale tw = m_ResultItem.GetComponent<TweenScale>();
                if (tw == null)
                {
                    return;
                }
                tw.ResetToBeginning();
                tw.PlayForward();
            }

            // Like the fail effect, it is created on first success and replayed afterwards.
            if (pQianghuaResultSuccess == null)
            {
                pQianghuaResultSuccess = CGameWorld.GetEffectManager().AddEffectPosition((int)EEffectMapDefine.EEffect_qhsux, m_effectpanel.transform.position, 0, Quaternion.identity);
                if (pQianghuaResultSuccess != null)
                {
                    pQianghuaResultSuccess.SetPosition(Vector3.zero);
                    pQianghuaResultSuccess.CreateEffect();
                    pQianghuaResultSuccess.SetParant(m_effectpanel.transform, true, true);
                    pQianghuaResultSuccess.SetScale(1f);
                    pQianghuaResultSuccess.PlayEffect();
                }
            }
            else
            {
                pQianghuaResultSuccess.Delete();
                pQianghuaResultSuccess.PlayEffect();
            }

            // Clears all selection and rebuilds the list, since the ingredients were used.
            Refresh();
        }
    }

    /// <summary>
    /// Removes only the failed ingredient (index from the reply) and keeps the other two selected.
    /// It returns at once if that slot is already empty.
    /// </summary>
    private void FailRefresh(int index)
    {
        if (m_ChooseSlot[index] == null)
        {
            return;
        }
        // 重选选择的道具
        InitFirstInfo();
        // Takes the type from the first remaining chosen piece to redraw materials and filtering
        // for the rebuilt list; the loop stops after one match.
        for (int i = 0; i < 3; i++)
        {
            if (i != index) // 除去错误道具以外的道具选择还不能变化
            {
                if (m_ChooseSlot[i].ServedObj == null)
                    continue;

                CIsObject cObj = m_ChooseSlot[i].ServedObj as CIsObject;
                if (cObj == null)
                    continue;

                EIsType type = cObj.m_pItem.m_eType;
                GetCailiaoIconAndSuccessRate((int)type);
                SetChooseType((int)type);

                break;
            }
        }
        // The failed slot is emptied only after the rebuild and filter, so rows are re-ticked
        // based on the selection before removal.
        m_ChooseSlot[index] = null;
        m_IconSlot[index].gameObject.SetActive(false);
        m_IconSlot[index].IsEnable = false;
        m_bHaveIcon[index] = false;
        m_istrenghLvl[index] = 0;

        // Plays the background position tween in reverse when the component exists.
        TweenPosition tw = m_BgTex.GetComponent<TweenPosition>();
        if (tw == null)
        {
            return;
        }

        tw.PlayReverse();
    }

    /// <summary>
    /// Full reset after a successful compose: it clears all state, rebuilds the list from the
    /// backpack, and reverses the background position tween.
    /// </summary>
    void Refresh()
    {
        // clear() empties m_ChooseSlot first, so InitFirstInfo does not re-tick any row.
        clear();
        InitFirstInfo();

        TweenPosition tw = m_BgTex.GetComponent<TweenPosition>();
        if (tw == null)
        {
            return;
        }

        tw.PlayReverse();
    }

    /// <summary>
    /// Empty per-frame callback; all updates are event-driven through clicks, coroutines and
    /// GetResult.
    /// </summary>
    void Update()
    {
    }
}
