/*
 * Lists exchange entries by level, with one tab per level. Tab i selects level i + 1, whose
 * entries come from GetListBook. Non-empty lists are cached in m_DicBooks, then drawn into a pool
 * of CExchangeSkillItem rows that grows on demand and hides surplus rows. Refresh shows how many
 * of the first currency item the bag holds and redraws the current level. FirstClick loads the
 * book data before selecting tab 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcExchangeSkillUi : MonoBehaviour
{
    /// <summary>
    /// Item id whose QualityName ShowName puts into m_IconName.
    /// </summary>
    public const int HUOYAN_WENZHANG = 22503;
    [SerializeField]
    private GameObject m_bgEffect;
    [SerializeField]
    private UILabel m_PriceLab;
    [SerializeField]
    private UIGrid m_parentGrid;
    [SerializeField]
    private GameObject[] m_SkillChoosebtn = new GameObject[5];
    [SerializeField]
    private UILabel m_IconName;
    [SerializeField]
    private SpringPanel m_Spr;
    [SerializeField]
    private GameObject m_model;

    /// <summary>
    /// Selected tab index, -1 until the first selection. Refresh draws no list while it is
    /// negative.
    /// </summary>
    private int m_index = -1;

    /// <summary>
    /// Per-level cache keyed by level (tab index + 1). Empty lists are not stored, so they are
    /// requested again on every visit.
    /// </summary>
    private Dictionary<int, List<IcActiiveDateManage.stExChangeSkillBook>> m_DicBooks = new Dictionary<int, List<IcActiiveDateManage.stExChangeSkillBook>>();
    /// <summary>
    /// Row pool reused across levels. Rows are created only when a level has more entries than the
    /// pool holds.
    /// </summary>
    private List<CExchangeSkillItem> m_CExchangeSkillItemList = new List<CExchangeSkillItem>();
    void Start()
    {
        InitButtons();
        IcCommonUIManager.Instance.ExchangeSkillUiManage = this;
        ShowName();
    }

    private void ShowName()
    {
        CIsItem item = CGameWorld.GetItemManager().Search(HUOYAN_WENZHANG);
        if (item != null)
        {
            m_IconName.text = item.QualityName;
        }
    }

    private void InitButtons()
    {
        for (int i = 0; i < 5; ++i)
        {
            UIEventListener listener = UIEventListener.Get(m_SkillChoosebtn[i], i);
            listener.onClickIndex += ChooseSkillLvlClick;

            UILabel lab = m_SkillChoosebtn[i].GetComponent<UILabel>();
            if (lab != null)
            {
                lab.text = string.Format("{0} {1}", Language.Get("TextlvlSkillBook"), i + 1);
            }
        }

        // The fifth tab is hidden, so clicks can pick only levels 1 to 4.
        m_SkillChoosebtn[4].SetActive(false);
    }

    public void Refresh()
    {
        CIsContainer bag = CGameWorld.MainRole().GetBackPack();
        if (bag == null)
        {
            return;
        }
        int iNum = bag.Count(CGameWorld.GetActiveDataManage().m_iHuobiId[0]);
        m_PriceLab.text = iNum.ToString();
        if (m_index < 0)
        {
            return;
        }
        SetAllSkillInfo(m_index + 1);
    }

    public void FirstClick()
    {
        CGameWorld.GetActiveDataManage().LoadstExChangeSkillBook();
        ChooseSkillLvlClick(m_SkillChoosebtn[0], 0);
        Refresh();
    }

    private void ChooseSkillLvlClick(GameObject go, int index)
    {
        if (go == null ||index < 0 ||index > 5)
        {
            return;
        }
        // Clicking the selected tab again does nothing.
        if (m_index == index)
        {
            return;
        }
        m_index = index;

        // Moves the highlight effect under the clicked button and centres it there.
        m_bgEffect.transform.parent = go.transform;
        m_bgEffect.transform.localPosition = Vector3.zero;

        for (int i = 0; i < 5; ++i)
        {
            UILabel lab = m_SkillChoosebtn[i].GetComponent<UILabel>();
            if (lab != null)
            {
                lab.color = (i == index) ? Color.white : Color.gray;
                // The selected tab is white at size 20, and the others are gray at size 22.
                lab.fontSize = (i == index) ? 20 : 22;
            }
        }
        index++;
        SetAllSkillInfo(index);
        // Springs the scroll panel back to position zero for the new list.
        m_Spr.target = Vector3.zero;
        m_Spr.enabled = true;
    }

    private void SetAllSkillInfo(int index)
    {
        if (!m_DicBooks.ContainsKey(index))
        {
            List<IcActiiveDateManage.stExChangeSkillBook> bookslist = CGameWorld.GetActiveDataManage().GetListBook(index);
            if (bookslist.Count > 0) 
            {
                m_DicBooks.Add(index, bookslist);
            }
        }

        ShowModel(index);
    }

    private void ShowModel(int index)
    {
        if (m_DicBooks.ContainsKey(index))
        {
            List<IcActiiveDateManage.stExChangeSkillBook> bookslist = m_DicBooks[index];
            for (int i = 0; i < bookslist.Count; ++i)
            {
                // Entries beyond the pool size get a new row from m_model under the grid, added to
                // the pool.
                int iNum = m_CExchangeSkillItemList.Count;
                var book = bookslist[i];
                if (i >= iNum)
                {
                    GameObject go = NGUITools.AddChild(m_parentGrid.gameObject, m_model);
                    var model = go.GetComponent<CExchangeSkillItem>();
                    if (model != null)
                    {
                        m_CExchangeSkillItemList.Add(model);
                    }                    
                }
                m_CExchangeSkillItemList[i].gameObject.SetActive(true);
                m_CExchangeSkillItemList[i].UpdateInfo(book);
            }

            // Rows past the new list length are hidden. For example, 7 pooled rows and 4 entries
            // hide rows 4 to 6.
            int iTemp = m_CExchangeSkillItemList.Count - bookslist.Count;
            if (iTemp > 0)
            {
                for (int j = bookslist.Count; j < m_CExchangeSkillItemList.Count; ++j)
                {
                    m_CExchangeSkillItemList[j].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // When the level has no cached entries, every pooled row is hidden.
            for (int j = 0; j < m_CExchangeSkillItemList.Count; ++j)
            {
                m_CExchangeSkillItemList[j].gameObject.SetActive(false);
            }
        }

        m_parentGrid.enabled = true;
    }
    // Update is called once per frame
    void Update()
    {
    }
}
