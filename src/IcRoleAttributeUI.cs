/*
 * Fills a role attribute panel: level and experience, HP and MP bars, class and faction lines, and
 * eleven extra attribute slots split over two grids. It also runs a military rank popup.
 * UpdateInfo is the entry point: it stores the role and then calls the Set methods and
 * updateEwaiinfo, which read that stored role. Slot labels are cloned from m_EwaiShuxingModel on
 * first use and kept in m_oEwaiShuxinglist, so later refreshes reuse them. Slot 8 wires a view
 * button that opens the rank popup. The popup's rank rows are built once, guarded by bHaveSet, and
 * the current rank and next rank are refreshed each time it opens.
 */
using UnityEngine;
using System.Collections.Generic;
 

public class IcRoleAttributeUI : MonoBehaviour
{
 
	/// <summary>
	/// Sizes m_languageLabs; InitLabs writes indices 0 to 2, so the serialized array needs at least
	/// this many entries.
	/// </summary>
	private const int MAX_LABS = 3;
    public const int MAX_JICHUSHUXING = 6;
    private const int MAX_STAR_NUM = 7;
	//显示和修改的东西

	private string RoleLvl
	{
		// These write-only properties skip the write when the label is not assigned, so the panel
		// works with any of the three labels left empty.
		set
		{
			if( m_RoleLvl != null ) m_RoleLvl.text = value;
		}
	}
	private string RoleMetier
	{
		set
		{
			if( m_roleMetier != null ) m_roleMetier.text = value;
		}
	}
	private string RolePhyle
	{
		set
		{
			if( m_rolePhyle != null ) m_rolePhyle.text = value;
		}
	}

	[SerializeField]private UILabel		m_RoleLvl;
	[SerializeField]private UILabel		m_roleMetier;
	[SerializeField]private UILabel		m_rolePhyle;
	[SerializeField]private UISlider	m_expSlider;
	[SerializeField]private UILabel		m_expValue;
	[SerializeField]private UISlider	m_hpSlider;
	[SerializeField]private UILabel		m_hpValue;
	[SerializeField]private UISlider	m_mpSlider;
	[SerializeField]private UILabel		m_mpValue;
	//---------------------------------
    public UILabel m_EwaiShuxingModel;
    public UIGrid m_grid;
    public UIGrid m_gridTwo;
	/// <summary>
	/// Set only by UpdateInfo; SetExp, SetHp and SetMp dereference it, so UpdateInfo must run
	/// before those public methods are called directly.
	/// </summary>
	private IcRole m_pRole;
	[SerializeField]private UILabel[]		m_languageLabs = new UILabel[MAX_LABS];

    [SerializeField]
    private GameObject m_Lookbtn;
    [SerializeField]
    private GameObject m_JunxianObj;
    [SerializeField]
    private UIGrid m_Junxiangird;
    [SerializeField]
    private UILabel m_JunxianName;
    [SerializeField]
    private UISprite m_junxianSpr;
    [SerializeField]
    private UILabel m_NextJunxianName;
    [SerializeField]
    private GameObject m_CloseJunxianObj;

    [SerializeField]
    private GameObject m_JunxianModel;
    /// <summary>
    /// Becomes true after the first SetJunxianInfo run, so the rank rows are cloned into
    /// m_Junxiangird only once for this component's lifetime.
    /// </summary>
    private bool bHaveSet;
  

    /// <summary>
    /// Index i here matches slot i in updateEwaiinfo: entries 0 to 5 are children of m_grid and 6
    /// to 10 of m_gridTwo.
    /// </summary>
    private List<UILabel> m_oEwaiShuxinglist = new List<UILabel>();

    /// <summary>
    /// Even rank ids in SetJunxianInfo get this background and odd ids get m_DoubleStr, giving
    /// alternating rows.
    /// </summary>
    private string m_SingleStr = "bg_021";
    private string m_DoubleStr = "bg_010";

	// Use this for initialization
	void Start ()
    {
		// Runs before the close listener is added; InitLabs needs the language array filled and
		// the FindChild paths under m_JunxianObj present, or it throws.
		InitLabs();
        UIEventListener.Get(m_CloseJunxianObj, -1).onClick += CloseJunxianObjClick;
	}

	void InitLabs()
	{
		m_languageLabs[0].text = string.Format("{0}:",Language.Get("ROLE_ATTR_23"));
		m_languageLabs[1].text = string.Format("{0}:",Language.Get("TextLife"));
		m_languageLabs[2].text = string.Format("{0}:",Language.Get("ATTACK_ATTR_MAG"));


        //军衔的lang
        m_JunxianObj.transform.FindChild("bg_01/Dangqian/Name").GetComponent<UILabel>().text = Language.Get("TextAttrHonours_1");
        m_JunxianObj.transform.FindChild("bg_01/Gird/Name").GetComponent<UILabel>().text = Language.Get("TextAttrHonours_2");
        m_JunxianObj.transform.FindChild("bg_01/Gird/Name 1").GetComponent<UILabel>().text = Language.Get("TextAttrHonours_3");
        m_JunxianObj.transform.FindChild("bg_01/Gird/Name 3").GetComponent<UILabel>().text = Language.Get("TextAttrHonours_4");
	}

	public void UpdateInfo( IcRole pRole )
	{
		if( pRole == null ) return;
		m_pRole = pRole;
		// The class line reads attribute 26 from the passed role, but the faction line below reads
		// attribute 24 from CGameWorld.MainRole(), not from pRole.
		RoleMetier = string.Format("{0}{1}",GetColStr(Language.Get("ROLE_ATTR_26") + "："),CGameWorld.GetUIDataManager().GetRolePhyle(pRole.GetAttr(26),false) );
		int iRoleFac = CGameWorld.MainRole().GetAttr(24 );
		// Maps stored value 1 to 0 (imperial court text) and 2 to 1 (kingdom text); any other
		// value, such as 0 or 3, falls back to 0.
		iRoleFac = iRoleFac - 1;
		if( iRoleFac < 0 || iRoleFac > 1 ) 
		{
			iRoleFac = 0 ;
		}
		RolePhyle = string.Format("{0}{1}",GetColStr(Language.Get("ROLE_ATTR_24") + "："), iRoleFac == 0 ? Language.Get("TextImperialCourt") : Language.Get("TextKingdom"));
		SetExp();
		SetHp();
		SetMp();
        SetRoleStar();


        updateEwaiinfo();
   }
	
	public void SetExp()
	{
		int level = m_pRole.GetAttr(22);
		RoleLvl =  string.Format("{0}{1}" ,GetColStr(Language.Get("ROLE_ATTR_22") + "："),level);
		if( m_expSlider != null)
		{
			int nowExp = m_pRole.GetAttr(23);
			int maxExp = CGameWorld.GetRoleManager().GetLevelExe(level);
			// With maxExp 0 the slider keeps its previous value, while the text still shows
			// "now/0".
			if (maxExp != 0) 
			{
				if( nowExp < 1 ) 
				{
					m_expSlider.value = 0;
				}
				else
				{
					float value = (float)nowExp / maxExp;
					// Keeps a sliver of bar for tiny progress: 5 of 1000 gives 0.005, which is
					// raised to 0.01. Zero or negative exp is caught above and shows an empty bar.
					m_expSlider.value = value < 0.01f ? 0.01f : value;
				}
			}
			if( m_expValue != null )
			{
				m_expValue.text = string.Format("{0}/{1}",nowExp,maxExp);
			}
		}
	}
	
	public void SetHp()
	{
		if( m_hpSlider != null)
		{
			int nowHp = m_pRole.GetAttr(14);
			int maxHp = m_pRole.GetValidAttr(1);
			// A zero maximum gives an empty bar instead of a division by zero. Otherwise the ratio
			// is used as is, e.g. 300/1200 gives 0.25.
			if( maxHp != 0 )
				m_hpSlider.value = (float)nowHp / maxHp;
			else
				m_hpSlider.value = 0;
			if( m_hpValue != null )
			{
				m_hpValue.text = string.Format("{0}/{1}",nowHp,maxHp);
			}
		}
	}
	public void SetMp()
	{
		if( m_mpSlider != null)
		{
			int nowMp = m_pRole.GetAttr(29);
			int maxMp = m_pRole.GetValidAttr(0);
			if( maxMp != 0 )
				m_mpSlider.value = (float)nowMp / maxMp;
			else
				m_mpSlider.value = 0 ;
			if( m_mpValue != null )
			{
				m_mpValue.text = string.Format("{0}/{1}",nowMp,maxMp);
			}
		}
	}

    void updateEwaiinfo()
    {
        // Slots 0 to 5 hold valid attributes in m_grid. Slots 6 to 10 sit in m_gridTwo and, except
        // slot 10, read the main role's saved attributes. Each slot's attribute id comes from
        // CRoleDefine.g_iZhujiaoInfoIndex[i].
        for(int i = 0; i < 11;i++)
        {
            if (i > CRoleDefine.g_iZhujiaoInfoIndex.Length) continue;
            int itemcount = m_oEwaiShuxinglist.Count;
            int index = CRoleDefine.g_iZhujiaoInfoIndex[i];
            int nValue = 0;
            if (i < 6)
            {
                // A slot label is cloned only when the cache is shorter than i, so the first
                // update builds the slots and later updates only rewrite their text.
                if (i >= itemcount)
                {
                    GameObject item = CUtil.AddChild(m_grid.gameObject, m_EwaiShuxingModel.gameObject, false);
                    if (item != null)
                    {
                        UILabel ilabel = item.GetComponent<UILabel>();
                        if (ilabel != null)
                        {
                            m_oEwaiShuxinglist.Add(ilabel);
                        }
                    }
                }
                nValue = m_pRole.GetValidAttr(index);
                // Each slot clone must have child 0 with a UILabel for the value and child 1 with
                // a UISprite; slot 8 also uses child 2 and child 3.
                Transform TextChild = m_oEwaiShuxinglist[i].transform.GetChild(0);
                if (TextChild == null) continue;
                UILabel TextLabel = TextChild.GetComponent<UILabel>();
                if (TextLabel == null) continue;
                Transform SpriteChild = m_oEwaiShuxinglist[i].transform.GetChild(1);
                if (TextChild == null) continue;
                UISprite SpriteLabel = SpriteChild.GetComponent<UISprite>();
                if (SpriteLabel == null) continue;
                SpriteChild.gameObject.SetActive(false);
                m_oEwaiShuxinglist[i].GetComponent<UIWidget>().width = 120;
                if (i == 0)//物理 物理攻击力
                {
                    // Slot 0 shows a range as "first-second": the value from the index table, then
                    // attribute 21.
                    int MinAttack = m_pRole.GetValidAttr(21);

                    int iZhiye = m_pRole.GetAttr(26);
                    // The caption id depends on attribute 26: values 1 and 2 use attribute string
                    // 120, all others use 121.
                    if (iZhiye == 1 || iZhiye == 2)
                    {
                        index = 120;
                    }
                    else
                    {
                        index = 121;
                    }

                    m_oEwaiShuxinglist[i].text = string.Format("{0} ", GetColStr(CRoleDefine.GetRoleAttrString(index) + "："));
                    TextLabel.text = string.Format(" {0}-{1}", nValue, MinAttack);
                }
                else
                {
                    m_oEwaiShuxinglist[i].text = string.Format("{0} ", GetColStr(CRoleDefine.GetRoleAttrString(index) + "："));
                    TextLabel.text = string.Format(" {0}", nValue);
                }
            }
            else
            {
                if (i >= itemcount)
                {
                    GameObject item = CUtil.AddChild(m_gridTwo.gameObject, m_EwaiShuxingModel.gameObject, false);
                    if (item != null)
                    {
                        UILabel ilabel = item.GetComponent<UILabel>();
                        if (ilabel != null)
                        {
                            m_oEwaiShuxinglist.Add(ilabel);
                        }
                    }
                }
                if (i == 10)
                {
                    nValue = m_pRole.GetValidAttr(index);
                }
                else
                {
                    nValue = CGameWorld.MainRole().GetSaveAttr(index);
                }
               
                Transform TextChild = m_oEwaiShuxinglist[i].transform.GetChild(0);
                if (TextChild == null) continue;
                UILabel TextLabel = TextChild.GetComponent<UILabel>();
                if (TextLabel == null) continue;
                Transform SpriteChild = m_oEwaiShuxinglist[i].transform.GetChild(1);
                if (TextChild == null) continue;
                UISprite SpriteLabel = SpriteChild.GetComponent<UISprite>();
                if (SpriteLabel == null) continue;
                SpriteChild.gameObject.SetActive(false);
                if (i == 6)//职业称谓赋值
                {
                    // The saved value carries a template id in its thousands: 12034 gives 12,
                    // which is looked up with FindCreatureTP. If no template is found, the
                    // "TextNull" text is shown.
                    int tmid = nValue / 1000;
                    IcRoleInfo tInfo = CGameWorld.GetRoleManager().FindCreatureTP(tmid);
                    if (tInfo == null)
                    {
                        m_oEwaiShuxinglist[i].text = string.Format("{0}  ", GetColStr(CRoleDefine.GetRoleSaveAttrString(index)));
                        TextLabel.text = string.Format("  {0}", Language.Get("TextNull"));
                    }
                    else
                    {
                        m_oEwaiShuxinglist[i].text = string.Format("{0}  ", GetColStr(CRoleDefine.GetRoleSaveAttrString(index)));
                        TextLabel.text = string.Format("  {0}", tInfo.QualityName);
                    }
                }
                else if (i == 8)//荣誉
                {
                    m_oEwaiShuxinglist[i].text = string.Format("{0}  ", GetColStr(CRoleDefine.GetRoleSaveAttrString(index)));
                    TextLabel.text = string.Format("  {0}", nValue);
                    // Slot 8 is the only slot that turns its sprite back on; every other slot had
                    // it hidden just above.
                    SpriteChild.gameObject.SetActive(true);
                    Transform LiftChild = m_oEwaiShuxinglist[i].transform.GetChild(2);
                    if (LiftChild == null) continue;
                    UILabel LiftLabel = LiftChild.GetComponent<UILabel>();
                    if (LiftLabel == null) continue;

                    stJunXianInfo sinLine = CGameWorld.GetRoleManager().FindJunXian(CGameWorld.MainRole().m_iJunXianId);
                    if (sinLine == null)
                    {
                        // When the rank is unknown, the honour slot shows no rank name, and the
                        // remaining slots are still filled.
                        continue;
                    }

                    SpriteLabel.gameObject.SetActive(true);
                    LiftLabel.gameObject.SetActive(true);
                    // Rank icons are named "jun_" plus the rank id, e.g. id 4 gives "jun_4";
                    // SetJunxianInfo and SetMyJunxianInfo use the same scheme.
                    SpriteLabel.spriteName = "jun_" + CGameWorld.MainRole().m_iJunXianId;
                    LiftLabel.text = sinLine.strName;

                    m_Lookbtn = m_oEwaiShuxinglist[i].transform.GetChild(3).gameObject;
                    if (m_Lookbtn != null)
                    {
                        m_Lookbtn.SetActive(true);
                        m_Lookbtn.transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("TextView");
                        // The handler is added on each UpdateInfo pass that reaches this line;
                        // Close removes it once.
                        UIEventListener.Get(m_Lookbtn, -1).onClick += LookJunxianClick;
                    }
                }
                else if (i == 10)
                {
                    m_oEwaiShuxinglist[i].text = string.Format("{0}  ", GetColStr(CRoleDefine.GetRoleAttrString(index)));
                    TextLabel.text = string.Format("  {0}", nValue);
                }
                else
                {
                    m_oEwaiShuxinglist[i].text = string.Format("{0}  ", GetColStr(CRoleDefine.GetRoleSaveAttrString(index)));
                    TextLabel.text = string.Format("  {0}", nValue);
                }
            }
            // Enabling the grids on each pass lets them lay out the children added in this loop.
            m_grid.enabled = true;
            m_gridTwo.enabled = true;
        }
   }

    private void LookJunxianClick(GameObject go)
    {
        if (go == null) return;
        m_JunxianObj.SetActive(true);
        LookJujunxian();
    }

    private void CloseJunxianObjClick(GameObject go)
    {
        if (go == null) return;
        m_JunxianObj.SetActive(false);
    }

    /// <summary>
    /// The rank table is static data and is built once, but the player's own rank and honour can
    /// change, so SetMyJunxianInfo runs on every open.
    /// </summary>
    private void LookJujunxian()
    {
        if (!bHaveSet)
        {
            SetJunxianInfo();
        }
        SetMyJunxianInfo();
        return;
    }

    private void SetJunxianInfo()
    {
        for (int i = 0; i < 17; i++ )
        {
            {
                // Rank ids run from 1 to 16. Id 0 is skipped before cloning, so it gets no row.
                if (i == 0) continue;
                GameObject item = CUtil.AddChild(m_Junxiangird.gameObject, m_JunxianModel, false);
                // If a lookup or child check fails, the loop moves on and leaves that clone with
                // the template's content.
                if (item == null) continue;
                item.GetComponent<UIWidget>().width = 175;
                stJunXianInfo pJunxianInfo = CGameWorld.GetRoleManager().FindJunXian(i);
                if (pJunxianInfo == null)
                {
                    continue;
                }

	            // 设置军衔名称
                UILabel LabelName = item.GetComponent<UILabel>();
                if (LabelName == null) continue;
                LabelName.text = pJunxianInfo.strName.ToString();


                // 设置荣誉数值
                UILabel LabelRongYu = item.transform.GetChild(0).GetComponent<UILabel>();
                if (LabelRongYu == null) continue;
                LabelRongYu.text = pJunxianInfo.iNeedShengWang.ToString();

				// 设置攻击加成数值
                UILabel LabelPerant = item.transform.GetChild(2).GetComponent<UILabel>();
				if (LabelPerant == null) continue;
			    LabelPerant.gameObject.SetActive(true);
				// The rank's iSkillId is shown as a percentage bonus, e.g. 5 gives "+5%".
				LabelPerant.text = string.Format("+{0}%",pJunxianInfo.iSkillId);

                // 军衔图标
                UISprite Pictrue = item.transform.GetChild(1).GetComponent<UISprite>();
                if (Pictrue == null) continue;
                Pictrue.spriteName = "jun_"+pJunxianInfo.iId;

                // 军衔背景图
                UISprite background = item.transform.GetChild(3).GetComponent<UISprite>();
                if (background == null) continue;
                if (i % 2 == 0)
                {
                    background.spriteName = m_SingleStr;
                }
                else
                {
                    background.spriteName = m_DoubleStr;
                }
            }
        }
        m_Junxiangird.enabled = true;
        // Set even when some rows failed above, so a partly filled table is not rebuilt on later
        // opens.
        bHaveSet = true;
    }

    private void SetMyJunxianInfo()
    {
        stJunXianInfo sinLine = CGameWorld.GetRoleManager().FindJunXian(CGameWorld.MainRole().m_iJunXianId );
        if (sinLine == null)
        {
            return;
        }

        m_JunxianName.text = sinLine.strName;
        m_junxianSpr.spriteName = "jun_" + sinLine.iId;

        // The next rank is taken to be the current id plus one. If there is none, the next-rank
        // line is hidden, and this method never shows it again.
        stJunXianInfo NextsinLine = CGameWorld.GetRoleManager().FindJunXian(CGameWorld.MainRole().m_iJunXianId + 1);
        if (NextsinLine == null)
        {
            m_NextJunxianName.gameObject.SetActive(false);
            return;
        }
        // Remaining honour for the next rank, never below zero: 5000 needed with 3200 held gives
        // 1800, and with 6000 held gives 0.
        int nNeedHonourNum = NextsinLine.iNeedShengWang - CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_SHENGWANG);
        if (nNeedHonourNum <= 0)
        {
            nNeedHonourNum = 0;
        }
        // The localized format receives the honour count as {0} and the next rank name as {1}.
        m_NextJunxianName.text = string.Format(Language.Get("TextNeedHonoursToLvUp"), nNeedHonourNum, NextsinLine.strName);
        return;
    }

    public void Close()
    {
        if (m_Lookbtn != null)
        {
            UIEventListener.Get(m_Lookbtn.gameObject, -1).onClick -= LookJunxianClick;
        }
    }

	string GetColStr(string str)
	{
		// Wraps a caption in the fixed tan color (206, 176, 137 on a 0 to 255 scale) used for
		// every caption on this panel.
		return IcColorDB.GetColorFormatStr(new Color(206/255f,176/255f,137/255f),str);
	}
    void SetRoleStar()
    {
        return;
    }
}
