/*
 * Lists items from the main role's backpack so the player can pick one. SetItems stores the
 * filter, item type and selected object, then starts an asset load on the item parent. When the
 * prefab arrives, a 0.1 second coroutine runs SetSelectItems. That method picks the candidate list
 * by filter, splits it into eight toggle groups and builds one sorted row per item. Checking
 * toggles rebuilds the rows from the checked groups. A row click goes through OnCallBack, which
 * can refuse it with a message, otherwise forwards it to subscribers and may close the panel. For
 * EFT_CZ_BeiXiShouType, ShowChooseItem must be called before the load finishes, since that case
 * needs m_cChoObj.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcSelectItemPanel : MonoBehaviour
{
    /// <summary>
    /// Size of the toggle, label and group sets; Start, InitToggles and InitLabs index 0 to 7, so
    /// both serialized arrays need at least eight entries.
    /// </summary>
    public const int MAX_TOGGLE_NUM = 8;

    /// <summary>
    /// What the listed entries show (IcSelectItemUI.UpdateItem): 1 an equipment entry with its stats,
    /// 2 a material entry with its description.
    /// </summary>
    public enum EChooseItemType
    {
        EIT_QiangHua = 1,
        EIT_XiLian = 2,
    }

    [SerializeField]
    private GameObject m_closeButton = null;

    [SerializeField]
    private UIToggle[] m_oToggles = new UIToggle[MAX_TOGGLE_NUM];
    [SerializeField]
    private UILabel[] m_toggleLabs = new UILabel[MAX_TOGGLE_NUM];
    [SerializeField]
    private GameObject m_toggleGrid = null;
    /// <summary>
    /// Chooses the backpack query in SetSelectItems; m_eType is read only by the default case
    /// there.
    /// </summary>
    private EFilterType     m_efilter;
    private EIsType         m_eType;

    /// <summary>
    /// Passed to every row, and its item type decides in OnCallBack whether the panel stays open
    /// after a pick.
    /// </summary>
    private CIsObject       m_cSelObj = null;
    public int m_iTypeId = 0;
    /// <summary>
    /// Read only by the EFT_XQ_hecheng and EFT_XQ_mingKeBaoShi queries; m_iitemIdMax is used only
    /// by the second.
    /// </summary>
    public int m_iitemId = 0;
    public int m_iitemIdMax=0;
    public delegate void OnSelItemCallBack(CIsObject cObj, bool bSel);
    /// <summary>
    /// OnCallBack invokes this with no null check, so a handler must be added through AddCallBack
    /// before any row is clicked.
    /// </summary>
    public event OnSelItemCallBack onCallBack;

    /// <summary>
    /// Full result of the last load, shown when no toggle is checked; SetSelectItemInfo sorts it in
    /// place.
    /// </summary>
    private List<CIsObject>  allcObjs = new List<CIsObject>();
    private Dictionary<int, List<CIsObject>> m_dic = new Dictionary<int, List<CIsObject>>();
    private CIsObject       m_cChoObj = null;

    [SerializeField]
    private string m_itemPath = "ui/window/systempanel/selectItem.prefab";

    [SerializeField]
    private GameObject m_itemParent = null;
    private GameObject m_itemPrefab = null;
    private UIGrid m_grid = null;

    /// <summary>
    /// Hides the panel, forgets the chosen object and destroys all rows; the loaded prefab,
    /// allcObjs and m_dic are kept.
    /// </summary>
    private void TriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);

        m_cChoObj = null;
        if (m_itemParent!=null)
        {
            CUtil.DeleteAllChildren(m_itemParent);
        }
    }

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton, -1).onClick = TriggerCloseButton;
        }

        for (int i = 0; i < MAX_TOGGLE_NUM; i++)
        {
            if (m_oToggles[i].gameObject != null)
            {
                // The toggle index i is registered with the listener, so TriggerToggClick receives
                // it as its index argument.
                UIEventListener.Get(m_oToggles[i].gameObject, i).onClickIndex += TriggerToggClick;
            }
        }
        InitLabs();
    }

    void OnDestroy()
    {
        allcObjs = null;
        m_dic = null;
    }

    private void InitToggles()
    {
        for (int i = 0; i < MAX_TOGGLE_NUM; i++)
        {
            m_oToggles[i].value = false;
        }
    }

    private void InitLabs()
    {
        for (int i = 0; i < MAX_TOGGLE_NUM; i++)
        {
            // Label keys run from "SelectType_0" to "SelectType_7", matching the group order in
            // m_dic.
            m_toggleLabs[i].text = Language.Get("SelectType_" + i);
        }
    }

    /// <summary>
    /// 设置道具物品， 
    /// 根据filter 标签得到 道具类型  
    /// </summary>
    public void SetItems(EFilterType filter, EIsType eType, CIsObject cSelObj, int itype, bool bExistCobj = false,int iitemId=0,int iitemIdMax=0)
    {
        m_efilter = filter;
        m_eType = eType;
        m_cSelObj = cSelObj;

        // The ids below are assigned after the load starts; they are still set before
        // SetSelectItems reads them, because that runs only after the 0.1 second wait.
        AsyncLoadUIAsset();

        m_iTypeId = itype;
        m_iitemId = iitemId;
        m_iitemIdMax = iitemIdMax;
        // Unchecks every toggle, so a new load first shows the full list.
        InitToggles();
    }

    public void SetShowOrNot(bool bshow)
    {
        m_toggleGrid.SetActive(bshow);
    }

    public void ShowChooseItem(CIsObject obj)
    {
        m_cChoObj = obj;
    }


    private void AsyncLoadUIAsset()
    {
        if (string.IsNullOrEmpty(m_itemPath))
            return;

        if (m_itemParent == null)
            return;

        // Each call adds a new loader component to m_itemParent.
        IcLoaderAsset kLoaderAsset = m_itemParent.AddComponent<IcLoaderAsset>();
        kLoaderAsset.loadLowPriority = true;
        kLoaderAsset.SetAssetPath(m_itemPath);
        kLoaderAsset.SetLoadedCallback(EntityLoadedPrefabs);
        kLoaderAsset.StartLoad();
    }

    private void EntityLoadedPrefabs(Object asset)
    {
        if (asset == null)
        {
            return;
        }
        m_itemPrefab = asset as GameObject;
        // Rows are built after a 0.1 second wait, not directly in the load callback.
        StartCoroutine(waitmoment(0.1f));
    }

   IEnumerator waitmoment(float aa)
    {
        yield return new WaitForSeconds(aa);
        SetSelectItems();
    }

    private void SetSelectItems()
    {


        if (m_itemParent == null || m_itemPrefab == null)
            return;


        // Old rows go before any early return below, so the panel can end up empty.
        CUtil.DeleteAllChildren(m_itemParent);

        CIsContainer kContainer = CGameWorld.MainRole().GetBackPack();
        if (kContainer == null)
            return;

        switch (m_efilter)
        {
            case EFilterType.EFT_CZ_StrengthType:
                {
                    allcObjs = kContainer.GetItemByCzWeapon();
                }
                break;
            case EFilterType.EFT_CZ_XiShouType:
                { 
                    allcObjs = kContainer.GetItemByCzXiShou();
                }
                break;
            case EFilterType.EFT_CZ_BeiXiShouType:
                {
                    // Without a chosen object the load stops here: no rows are built and m_dic
                    // keeps its groups from any earlier load.
                    if (m_cChoObj == null)
                        return;
                    allcObjs = kContainer.GetCzBeiXiShouItems(m_cChoObj);
                }
                break;
            case EFilterType.EFT_CZ_XiShouMat:
                {
                    allcObjs = kContainer.GetItemByIsType(EIsType.EIS_Baolie_ATTR, EIsType.EIS_Baolie_BASE);
                }
                break;
            case EFilterType.EFT_XQ_qianghuaFangju:
                {
                    allcObjs = kContainer.GetItemByQianghua(EIsType.EIS_QIANG_FANGJU,false);
                }
                break;
            case EFilterType.EFT_XQ_qianghuaShipin:
                {
                    allcObjs = kContainer.GetItemByQianghua(EIsType.EIS_QIANG_SHOUSHI,false);
                }
                break;
            case EFilterType.EFT_XQ_Xiangqian:
                {
                    allcObjs = kContainer.GetItemBydakong();
                }
                break;
            case EFilterType.EFT_XQ_hecheng:
                {
                    allcObjs = kContainer.GetItemByIsTypeId(m_iitemId,EIsType.EIS_Error);
                }
                break;
            case  EFilterType.EFT_USE_VIPITEM:
                {
                    allcObjs = kContainer.GetItemByUseItem();
                }
                break;
            case EFilterType.EFT_XQ_mingKeFangju:
                {
                    allcObjs = kContainer.GetItemByQianghua(EIsType.EIS_QIANG_FANGJU,true);
                }
                break;
            case EFilterType.EFT_XQ_mingKeBaoShi:
                {
                    allcObjs = kContainer.GetMingKeTypeId(m_iitemId,m_iitemIdMax);
                }
                break;
            case EFilterType.EFT_HC_Baoshi:
                {
                    // The level comes from the static IcTreasureHopFree.m_currentLevel, not from
                    // the values given to SetItems.
                    allcObjs = kContainer.GetLevelBaoshi(IcTreasureHopFree.m_currentLevel);
                    break;
                }
            case EFilterType.EFT_Rider_ReplaceSkillBook:
                {
                    allcObjs = kContainer.GetReplaceBookByIsTypeId();
                    break;
                }
            default:
                {
                    // Filters that have no case of their own query by the m_eType given to
                    // SetItems.
                    allcObjs = kContainer.GetItemByIsType(m_eType, EIsType.EIS_Error);
                }
                break;
        }
        //再分组
        for (int i = 0; i < MAX_TOGGLE_NUM; i++)
        {
            List<CIsObject> tmpObjsList = new List<CIsObject>();

            if (i < 6)
            {
                // Indices 0 to 5 map to quality i + 1; for example, toggle 2 holds the items of
                // quality 3.
                tmpObjsList = kContainer.GetItemByQualityInlist(allcObjs, (EIsQuality)(i + 1));
            }
            else if (i == 6)
            {
                tmpObjsList = kContainer.getAlreadyEquipInservant(allcObjs);
            }
            else
            {
                tmpObjsList = kContainer.getAllHaveXianqqianObj(allcObjs);
            }
            // If a query returns null, m_dic keeps the list stored at that index by an earlier
            // load.
            if (tmpObjsList != null)
            {
                m_dic[i] = tmpObjsList;
            }
        }
        SetSelectItemInfo(allcObjs);
    }

    private void SetSelectItemInfo(List<CIsObject> TallcObjs)
    {
        if (TallcObjs == null)
            return;
        CUtil.DeleteAllChildren(m_itemParent);
        int InsNum = TallcObjs.Count;
        // Sorts the caller's list in place, so passing allcObjs reorders the stored full list.
        TallcObjs.Sort(Compare);
        for (int i = 0; i < InsNum; i++)
        {
            //用已经创建好的Item预备添加
            GameObject go = CUtil.AddChild(m_itemParent, m_itemPrefab);
            if (go != null)
            {
                IcSelectItemUI itemUI = go.GetComponent<IcSelectItemUI>();
                // Rows are named item_0, item_1 and so on, in sorted order.
                go.name = string.Format("item_{0}", i);

                if (itemUI != null)
                {
                    itemUI.UpdateItem(TallcObjs[i], m_cSelObj, m_cChoObj, m_iTypeId);
                    itemUI.AddCallBack(OnCallBack);
                }
            }
        }
        m_grid = m_itemParent.GetComponent<UIGrid>();
        if (m_grid != null)
        {
            m_grid.enabled = true;
        }
        // VIP item lists keep their scroll position; other lists move their SpringPanel to a y of
        // 170.
        if (m_efilter == EFilterType.EFT_USE_VIPITEM)
        {
            return;
        }
        // The SpringPanel is looked up on the grid's parent object.
        SpringPanel mspring = m_grid.transform.parent.GetComponent<SpringPanel>();
        if (mspring != null)
        {
            mspring.target = new Vector3(0, 170, 0);
            mspring.enabled = true;
        }
    }

    private void TriggerToggClick(GameObject go, int index)
    {
        // Rejects a missing object or an out-of-range index, and does nothing before the prefab
        // has loaded.
        if (go == null || index < 0 || index > MAX_TOGGLE_NUM)
            return;

        if (m_itemParent == null || m_itemPrefab == null)
            return;

        CIsContainer kContainer = CGameWorld.MainRole().GetBackPack();
        if (kContainer == null)
            return;
        List<CIsObject> tmpObjList = new List<CIsObject>();
        bool bneedUpdate = false;
        // Joins the groups of all checked toggles without removing duplicates; with toggles 0 and
        // 6 checked, a quality 1 item that is also equipped in a servant appears twice.
        for (int i = 0; i < MAX_TOGGLE_NUM; i++)
        {
            if (m_oToggles[i].value)
            {
                List<CIsObject> group;
                if (m_dic.TryGetValue(i, out group))
                    tmpObjList.AddRange(group);
                tmpObjList.Sort(Compare);
                bneedUpdate = true;
            }
        }
        if (bneedUpdate)
        {
            SetSelectItemInfo(tmpObjList);
        }
        else
        {
            // With no toggle checked, the full list from the last load is shown again.
            SetSelectItemInfo(allcObjs);
        }

    }

    /// <summary>
    /// Puts nulls first, then sorts by m_iEquidIn ascending; ties go to the higher GetAttr(1)
    /// (strength level), then the higher m_iUseLvl. For example, equal m_iEquidIn with levels 5 and
    /// 3 returns -1, so the level 5 item comes first.
    /// </summary>
    private int Compare(CIsObject x, CIsObject y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (y == null)
            {
                return 1;
            }
            else
            {
                int retval = x.m_oData.m_iEquidIn.CompareTo(y.m_oData.m_iEquidIn);
                if (retval == 0)
                {
                    //按强化等级排序
                    int xStrengthLvl = x.QueryData().GetAttr(1);
                    int yStrengthLvl = y.QueryData().GetAttr(1);
                    if (xStrengthLvl > yStrengthLvl)
                        return -1;
                    if (xStrengthLvl < yStrengthLvl)
                        return 1;

                    int xUseLvlLvl = x.m_pItem.m_iUseLvl;
                    int yUseLvlLvl = y.m_pItem.m_iUseLvl;
                    if (xUseLvlLvl > yUseLvlLvl)
                        return -1;
                    if (xUseLvlLvl < yUseLvlLvl)
                        return 1;

                    return 0;
                }
                return retval;
            }
        }
    }

    private void OnCallBack(CIsObject cObj, bool bSel)
    {
        if (cObj == null)
            return;
        CIsData isData = cObj.QueryData();
        if (isData == null)
            return;

        //检查点击的物品能否被选择.

        EFilterType filterType = m_efilter; //改变一下变量方面以后修改

        // For VIP item use, a weapon-experience item cannot be fed to an item whose experience is
        // already full.
        if (filterType == EFilterType.EFT_USE_VIPITEM)
        {
            if (m_cSelObj == null)
                return;
            //判断是否经验已满
            if (m_cSelObj.m_pItem.m_eType == EIsType.EIS_USE_ADDWEAPONEXP)
            {
                int Job = isData.GetAttr(1);
                // Caps the index read from attribute 1 at 19; a value of 25 reads
                // g_iChengZhangExp[19].
                if (Job >= 20)
                    Job = 19;
                int CurrentExp = isData.GetAttr(5);
                int Max = CGameWorld.GetItemManager().g_iChengZhangExp[Job];
                // If attribute 5 has already reached the cap for that index, a message is queued
                // and the click goes no further.
                if (CurrentExp >= Max)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextExpEnough"));
                    return;
                }
            }
        }

        if (!bSel)
        {
            // When combining, a deselect is refused with a message while the combine manager
            // reports IsEmpty.
            if (m_efilter == EFilterType.EFT_XQ_hecheng)
            {
                if (IcCommonUIManager.Instance.IcHechengUiManage != null)
                {
                    if (IcCommonUIManager.Instance.IcHechengUiManage.IsEmpty())
                    {
                        IcMessageQueue.PushMessage(Language.Get("AllCannotUndo"));
                        return;
                    }
                }
            }

        }

        // Reached only when no check above refused the click; every added handler is called with
        // the item and selection flag.
        onCallBack.Invoke(cObj, bSel); //回调

        //更新该Item 状态
        if (m_cSelObj == null)
        {
            TriggerCloseButton(null);
        }
        else
        {
            // For weapon life and weapon experience items the panel stays open, so more rows can
            // be clicked; for any other selected item it closes.
            if (m_cSelObj.m_pItem.m_eType != EIsType.EIS_USE_ADDWEAPONLIFE && m_cSelObj.m_pItem.m_eType != EIsType.EIS_USE_ADDWEAPONEXP)
            {
                TriggerCloseButton(null);
            }
        }
    }

    public void AddCallBack(OnSelItemCallBack p)
    {
        // Null handlers are ignored; adding the same handler twice makes it run twice per click.
        if (p == null)
            return;

        onCallBack += p;
    }

}
