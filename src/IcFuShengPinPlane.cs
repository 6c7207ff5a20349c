/*
 * Shows a hero's attributes before and after one quality step, the item and coins that step costs,
 * and sends the upgrade request. GetRolePinZhiInfo stores the role and calls Refresh. Refresh
 * fills the old labels and looks up quality data for attribute 42. It then builds a copy of the
 * role with that attribute raised by one, fills the new labels from it, and sets up the cost item
 * slot and the count labels. The upgrade button passes the stored role to the role manager.
 */
using UnityEngine;

public class IcFuShengPinPlane : MonoBehaviour {

    /// <summary>
    /// Both label arrays need this many entries, one for each id that GetShuxing reads from
    /// g_iFujiangShengPinIndex.
    /// </summary>
    public const int MAX_SHUXING_NUM = 5;
    [SerializeField] private GameObject m_RuleBtn;
    [SerializeField] private GameObject m_ShengPinBtn;
    [SerializeField] private UILabel m_ItemNum;
    [SerializeField] private UILabel m_ConstmNum;
    [SerializeField] private UILabel m_miaosulab;
    [SerializeField] private GameObject m_Parent;
    private IcRole m_prole;
    private IcSlot m_slot;
    /// <summary>
    /// Set by Refresh. When it is null, getItem and getCountAndCount do nothing, and Refresh
    /// returns before filling the new labels.
    /// </summary>
    private stQualityLvlInfo m_qualitydata;
    [SerializeField] private UILabel[] m_oOldShuxingInfo = new UILabel[MAX_SHUXING_NUM];
    [SerializeField] private UILabel[] m_oNewShuxingInfo = new UILabel[MAX_SHUXING_NUM];
 
	// Use this for initialization
	void Start () {
        InitButtons();
        InitLabs();
	}
	
    void InitLabs()
    {
        m_RuleBtn.GetComponent<UILabel>().text = Language.Get("TextBtnRules");
        m_ShengPinBtn.GetComponent<UILabel>().text = Language.Get("Hero_PinzhiUp");
        m_miaosulab.text = Language.Get("ServantPinzhiUpDescribe");
    }

    void InitButtons()
    { 
        UIEventListener.Get(m_RuleBtn).onClick += RuleClick;
        UIEventListener.Get(m_ShengPinBtn).onClick += ShengPinClick;
    }
    void RuleClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

    }

    void ShengPinClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        // Sends the role stored by the last GetRolePinZhiInfo call.
        CGameWorld.GetRoleManager().SendHeroLvlQuality(m_prole);
    }
    public void GetRolePinZhiInfo(IcRole prole)
    { 
        if (prole == null)
        {
            return;
        }
        m_prole = prole;
        Refresh();
    }

    void Refresh()
    { 
        if (m_prole == null)
        {
            return;
        }

        GetShuxing(m_prole, m_oOldShuxingInfo);
        // Attribute 42 is the key for the quality table lookup, and the copy below is raised by
        // one on it.
        int star = m_prole.GetAttr(42);
        m_qualitydata = CGameWorld.GetRoleManager().GetQualityLvl(star);
        if (m_qualitydata == null)
        {
            return;
        }
        // A copy is changed so the shown role keeps its real values; CountAttr recomputes the
        // derived values after attribute 42 is raised.
        IcRole pole=new IcRole();
        pole.CopyRole(m_prole);
        pole.SetAttr(42,star+1);
        pole.CountAttr();
        GetShuxing(pole, m_oNewShuxingInfo, true);
        getItem();
        getCountAndCount();
    }

    /// <summary>
    /// Entry 0 pairs with attribute 20 as a range "a-b", entry 2 pairs with attribute 14 as "a/b",
    /// and the others show one value. With bisUp the labels hold bare numbers; otherwise the
    /// coloured attribute name leads, so values 10 and 20 at entry 0 give "Name: 10-20".
    /// </summary>
    void GetShuxing(IcRole prole, UILabel[] ShowLabel,bool bisUp=false)
    {
        for (int i = 0; i < MAX_SHUXING_NUM; i++)
        {
            int TypeId = CRoleDefine.g_iFujiangShengPinIndex[i];
            int secondValue = prole.GetValidAttr(TypeId);

            if (i == 0)
            {
                int firstvalue = prole.GetValidAttr(20);
                if (bisUp)
                {
                    ShowLabel[i].text = string.Format("{0}-{1}", firstvalue, secondValue);
                }
                else
                {
                    ShowLabel[i].text = ShuxingStr(GetColStr(CRoleDefine.GetRoleAttrString(TypeId)), firstvalue, secondValue, 2);
                }
            }
            else if (i == 2)
            {
                int firstvalue = prole.GetValidAttr(14);
                if (bisUp)
                {
                    ShowLabel[i].text = string.Format("{0}/{1}", firstvalue, secondValue);
                }
                else
                {
                    ShowLabel[i].text = ShuxingStr(GetColStr(CRoleDefine.GetRoleAttrString(TypeId)), firstvalue, secondValue, 1);
                }
            }
            else
            {
                int index = 3;
                if (bisUp)
                {
                    
                    ShowLabel[i].text = string.Format("{0}", secondValue);
                }
                else
                {
                    ShowLabel[i].text = ShuxingStr(GetColStr(CRoleDefine.GetRoleAttrString(TypeId)), secondValue, 0, index);
                }
            }
        }
    }

    void getCountAndCount()
    {
        if (m_qualitydata == null)
        {
            return;
        }
 

        int Jinbi = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);

        Color color = (Jinbi >= m_qualitydata.m_iNeedMoney) ? Color.green : Color.red;
        m_ConstmNum.text = IcColorDB.GetColorFormatStr(color, m_qualitydata.m_iNeedMoney.ToString());

        CIsContainer bag = CGameWorld.MainRole().GetBackPack();
        if (bag == null)
        {
            return;
        }

        int iCount = bag.Count(m_qualitydata.m_iItemId);
        // A negative count returns and leaves the item label unchanged.
        if (iCount < 0)
        {
            return;
        }
        int iCountindex = m_qualitydata.m_iItemNum;
        // Holding 3 of 5 needed items shows "3/5" in red; 5 or more turns it green.
        if (iCount >= iCountindex)
        {
            m_ItemNum.color = Color.green;
        }
        else
        {
            m_ItemNum.color = Color.red;
        }

        m_ItemNum.text = string.Format("{0}/{1}", iCount, iCountindex);

    }

    void getItem()
    {
        if (m_qualitydata == null)
        {
            return;
        }
        // The slot is built once under m_Parent, and later refreshes only replace the served item.
        if ( m_slot == null )
		{
            GameObject gameobj = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            GameObject temp = CUtil.AddChild(m_Parent, gameobj, false);
			if(temp != null)
			{
				m_slot = temp.GetComponent<IcSlot>();
			}
		}

        int itemindex = m_qualitydata.m_iItemId;
        CIsItem itemcfg = CGameWorld.GetItemManager().Search(itemindex);
        if (itemcfg == null)
        {
            return;
        }
        CIsObject obj = new CIsObject();

        if (obj.BCreateCIsObject(itemcfg,1))
        {
            m_slot.ServedObj = obj;
            // The slot shows the number of items needed, not the number held.
            m_slot.SetTrace(m_qualitydata.m_iItemNum, false);
        }
    }

    /// <summary>
    /// Returns null for any negative input or for an Index other than 1, 2 or 3. Index 3 prints
    /// First only and ignores Second.
    /// </summary>
    string ShuxingStr(string str, int First, int Second, int Index)
    {
        if ((First < 0) || (Second < 0) || (Index < 0))
        {
            return null;
        }

        string sReturn = null;
        switch (Index)
        {
            case 1:
                sReturn = string.Format("{0}: {1}/{2}",str,First,Second);
                break;
            case 2:
                sReturn = string.Format("{0}: {1}-{2}", str, First, Second); 
                break;
            case 3:
                sReturn = string.Format("{0}: {1}",str,First);
                break;
        }
        return sReturn;
    }

    string GetColStr(string str)
    {
        // Every attribute name is wrapped in this one fixed RGB colour.
        return IcColorDB.GetColorFormatStr(new Color(0.80784315f,0.6901961f,0.5372549f), str);
    }


	// Update is called once per frame
	void Update () {
	
	}
}
