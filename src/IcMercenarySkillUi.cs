/*
 * Shows a mercenary's active skills and lets the player upgrade one with a skill book. Awake fills
 * the localized labels, publishes the component through the static Instance, loads the slot and
 * icon prefabs and hooks the learn button. Valuation grows the icon list to cover the mercenary's
 * skill slots, fills each icon and selects the first. Selecting an icon calls Refresh, which
 * derives the book item for the next level, fills the current and next-level text and shows either
 * the book with its backpack count or the max-level label. onButton consumes one book using the id
 * and count cached by Refresh, and UpdateData redraws after a skill changes. Valuation must run
 * before any icon or button click, because Refresh and onButton read m_mercenary.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcMercenarySkillUi : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake and not cleared in this class, so it keeps pointing at the last panel that
    /// woke.
    /// </summary>
    private static IcMercenarySkillUi instance = null;
    public static IcMercenarySkillUi Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    public UIAtlas m_grayAtla;
    [SerializeField]
    public UIAtlas m_normalAtla;
    [SerializeField]
    private GameObject m_xueXi;

    [SerializeField]
    private IcSingleSkillUI m_IcSingleSkillUI;
    [SerializeField]
    private Transform m_skillListPa;
    [SerializeField]
    private Transform m_xuanzhong;

    [SerializeField]
    private IcRole m_mercenary;
    [SerializeField]
    private UILabel m_skilllvl;
    [SerializeField]
    private UILabel m_miaosu;
    [SerializeField]
    private UILabel m_miaosus;
    [SerializeField]
    private Transform m_slotPa;
    [SerializeField]
    private UISprite m_xuexispr;
    [SerializeField]
    private GameObject m_zongde;
    [SerializeField]
    private GameObject m_zuigaoji;
    /// <summary>
    /// Awake writes to indices 0 to 2, so all three entries must be assigned in the inspector.
    /// </summary>
    [SerializeField]
    private UILabel[] m_languageList = new UILabel[3];
  
    private GameObject m_objicon = null;
    private GameObject m_skillicon = null;

    /// <summary>
    /// Created on the first Refresh that finds its skill and reused after that, so only one slot
    /// instance exists per panel.
    /// </summary>
    public IcSlot m_slot = null;
    /// <summary>
    /// Item id of the book that teaches the next level, derived in Refresh and used by onButton.
    /// </summary>
    public int m_skillbookID = 0;
    /// <summary>
    /// Backpack count of m_skillbookID, set in Refresh only when that book item exists; onButton
    /// does nothing while it is zero or less.
    /// </summary>
    private int m_quantity = 0;

    /// <summary>
    /// Icon at position i shows skill slot i and was registered with click index i; the list grows
    /// but never shrinks.
    /// </summary>
    private  List<IcSingleSkillUI> m_livingSkill = new List<IcSingleSkillUI>();
    

    private void Awake()
    {
        m_languageList[0].text = Language.Get("SkillUI_3");
        m_languageList[1].text = Language.Get("SkillUI_5");
        m_languageList[2].text = Language.Get("SkillUI_4");
        // Each label has a child named "jiesao 4" that takes a localized prefix followed by a
        // colon.
        m_miaosu.transform.FindChild("jiesao 4").GetComponent<UILabel>().text = Language.Get("TextCurrent") + ":";
        m_miaosus.transform.FindChild("jiesao 4").GetComponent<UILabel>().text = Language.Get("TextNextLevel") + ":";
        m_xueXi.transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("SkillUI_9");
        m_zuigaoji.GetComponent<UILabel>().text = Language.Get("TextSkillLvMax");

        instance = this;
        m_objicon = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        m_skillicon = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/SkillUI/Skillicon.prefab");
    
        // The button's click index is 0; onButton ignores it.
        UIEventListener.Get(m_xueXi, 0).onClickIndex += onButton;
    }
    
    


    /// <summary>
    /// Reads the first three active skill slots of the mercenary.
    /// </summary>
    public void Valuation(IcRole mercenary)
    {
        for (int i = 0; i < 3; i++)
        {
            int skillid = mercenary.GetActiveSkill(i);
            if (skillid != 0)
            {
                // Adds icons until the list covers slot i, so a skill only in slot 2 creates icons
                // 0, 1 and 2. Each new icon is placed 130 units right of the previous one, e.g.
                // the third at x = 260, and its click index equals its list position.
                while (null == m_livingSkill||m_livingSkill.Count <= i)
                {
                    IcSingleSkillUI script = AddIcon(m_skillListPa.transform, m_skillicon).GetComponent<IcSingleSkillUI>();
                    script.transform.localPosition = new Vector3(m_livingSkill.Count * 130f, 0f);
                    UIEventListener.Get(script.gameObject, m_livingSkill.Count).onClickIndex += onClickButtons;
                    m_livingSkill.Add(script);
                }
            }
            // A skill id of 0 with an existing icon still reaches here, and FindSkill failing
            // hides that icon and moves on to the next slot.
            if (i < m_livingSkill.Count)
            {
                CBaseSkill skillobj = CGameWorld.GetSkillManager().FindSkill(skillid);
                if (skillobj == null)
                {
                    m_livingSkill[i].gameObject.SetActive(false);
                    continue;
                }
                m_livingSkill[i].gameObject.SetActive(true);
                int itemhe = skillobj.m_iShuId;
                CIsItem item = CGameWorld.GetItemManager().Search(itemhe);
                // Defaults to use level 1 when the skill's book item is not found.
                int uselvl = 1;
                if (item != null)
                {
                    uselvl = item.m_iUseLvl;
                }
                m_livingSkill[i].UpUseLvl(uselvl);
                m_livingSkill[i].Valuation(skillid, mercenary);
            }
            
        }

        // Must be stored before the onClickButtons call below, because Refresh reads it.
        m_mercenary = mercenary;
        // Auto-selects the first icon even if it was hidden above.
        if(null != m_livingSkill&&m_livingSkill.Count > 0&&m_livingSkill[0].gameObject!=null)
        onClickButtons(m_livingSkill[0].gameObject, 0);
    }

    /// <summary>
    /// Takes the first backpack object of the cached book id and uses one on the mercenary's data
    /// id.
    /// </summary>
    void onButton(GameObject go, int iIndex)
     {
         if (m_quantity <= 0)
         {
             return;
         }
         CIsObject item = CGameWorld.MainRole().GetBackPack().GetFirstType(m_skillbookID);
         CGameWorld.MainRole().UseItem(item, 1, m_mercenary.m_iDataId, true);
    }

    void onClickButtons(GameObject go, int iIndex)
     {
         // Moves the selection highlight to the clicked icon's local position.
         m_xuanzhong.transform.localPosition = go.transform.localPosition;
         Refresh(go.GetComponent<IcSingleSkillUI>().m_skillid);
     }

    /// <summary>
    /// The book id is the template skill's m_iShuId for a skill the mercenary has not learned, and
    /// m_iShuId plus the learned level otherwise, e.g. 5000 and level 2 give 5002. The texts and
    /// the level label come from the learned skill when there is one, otherwise from the template.
    /// </summary>
    void Refresh(int skillid)
     {
         CBaseSkill skillobj = CGameWorld.GetSkillManager().FindSkill(skillid);
         if (skillobj == null)
         {
             return;
         }
         m_skillbookID = skillobj.m_iShuId;
         CBaseSkill newskillobj = m_mercenary.FindSkill(skillid);
         if (newskillobj == null)
         {
             newskillobj = skillobj;
         }
         else
         {
             m_skillbookID = skillobj.m_iShuId + newskillobj.m_iLevel;
         }
         //数值明细
         m_miaosu.text = newskillobj.GetCurInfo();
         m_miaosus.text = newskillobj.GetSkillCurInfoByLvl(newskillobj.m_iLevel + 1);
         m_skilllvl.text = "Lv." + newskillobj.m_iLevel.ToString();
         if (m_slot == null)
         {
             GameObject itemPrefabs = AddIcon(m_slotPa, m_objicon);          
             m_slot = itemPrefabs.GetComponent<IcSlot>();
         }                             
         // No item with that id is treated as the top level: the cost group is hidden, the
         // max-level label shown, and the method returns before m_quantity is updated.
         CIsItem xueItem = CGameWorld.GetItemManager().Search(m_skillbookID);
         if (xueItem == null)
         {
             m_zongde.SetActive(false);
             m_zuigaoji.SetActive(true);
             return;
         }
         else
         {
             m_zongde.SetActive(true);
             m_zuigaoji.SetActive(false);
             // A temporary one-count object for the slot display; if creation fails, the slot
             // keeps its previous object.
             CIsObject tempObj = new CIsObject();
             if (tempObj.BCreateCIsObject(xueItem, 1))
             {
                 m_slot.ServedObj = tempObj;
             }
             ShonNum();
             // The count decides the learn button's sprite and label colour.
             m_quantity = CGameWorld.MainRole().GetBackPack().Count(m_skillbookID);
             if (m_quantity > 0)
             {
                 m_xuexispr.spriteName = "icon_006";                 
                 m_xuexispr.GetComponentInChildren<UILabel>().color = Color.white;
             }
             else
             {
                 m_xuexispr.spriteName = "button_hui";
                 m_xuexispr.GetComponentInChildren<UILabel>().color = Color.gray;
             }
         }
     }    

    public void ShonNum()
    {
        m_slot.SetTrace(1, true);
    }

    private GameObject AddIcon(Transform paren, GameObject obj)
    {
        GameObject iconObj = Object.Instantiate(obj);
        iconObj.transform.parent = paren.transform;
        iconObj.transform.localScale = Vector3.one;
        iconObj.transform.localPosition = Vector3.zero;
        return iconObj;        
    }

    /// <summary>
    /// Re-fills every icon showing this skill, then refreshes the details for that skill; the
    /// highlight is not moved.
    /// </summary>
    public void UpdateData(int skillid)
    {
        for (int i = 0; i < m_livingSkill.Count; i++ )
        {
            if (m_livingSkill[i].m_skillid == skillid)
            {
                m_livingSkill[i].Valuation(skillid, m_mercenary);
            }
        }        
        Refresh(skillid);
    }
}
