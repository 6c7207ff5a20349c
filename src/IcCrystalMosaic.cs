/*
 * Drives the crystal inlay window. The player fills an equipment slot, up to three crystal slots
 * and an extra gem slot through one shared item-selection panel, and the window shows the summed
 * success rate, the coin cost and the equipment's current inlaid attribute. OnClickButton stores
 * the clicked index in m_iIndex so that OnSelItemCallBack later knows which slot the chosen item
 * fills. Slot contents live in parallel arrays indexed by the Button values 0 to 4, and every
 * change ends in CalculateSuccess. SmtpServer sends the inlay request, and PlayTX clears the
 * crystals afterwards and plays the result effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcCrystalMosaic : MonoBehaviour
{
    /// <summary>
    /// Values double as array indexes. 0 to 2 are crystal slots, 3 is the equipment slot and 4
    /// (Equip + 1) is the extra gem slot. The rest are actions, and Welfare_MAX sizes m_Button.
    /// </summary>
    public enum Button
    {
        Welfare_Pebble1 = 0,
        Welfare_Pebble2,
        Welfare_Pebble3,
        Welfare_Equip,
        Welfare_Gem,
        Welfare_Inlay,    //合成
        Welfare_RuleL,    //规则
        Welfare_Close,
        Welfare_Chexiao,
        Welfare_MAX
    };

    [SerializeField]
    private IcCrystal[] m_icCrystal = new IcCrystal[3];
    [SerializeField]
    private GameObject[] m_Button = new GameObject[(int)IcCrystalMosaic.Button.Welfare_MAX];
    [SerializeField]
    private UILabel m_successRate = null;
    [SerializeField]
    private UISlider m_slider = null;
    [SerializeField]
    private Transform m_liziTXpa = null;
    [SerializeField]
    private UILabel m_money = null;
    [SerializeField]
    private UILabel m_property = null;
    [SerializeField]
    private UITexture m_bg;
    private bool m_bloadingBgUpdate = false;
    private int m_iIndex;
    private int m_iRate;
    private IcEffectFixPosition m_pBtnEffect;
    private string m_assetPath = "ui/window/systempanel/selectItemPanel.prefab";
    private GameObject m_selItemInfoPrefab;
    [SerializeField]
    private GameObject m_listParent;
    private IcSelectItemPanel m_itemPanel;
    /// <summary>
    /// m_ioIdList holds the selected objects and m_idataIdList their item type IDs, both of length
    /// 5 and indexed like m_slot. A crystal counts as placed only while its m_ioIdList entry is
    /// non-null.
    /// </summary>
    private CIsObject[] m_ioIdList = new CIsObject[(int)IcCrystalMosaic.Button.Welfare_Equip + 2];
    private int[] m_idataIdList = new int[(int)IcCrystalMosaic.Button.Welfare_Equip + 2];

    #region Awake()
    /// <summary>
    /// Set in Awake to the most recently awakened window and exposed through Instance.
    /// </summary>
    static IcCrystalMosaic instance = null;
    public static IcCrystalMosaic Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        instance = this;

        // Each button is registered with its own index, which OnClickButton casts back to Button.
        // The undo buttons get indexes 0 to 2, so they map straight onto crystal slots.
        for (int iIndex = 0; iIndex < m_Button.Length; iIndex++)
            UIEventListener.Get(m_Button[iIndex], iIndex).onClickIndex += OnClickButton;
        for (int iIndex = 0; iIndex < m_maoShiCheXiao.Length; iIndex++)
            UIEventListener.Get(m_maoShiCheXiao[iIndex], iIndex).onClickIndex += OnClickCheXiao;
 
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/bg_001", m_bg);

        LoadAsset();

        // Runs with m_iRate at its default of zero and nothing placed, so the window opens at 0%,
        // zero cost and the not-inlaid text.
        CalculateSuccess();
    }
    #endregion Awake()

    #region Start()
    void Start()
    {
        StartCoroutine(waittime());
    }
    IEnumerator waittime()
    {
        // Waits the manager's configured delay before adding the highlight effect to the inlay
        // button.
        yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
        m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_Button[(int)Button.Welfare_Inlay], 0.7f);
    }
    #endregion Start()

    #region OnClickButton(...)
    private bool m_isFirst;
    /// <summary>
    /// Slot icons are created on demand by AddIcon. An entry can stay non-null while hidden after
    /// an undo, so CalculateSuccess also checks m_ioIdList.
    /// </summary>
    private IcSlot[] m_slot = new IcSlot[(int)IcCrystalMosaic.Button.Welfare_Equip + 2];
    private void OnClickButton(GameObject go, int iIndex)
    {
        // Must be stored before the panel opens, because the selection callback arrives later and
        // uses this index as its target slot.
        m_iIndex = iIndex;
        switch ((Button)iIndex)
        {
            case Button.Welfare_Equip://装备
                {
                    InventoryLeft(EFilterType.EFT_XQ_Xiangqian, EIsType.EIS_Error, 1);
                }
                break;
            case Button.Welfare_Gem:
                {
                    // The extra gem needs equipment placed first and at least one item of type
                    // 20057 in the backpack. Without one, BuyQuick is offered for a single unit
                    // and no panel opens.
                    if (m_slot[(int)IcCrystalMosaic.Button.Welfare_Equip] == null)
                    {
                        return;
                    }
                    CIsContainer Container = CGameWorld.MainRole().GetBackPack();
                    if (Container == null)
                        return;
                    int itemusenum = Container.Count(20057);
                    if (itemusenum <= 0)
                    {//提示不足
                        if (IcCommonUIManager.Instance != null)
                        {
                            IcCommonUIManager.Instance.BuyQuick(20057, 1);//扣金币
                        }
                        return;
                    }
                    else
                    {
                        // The true flag makes InventoryLeft also pass 20057 to SetItems.
                        InventoryLeft(EFilterType.EFT_XQ_hecheng, EIsType.EIS_Error, 2, true);
                    }

                }
                break;
            case Button.Welfare_Inlay://合成
                {
                    SmtpServer();
                }
                break;
            case Button.Welfare_RuleL://合成规则
                {
                    IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 35));
                }
                break;
            case Button.Welfare_Close:
                // Clears the records kept on IcCommonUIManager before deleting the window by its
                // name.
                IcCommonUIManager.Instance.m_czRecordCobj = null;
                IcCommonUIManager.Instance.m_czRecordRole = null;
                IcCommonUIManager.Instance.DeleteWindow("CrystalMosaicUINew", true);
                break;
            case Button.Welfare_Chexiao:
              
                    // The gem slot reference is nulled, not just hidden, because CalculateSuccess
                    // adds the gem rate whenever m_slot[4] is non-null.
                    if (m_slot[(int)IcCrystalMosaic.Button.Welfare_Equip + 1])
                        m_slot[(int)IcCrystalMosaic.Button.Welfare_Equip + 1].gameObject.SetActive(false);
                    m_slot[(int)IcCrystalMosaic.Button.Welfare_Equip + 1] = null; ;
                    m_ioIdList[(int)IcCrystalMosaic.Button.Welfare_Equip + 1] = null;
                    // CalculateSuccess adds onto m_iRate, so every caller zeroes it first;
                    // otherwise the rates would be counted again on each refresh.
                    m_iRate = 0;
                    CalculateSuccess();
              
                break;
            default:
                {
                    // Crystal slot buttons 0 to 2 land here and only open the panel once equipment
                    // is placed.
                    if (m_slot[(int)IcCrystalMosaic.Button.Welfare_Equip] == null)
                    {
                        return;
                    }
                    InventoryLeft(EFilterType.EFT_XQ_Baoshi, EIsType.EIS_Baolie_FM, 1);
                }
                break;
        }
    }

    #endregion OnClickButton(...)
    #region OnClickCheXiao(...)
    private void OnClickCheXiao(GameObject go, int iIndex)
    {
       
            // Undo keeps the slot icon object for reuse and only hides it. Clearing m_ioIdList is
            // what takes the crystal out of the rate, the cost and the packet.
            m_ioIdList[iIndex] = null;
            if (m_slot[iIndex])
                m_slot[iIndex].gameObject.SetActive(false);
            m_idataIdList[iIndex] = 0;
            m_icCrystal[iIndex].GetOff();
            m_iRate = 0;
            CalculateSuccess();
     
    }

    #endregion OnClickCheXiao(...)
    #region OnCallBack(...)
    private void LoadAsset()
    {
        // The prefab loads asynchronously and OnCallBack stores it; InventoryLeft can build the
        // panel only after that has happened.
        if (m_selItemInfoPrefab == null)
        {
            IcAsyncAssetUI iconScript = m_listParent.AddComponent<IcAsyncAssetUI>();
            if (iconScript != null)
            {
                iconScript.AddCallBack(OnCallBack);
                iconScript.AsyncLoadUIAsset(m_listParent, m_assetPath);
            }
        }
    }

    private void OnCallBack(Object asset)
    {
        m_selItemInfoPrefab = (asset as GameObject);
    }
    #endregion OnCallBack(...)
    #region InventoryLeft(...)
    private void InventoryLeft(EFilterType efilterType, EIsType eisType, int itemType, bool isfumo = false)
    {
       
        // The panel is created once and reused, and the callback is registered only at creation so
        // it is not added twice. If AddChild yields null, nothing opens.
        if (m_itemPanel == null)
        {
            GameObject go = CUtil.AddChild(this.gameObject, m_selItemInfoPrefab);
            if (go == null)
                return;
            m_itemPanel = go.GetComponent<IcSelectItemPanel>();
            m_itemPanel.AddCallBack(OnSelItemCallBack);
        }

        if (m_itemPanel != null)
        {
            m_itemPanel.gameObject.SetActive(true);
            if (isfumo)
            {
                m_itemPanel.SetItems(efilterType, eisType, null, itemType, false, 20057);
            }
            else
            {
                m_itemPanel.SetItems(efilterType, eisType, null, itemType);
            }
        }
    }

    private void OnSelItemCallBack(CIsObject cObj, bool bSel)
    {
        if (cObj == null)
            return;
        // Only a pick made from the equipment button sets m_cObj, the target read by SmtpServer
        // and the property display.
        if (m_iIndex == (int)Button.Welfare_Equip)//第一次操作镶嵌宝石装备赋值
        {
            m_cObj = cObj;
        }
        m_idataIdList[m_iIndex] = cObj.m_pItem.m_iItemID;
        // True when all three crystal slots were empty before this pick, which is what allows the
        // bulk fill below.
        if (m_ioIdList[(int)Button.Welfare_Pebble1] == null
            && m_ioIdList[(int)Button.Welfare_Pebble2] == null
            && m_ioIdList[(int)Button.Welfare_Pebble3] == null)
        {
            m_isFirst = true;
        }
        else
        {
            m_isFirst = false;
        }

        m_ioIdList[m_iIndex] = cObj;
        
        // GetAttr(0) of the object's data is read as a count and capped at 3, the number of
        // crystal slots.
        int count =  cObj.m_oData.GetAttr(0);//表示在不在是否存在
        if (count > (int)Button.Welfare_Equip)
            count = (int)Button.Welfare_Equip;
        //一件全部捡起 只有一件时就不需要这样做但是需要判断是宝石还是装备
        if (count > 1 && m_isFirst && m_iIndex < (int)Button.Welfare_Equip)
        {
            // Bulk fill: a crystal with a count above 1, picked onto an empty board, goes into
            // slots 0 to count-1. Example: clicking slot 2 with a count of 2 first clears slot 2,
            // then fills only slots 0 and 1, so slot 2 ends up empty.
            m_ioIdList[m_iIndex] = null;
            m_idataIdList[m_iIndex] = 0;
            for (int j = 0; j < count; j++)
            {//简单粗暴每个宝石重写赋值
                if (m_slot[j] == null)
                {
                    GameObject obj = this.AddIcon(m_Button[j].transform);
                    m_slot[j] = obj.GetComponent<IcSlot>();
                }
                m_iRate = 0;
                m_slot[j].gameObject.SetActive(true);
                m_slot[j].ServedObj = cObj;
                m_slot[j].Num = 1;
                if (m_iIndex < (int)Button.Welfare_Equip)
                    m_icCrystal[j].Valuation(cObj);
                m_ioIdList[j] = cObj;
                m_idataIdList[j] = cObj.m_pItem.m_iItemID;
            }
            m_isFirst = false;
        }
        else
        {
            // Otherwise only the clicked slot is filled. Previews update only for indexes 0 to 2,
            // so equipment and gem picks just show their icon.
            if (m_slot[m_iIndex] == null)
            {
                GameObject obj = this.AddIcon(m_Button[m_iIndex].transform);
                m_slot[m_iIndex] = obj.GetComponent<IcSlot>();
            }
            m_iRate = 0;
            m_slot[m_iIndex].gameObject.SetActive(true);
            m_slot[m_iIndex].ServedObj = cObj;
            m_slot[m_iIndex].Num = 1;
            if (m_iIndex < (int)Button.Welfare_Equip)
                m_icCrystal[m_iIndex].Valuation(cObj);
        }
        CalculateSuccess();
    }


    /// <summary>
    /// Returns how much of the object's count is not yet placed: its GetAttr(0) value minus the
    /// crystal slots holding the same m_oId. Example: a count of 5 with two slots holding it gives
    /// 3.
    /// </summary>
    public int GetNum(CIsObject cObj)
    {
       int ncount= cObj.QueryData().GetAttr(0);
       int index = 0;
       for (int j = 0; j < (int)Button.Welfare_Equip; j++)
       {
           if (m_ioIdList[j] != null && m_ioIdList[j].m_oId == cObj.m_oId)
           {
               index+=1;
           }
       }
       return ncount-index;
    }

    #endregion InventoryLeft(...)

    /// <summary>
    /// 计算成功率
    /// </summary>
    private void CalculateSuccess()
    {
        // The rate is the sum of m_iVNum0 from each placed crystal's item record, plus the gem
        // slot's. Example: two crystals at 20 and a gem at 10 give 50, shown as "50%" with the
        // slider at 0.5.
        for (int j = 0; j < (int)Button.Welfare_Equip; j++)
        {
            if (m_slot[j] != null && m_ioIdList[j] != null)
            {//数据重新赋值
                CIsItem item = CGameWorld.GetItemManager().Search(m_idataIdList[j]);
                m_iRate += item.m_iVNum0;
            }
        }
        if (m_slot[(int)Button.Welfare_Equip + 1] != null)
        {
            CIsItem item = CGameWorld.GetItemManager().Search(m_idataIdList[(int)Button.Welfare_Equip + 1]);
            m_iRate += item.m_iVNum0;
        }
        m_successRate.text = string.Format("{0}%", m_iRate);
        m_slider.value = m_iRate * 0.01f;
        //计算金钱
        m_moneynum = 0;
        // Cost counts crystals only, at 300 per use level each, so two crystals of use level 10
        // cost 6000.
        for (int j = 0; j < (int)Button.Welfare_Equip; j++)
        {
            if (m_ioIdList[j] != null)
                m_moneynum += m_ioIdList[j].m_pItem.m_iUseLvl * 300;
        }
        m_money.text = m_moneynum.ToString();
        //计算装备附加属性
        if (m_cObj != null)
        {//表示装备有附加属性
            // Shows the first end attribute whose m_iId is negative, together with the gem icon.
            // If there is none, or no equipment, it shows the not-inlaid text and hides the icon.
            CIsData d = m_cObj.QueryData();
            for (int j = 0; j < d.m_endAttr.Length; j++)
            {
                if (d.m_endAttr[j].m_iId < 0)
                {
                    m_property.text = d.m_endAttr[j].GetStrInfo();
                    m_baoshiIcon.SetActive(true);
                    return;
                }
            }
            m_property.text = "未镶嵌水晶";
            m_baoshiIcon.SetActive(false);
        }
        else
        {
            m_property.text = "未镶嵌水晶";
            m_baoshiIcon.SetActive(false);
        }
    }
    #region AddIcon(...)
    /// <summary>
    /// Scale and position are reset after parenting, so the slot sits at the button's local origin
    /// at unit scale.
    /// </summary>
    private GameObject AddIcon(Transform paren)
    {
        GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs(string.Format("ui/window/backpackpanel/{0}.prefab", "itemSlot"));
        GameObject obj = Instantiate(prefab);
        obj.transform.parent = paren;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        return obj;
    }
    #endregion AddIcon(...)
    #region 与服务器通信
    // ＊    [1006][Byte]各种功能=神器合成，2=吞噬暗器，4=装备洗练，5=装备合成，6=白能合成，7=精锐合成，8=装备易容，9=神器洗练，10=装备炼化，11=白能传承，12=精锐传承，13=公会炼化，14=暗器修改，15=修炼转换     “EAT_ShenqiMerge”，
    //＊      TRY"EAT_KanoHitUp","EAT_Killer",    "EAT_StrengMergeH","EAT_StrengMergeD","EAT_EquipColor","EAT_EquipGem","EAT_ShenqiW04","EAT_SkillMerge",   “EAT_Material”，“KILLER_INHERIT”，“EAT_StrongInherit”，“EAT_GuildSkillY”,"EAT_NameEquip","EAT_CugnFeng"
    //＊      [Int]操作的物品对象，
    //＊      [Int]神器=装备的容器类型
    //＊      [Int]操作物品的消耗列表第1个物品对象，以此类推，0代表没东西，物品ID非0才有效。用于【装备头部，护甲，腰带，下装】3件做为材料炼化一件新白能装备，如果是【铭刻】功能传物品ID。
    //＊      [Int]同上
    //＊      [Int]同上
    //＊      [Int]如果有的话，会消耗额外的东西，如，游戏币或者铭刻传承的装备对象
    private void SmtpServer()
    {

        // Needs equipment and a successful TryUseTongBan for the current cost before anything is
        // written.
        if (m_cObj == null)
        {
            IcMessageQueue.PushMessage("请放入装备！");
            return;
        }
        if (!CGameWorld.MainRole().TryUseTongBan(m_moneynum))
            return;
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = pNet.BeginWrite();
        if (packet != null)
        {
            // Field order follows the protocol comment above: command, sub-command, equipment
            // object ID, its m_iEquidIn value, three crystal object IDs with 0 for empty, gem
            // object ID or 0, then the equipment ID again as the extra field.
            packet.WriteShort(CmdDefine.c2r_do_item);
            packet.WriteByte(CmdDefine.CMD_ITEM_FUMO);
            packet.WriteInt((int)m_cObj.m_oId);
            packet.WriteInt(m_cObj.m_oData.m_iEquidIn);
            bool isHav = false;
            for (int j = 0; j < (int)Button.Welfare_Equip; j++)
            {
                if (m_ioIdList[j] != null)
                {
                    packet.WriteInt((int)m_ioIdList[j].m_oId);
                    isHav = true;
                }
                else
                    packet.WriteInt(0);
            }
            // With no crystal placed, the request stops with a prompt and pNet.Send is never
            // reached.
            if (!isHav)
            {
                IcMessageQueue.PushMessage("请放入宝石！");
                return;
            }
            if (m_ioIdList[(int)Button.Welfare_Gem] != null)
                packet.WriteInt((int)m_ioIdList[(int)Button.Welfare_Gem].m_oId);
            else
                packet.WriteInt(0);

            if (m_cObj != null)
                packet.WriteInt((int)m_cObj.m_oId);
            else//代表空对象
                packet.WriteInt(0);
            pNet.Send(packet);
            // Starts the inlay wait state once the packet is sent.
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeXiangQian);
        }
    }
    #endregion 与服务器通信
    #region PlayTX(...)
    /// <summary>
    /// Resets the board after an inlay. The gem stays only while the backpack still holds an item
    /// of its type ID. Crystal slots are hidden and emptied and their previews cleared, while the
    /// equipment stays selected so the refresh reflects its current data. The given effect is then
    /// created under m_liziTXpa at its local origin and played.
    /// </summary>
    public void PlayTX(int effectManager)
    {
        if (m_ioIdList[(int)Button.Welfare_Gem] != null)
        {
            CIsObject ioType = CGameWorld.MainRole().GetBackPack().QueryItemByTypeId(m_idataIdList[(int)Button.Welfare_Gem]);
            if (ioType == null)
            {
                m_slot[(int)Button.Welfare_Gem].gameObject.SetActive(false);
                m_slot[(int)Button.Welfare_Gem] = null;
                m_ioIdList[(int)Button.Welfare_Gem] = null;
            }
        }
        m_isFirst = true;
        for (int j = 0; j < (int)Button.Welfare_Equip; j++)
        {
            if (m_slot[j] != null)
            {
                m_slot[j].gameObject.SetActive(false);
                m_ioIdList[j] = null;
                if (m_icCrystal[j] != null)
                {
                    m_icCrystal[j].GetOff();
                }

            }
        }
        m_iRate = 0;
        CalculateSuccess();
        m_effect = CGameWorld.GetEffectManager().AddEffectPosition(effectManager, Vector3.zero, 2f, Quaternion.identity);
        if (m_effect != null)
        {
            m_effect.CreateEffect();
            m_effect.SetParant(m_liziTXpa);
            m_effect.SetScale(1f);
            m_effect.localPosition = Vector3.zero;
            m_effect.PlayEffect();
        }
    }
    #endregion PlayTX(...)
    private void OnDestroy()
    {
        if (m_bg != null)
        {
            // The background texture is unloaded through Resources only when GetTmpPic returned
            // false in Awake; either way the reference is dropped.
            if (!m_bloadingBgUpdate)
                Resources.UnloadAsset(m_bg.mainTexture);
            m_bg.mainTexture = null;
            m_bg = null;
        }
        // The result effect from PlayTX is deleted together with the window.
        if (m_effect != null)
        {
            m_effect.Delete();
            m_effect = null;
        }
    }

    [SerializeField]
    private GameObject m_baoshiIcon = null;
    /// <summary>
    /// The equipment picked from the equipment button. It stays set through PlayTX and undo, and is
    /// replaced only by a new equipment pick.
    /// </summary>
    private CIsObject m_cObj = null;
    /// <summary>
    /// Written by CalculateSuccess and charged by SmtpServer, so it holds the cost as of the last
    /// refresh.
    /// </summary>
    private int m_moneynum;
    private IcEffectFixPosition m_effect;
    /// <summary>
    /// Number of crystal slots; it sizes the undo buttons, whose indexes match crystal slots 0 to
    /// 2.
    /// </summary>
    public const int MAX_CRYSTAL_NUM = 3;
    [SerializeField]
    private GameObject[] m_maoShiCheXiao = new GameObject[MAX_CRYSTAL_NUM];
}
