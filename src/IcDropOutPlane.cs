/*
 * Shows the items collected in a dungeon run as a grid of rows. Awake registers the panel with the
 * common UI manager, and Start positions it, builds the rows and fills its labels. ShowItem
 * compares the item manager's m_DropDic with the m_oDrop cache. New items get a row cloned from
 * m_model, items whose count changed have their row refreshed, and unchanged items are skipped.
 * InitInfos fills in the name and count and pushes a gained-item tip.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 副本闯关通关界面
/// </summary>
public class IcDropOutPlane : MonoBehaviour
{
    [SerializeField]
    private GameObject m_model;

    [SerializeField]
    private GameObject m_closebtn;

    [SerializeField]
    private UIGrid m_gird;

    /// <summary>
    /// Last count shown for each item id.
    /// </summary>
    Dictionary<int,int> m_oDrop =new Dictionary<int,int>();

    /// <summary>
    /// Row object for each item id. Entries are added together with m_oDrop's, so the two maps
    /// share keys.
    /// </summary>
    Dictionary<int , GameObject> m_oGameObjDic = new Dictionary<int, GameObject>();
	// Use this for initialization

    void Awake()
    {
        IcCommonUIManager.Instance.IcDropOutManage = this;
    }
	void Start () 
    {

        if (IcCommonUIManager.Instance != null)
        {
            // Places the panel at the main city manager's m_DropVes position.
            this.transform.position = IcCommonUIManager.Instance.MainCityManage.m_DropVes;
        }
	    ShowItem();
        UIEventListener.Get(m_closebtn).onClick += CloseClick;
        this.transform.FindChild("bgs/GameObject").GetComponent<UILabel>().text = Language.Get("DropOut_1");
        this.transform.FindChild("bgs/tishi").GetComponent<UILabel>().text = Language.Get("DropOut_2");
	}

    void CloseClick(GameObject go)
    {
    }

    /// <summary>
    /// 展示物品列表
    /// </summary>
    public void ShowItem()
    {
        if(m_oDrop.Count<0)
        {
            return;
        }
        if (IcCommonUIManager.Instance.MainCityManage!=null)
        {
            IcCommonUIManager.Instance.MainCityManage.GetMowangChild(this.transform.parent.gameObject);
        }
        foreach (int itemid in  CGameWorld.GetItemManager().m_DropDic.Keys)
        {
            if (m_oDrop.ContainsKey(itemid) )
            {
                if (CGameWorld.GetItemManager().m_DropDic[itemid] == m_oDrop[itemid])
                {
                    continue;
                }
                // Count changed: the existing row is reused and refreshed.
                InitInfos(m_oGameObjDic[itemid], itemid, CGameWorld.GetItemManager().m_DropDic[itemid]);
            }
            else
            {
                GameObject go = CUtil.AddChild(m_gird.gameObject, m_model);
                // The count is stored before InitInfos, which reads m_oDrop as the old count. For
                // a new item the old and new counts are therefore equal.
                m_oDrop.Add(itemid, CGameWorld.GetItemManager().m_DropDic[itemid]);
                m_oGameObjDic.Add (itemid,go);
                InitInfos(go, itemid, CGameWorld.GetItemManager().m_DropDic[itemid]);
            }
        }
        m_gird.enabled = true;
    }

    /// <summary>
    /// 初始化单个item面板数据
    /// </summary>
    private void InitInfos(GameObject go, int iitemid, int iitemNum)
    {
        if(go==null)
        {
            return;
        }
        // Child 0 of a row holds the name label and child 1 holds the count label.
        GameObject qualityname = go.transform.GetChild(0).gameObject;
        if(qualityname==null)
        {
            return;
        }
        UILabel qualityles = qualityname.GetComponent<UILabel>();
        if(qualityles==null)
        {
            return;
        }
        // The old count is read before it is overwritten, so the gained amount can be computed
        // below.
        int iOldNum = m_oDrop[iitemid];
        m_oDrop[iitemid] = iitemNum;
        // Item id 6 is looked up as 10009 in the item manager.
        if (iitemid == 6)
        {
            iitemid = 10009;
        }
        CIsItem csitem = CGameWorld.GetItemManager().Search(iitemid);
        if (csitem == null)
        {
            return;
        }
        CIsObject cso = new CIsObject();
        // The name label is set only when the object is created from the item successfully.
        if(cso.BCreateCIsObject(csitem,1))
        {
            qualityles.text = cso.QualityName;
        }
        Transform transformNum = go.transform.GetChild(1);
        if(transformNum==null)
        {
            return;
        }
        UILabel uilabelnum = transformNum.GetComponent<UILabel>();
        if(uilabelnum==null)
        {
            return;
        }
        uilabelnum.text = string.Format("x{0}",iitemNum);
		// Example: a cached 3 that is now 5 gives a tip of 2. A zero difference shows the full
		// count, as with a new item whose count of 4 was stored first.
		int tw = iitemNum - iOldNum;
		if(tw==0)
		{
			tw = iitemNum;
		}
        IcMessageQueue.PushMessage(string.Format(Language.Get("Tips_GetItem"),cso.QualityName,tw));
        m_oDrop[iitemid] = iitemNum;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
