/*
 * Shows one skill slot with its name, icon, level and lock marker. The skill comes from the skill
 * manager and is checked against a role's own skills. Valuation fills the slot and Refresh repeats
 * it with the stored id. UpUseLvl overrides the level label, and OnDestroy unloads the texture
 * when m_isToLoad is false.
 */
using UnityEngine;

public class IcSingleSkillUI : MonoBehaviour
{
    public int m_skillid = 0;
    public UILabel m_name;
    public UILabel m_level;
    public UISprite m_icon;
    public GameObject m_suo;
	public UITexture m_icontext;


    private CSkillContainer skillCon;
	private bool m_isToLoad = false;		//判断是否是动态加载
	[SerializeField] private GameObject m_listParent;

	/// <summary>
	/// With no role given, the fight role's skill container is stored and searched; otherwise the
	/// given role is searched. Unknown skill ids leave the slot unchanged. The lock shows by
	/// default and is hidden only when the role has the skill, which also shows the level and sets
	/// the name color for the window that is open.
	/// </summary>
	public void Valuation(int skillId, IcRole Icrole = null)
	{
		if(Icrole == null)
		{
			skillCon = CGameWorld.FightRole().GetPSkill();

		}
		CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(skillId);
		if (skill == null)
		{
			return;
		}

		m_skillid = skillId;
		m_name.text = skill.GetName();
		m_icon.spriteName = skill.m_pAttrInfo.GetIconName();
		m_suo.SetActive(true);

		CBaseSkill player_skill;
		if(Icrole == null)
		{
			player_skill = skillCon.FindSkill(skillId);
		}
		else
		{
			player_skill = Icrole.FindSkill(skillId);
		}
		if (IcSkillUI.Instance)
		{
			// When IcSkillUI is open, a non-positive m_iTuJiId shows a copied texture; any other
			// value shows the sprite with the main city manager's atlas.
			if (skill.GetSkillInfo().m_iTuJiId <= 0)
			{
				m_icontext.gameObject.SetActive(true);
				m_icon.gameObject.SetActive(false);
				MyTxtResources.GetTmpPicCopy(skill.m_pAttrInfo.GetIconNamePic(), m_icontext);
			}
			else
			{
				m_icontext.gameObject.SetActive(false);
				m_icon.gameObject.SetActive(true);
				m_icon.atlas = IcCommonUIManager.Instance.MainCityManage.LogeAtla();
			}
		}

		// Each of these windows switches to the texture icon and records the GetTmpPic result for
		// OnDestroy. When several are open, the later checks override the earlier ones.
		if(IcMercenarySkillUi.Instance)
		{
			m_icontext.gameObject.SetActive(true);
			m_icon.gameObject.SetActive(false);
			m_isToLoad = MyTxtResources.GetTmpPic(skill.m_pAttrInfo.GetIconNamePic(), m_icontext);
		}
        if (IcGoldExchange.Instance)
        {
            m_icontext.gameObject.SetActive(true);
            m_icon.gameObject.SetActive(false);
            m_isToLoad = MyTxtResources.GetTmpPic(skill.m_pAttrInfo.GetIconNamePic(), m_icontext);
        }
        if (IcLegatusIconUI.Instance)
        {
            m_icontext.gameObject.SetActive(true);
            m_icon.gameObject.SetActive(false);
            m_isToLoad = MyTxtResources.GetTmpPic(skill.m_pAttrInfo.GetIconNamePic(), m_icontext);
        }
        if (player_skill == null)
        {
			m_name.color = Color.gray;
        }
        else
        {
            m_suo.SetActive(false);
            m_level.gameObject.SetActive(true);
            m_level.text = string.Format(Language.Get("FormatLvl"), player_skill.m_iLevel);
			m_level.color = Color.white;
	        if (IcSkillUI.Instance)
		    {
				m_name.color = new Color(180.0f/255,160.0f/255,108.0f/255);
	        }
			if(IcMercenarySkillUi.Instance)
			{
				m_name.color = new Color(237.0f/255,144.0f/255,25.0f/255);
			}
        }
    }

	public void UpUseLvl(int iUseLvl)
	{
		// A value of -1 hides the lock and the level; any other value is shown through the DuraMax
		// format.
		if(iUseLvl == -1)
		{
			m_suo.SetActive(false);
			m_level.gameObject.SetActive(false);
		}
		else
		{
			m_level.text = string.Format(Language.Get("DuraMax"), iUseLvl);
			m_level.color = new Color(180.0f/255,160.0f/255,108.0f/255);
		}
	}

    /// <summary>
    /// Refresh passes no role, so it re-reads the fight role's skills, and it skips ids of zero or
    /// less.
    /// </summary>
    public void Refresh()
    {
        if (m_skillid <= 0)
        {
            return;
        }

        Valuation(m_skillid);
    }

	void OnDestroy()
	{
		if (m_icontext != null)
		{
			if(!m_isToLoad)
			{
				Resources.UnloadAsset(m_icontext.mainTexture);
			}
			m_icontext.mainTexture = null;
			m_icontext = null;
		}

	}
}
