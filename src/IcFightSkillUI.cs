/*
 * Drives one skill button on the fight HUD. UpdateInfo binds a learned skill, or for an unlearned
 * skill id hides the button, and picks a sprite or texture icon. After that, Update polls the
 * skill every frame for cooldown, usability and the scene-skill marker, and sets CanClick. OnClick
 * sends the skill to AI attack mode, to scene-skill targeting at an enemy's position, or to direct
 * use by type id. Pressing starts a delayed attack-area preview through an IcCoroutine held in
 * m_showHandler; releasing stops it and removes the effect.
 */
using UnityEngine;
using System.Collections;

public class IcFightSkillUI : MonoBehaviour
{
	[SerializeField]
	private GameObject m_lockInfoObj;
	[SerializeField]
	private UILabel m_openLvl;
	[SerializeField]
	private GameObject m_infoObj;
	[SerializeField]
	private UISprite m_icon;
	[SerializeField]
    private UISprite m_coolDown;
    [SerializeField]
    private UILabel m_coolTime;
    [SerializeField]
    private UILabel m_skillTypeId;
    [SerializeField]
    private UISprite m_skillNotState;
	[SerializeField]
	private UISprite m_SelectInfo;
	/// <summary>
	/// Tracks whether m_SelectInfo is shown, so Update calls SetActive only when the scene-skill
	/// state changes.
	/// </summary>
	private bool m_bShowSelect;
	[SerializeField]
	private GameObject m_jiaobiao;
	
	private bool m_isToLoad;
	
	public CBaseSkill m_pNowSkill;
	private IcRole m_pNowRole;
	private GameObject m_liziTX;		//粒子特效
	
	public UITexture m_icontext;
	
    private int OpenLvl
    {
        set
        {
            if (null != m_openLvl)
            {
                m_openLvl.text = string.Format("{0}", string.Format(Language.Get("FormatOpen"), value));
            }
        }
    }
    private string Icon
    {
        set
        {
            if (null != m_icon)
            {
                m_icon.spriteName = value;
            }
        }
    }
    private float CoolDown
    {
        set
        {
            if (null != m_coolDown)
            {
                m_coolDown.fillAmount = value;
            }
        }
    }
    private string CoolTime
    {
        set
        {
            if (null != m_coolTime)
            {
                m_coolTime.text = value;
            }
        }
    }
	
	private IcCoroutine		m_showHandler;
	
	void Update()
	{
		// Nothing is polled until UpdateInfo has bound a learned skill.
		if (m_pNowSkill == null)
        {
            return;
        }
		
		// 显示技能冷却
        float fCoolDown = 0f;
        float fCoolTime = 0f;
        int iCDType;
        // A true GetCoolDownState means the skill is cooling and CanClick is cleared. Cooldown
        // type 1 hides the fill and the text. Other types show the fill, and the text only while
        // the ceiling of the time is 60 or less.
        if (m_pNowSkill.GetCoolDownState(out fCoolDown, out fCoolTime, out iCDType))
        {
			if(iCDType!=1)
			{
            CoolDown = fCoolDown;
			// Times above one second show the rounded-up whole seconds: 2.3 gives "3". Otherwise
			// one decimal is shown: 0.42 gives "0.4", and 1.0 gives "1.0" because its ceiling is
			// not above 1.
			CoolTime = (int)Mathf.Ceil(fCoolTime)>1 ? ((int)Mathf.Ceil(fCoolTime)).ToString() : fCoolTime.ToString("f"+1);
			if(Mathf.Ceil(fCoolTime)>60)
			{
				m_coolDown.enabled = true;
				m_coolTime.enabled = false;
				this.CanClick = false;
			}
			else
			{
				m_coolDown.enabled = true;
            	m_coolTime.enabled = true;
				this.CanClick = false;
			}
			}
			else
			{
				m_coolDown.enabled = false;
				m_coolTime.enabled = false;
				this.CanClick = false;
			}
        }
		else
		{
			m_coolDown.enabled = false;
        	m_coolTime.enabled = false;
			this.CanClick = true;
		}
		// 不能使用原因
        if (m_skillNotState != null)
        {
            // Any non-zero TryUseSkill result shows the unusable overlay and clears CanClick, even
            // when the skill is not cooling.
            int result = m_pNowSkill.TryUseSkill(CGameWorld.FightRole(), true);
            if (result != 0) // 0:技能可用
            {
                m_skillNotState.enabled = true;
				if (this.CanClick)
	            {
	                this.CanClick = false;
	            }
            }
            else
            {
                m_skillNotState.enabled = false;
            }
        }
		
		if (CGameWorld.GetFightManager().IsSceneSkill(m_pNowSkill))
		{
			if (!m_bShowSelect)
			{
				m_SelectInfo.gameObject.SetActive(true);
				m_bShowSelect = true;
			}
		}
		else if (m_bShowSelect)
		{
			m_SelectInfo.gameObject.SetActive(false);
			m_bShowSelect = false;
		}
	}
	
	private void Clear()
    {
        // Resets the button to its locked look with no skill or role bound; UpdateInfo calls this
        // before binding anything.
        m_lockInfoObj.SetActive(true);
        m_openLvl.enabled = false;
        m_infoObj.SetActive(false);
        m_pNowSkill = null;
        this.CanClick = false;
        m_pNowRole = null;
    }
    private bool CanClick { get; set; }
	
	public void UpdateInfo(CBaseSkill pSkill, int iSkillId = 0)
	{
		m_jiaobiao.SetActive(false);
		Clear();
		// With no skill and no valid id, the button is left in the cleared, locked state.
		if (pSkill == null && iSkillId < 1)
		{
			return;
		}
		
		m_pNowRole = CGameWorld.MainRole();
		if (m_pNowRole == null)
		{
			return;
		}
		// For an unlearned skill the button is hidden. The open-level text is set only when the
		// skill id exists and GetActiveSkillIndex returns above 0.
		if (pSkill == null)
		{
			// 技能还没学会 技能按纽隐藏
			this.gameObject.SetActive(false);
			CBaseSkill			pShillTem	=	CGameWorld.GetSkillManager().FindSkill(iSkillId);
			if(pShillTem == null)
			{
				return;
			}
			int	iIndex	=	m_pNowRole.GetActiveSkillIndex(iSkillId);
			if(iIndex > 0)
			{
				OpenLvl = iIndex;
                m_openLvl.enabled = true;
			}
		}
		else
		{
		gameObject.SetActive(true);					//显示按钮
		IcCityHandleUI	city	=	IcCommonUIManager.Instance.CityHandUIManage;
		// When the city UI has stored this skill's type id and the skill is level 1, the stored id
		// is reset to 0 so the learning effect plays once.
		if(city!=null && city.skillid!=0 && city.skillid==pSkill.m_iTypeId && pSkill.m_iLevel==1)
		{
			city.skillid = 0;
			StartCoroutine(XueXiSkillTX());			 //粒子特效
		}
		m_pNowSkill = pSkill;
        m_infoObj.SetActive(true);
        m_lockInfoObj.SetActive(false);
		// Type ids below 400 or above 800 use a 60x60 sprite from the city atlas. Others use a
		// UITexture added once to the icon object and filled by MyTxtResources.GetTmpPic.
		if(m_pNowSkill.m_iTypeId<400 || pSkill.m_iTypeId>800)
		{
			m_icon.atlas = IcCommonUIManager.Instance.MainCityManage.LogeAtla();
            Icon = m_pNowSkill.m_pAttrInfo.GetIconName();
			if(m_icon!=null)
			{
				m_icon.width = 60;
				m_icon.height = 60;	
			}
		}
		else
		{
			if(m_icontext == null)
			{
				m_icontext = m_icon.gameObject.AddComponent<UITexture>();
				m_icontext.width = 60;
				m_icontext.height = 60;
			}
			m_isToLoad = MyTxtResources.GetTmpPic(m_pNowSkill.m_pAttrInfo.GetZuoQiIconNamePic(),m_icontext);	
		}
		CanClick = true;
		if (m_skillTypeId != null)
		{
			m_skillTypeId.text = m_pNowSkill.m_iTypeId.ToString();
		}
		}	
	}
	
	//学习技能按钮粒子特效
	private IEnumerator XueXiSkillTX()
	{
		// The info object jumps to a fixed world position, waits 0.5 s, then tweens back to local
		// zero over 0.5 s. A hit effect follows. Each effect is destroyed after its own delay.
		m_infoObj.transform.position = new Vector3(0,-0.388f);			
		GameObject objTX1 = AddLiZhiTX("effects/fmz2_UiEffect/VFX_Click.prefab");
		Destroy(objTX1,0.5f);
		
		yield return new WaitForSeconds(0.5f);
		
		TweenPosition.Begin(m_infoObj,0.5f,Vector3.zero);		
		GameObject objTX2 = AddLiZhiTX("effects/fmz2_UiEffect/VFX_Click_Trail.prefab");
		Destroy(objTX2,0.5f);
		
		yield return new WaitForSeconds(0.5f);
		GameObject objTX3 = AddLiZhiTX("effects/fmz2_UiEffect/VFX_Click_Hit.prefab");
		Destroy(objTX3,1f);
	}
	//TweenPosition不会在OnDisable之前恢复为原来的值。所以在OnDisable的时候要还原
	void OnDisable()
	{
		m_infoObj.transform.localPosition = Vector3.zero;
	}
	public	GameObject		AddLiZhiTX(string icuidefine)
	{
		// The clone goes under m_infoObj with its prefab scale divided by 320, so a scale of 1
		// becomes 0.003125.
		m_liziTX = IcToloadTX.Instance.GetAsyncPrefabs(icuidefine);
		GameObject pr = GameObject.Instantiate(m_liziTX);
		pr.transform.parent = m_infoObj.transform;
		pr.transform.localScale = pr.transform.localScale/320;
		pr.transform.localPosition = Vector3.zero;
		pr.SetActive(true);
		return pr;
	}
	// 点击技能
	public void OnClick()
	{
		// A click does nothing until UpdateInfo has bound both a role and a skill.
		if (m_pNowRole == null || m_pNowSkill == null)
		{
			return;
		}
		
		// In the AI attack-one mode the skill is only handed to the AI, and nothing is used
		// directly.
		if (CGameWorld.MainRole().IsAiLogicAttackOne())
		{
			CGameWorld.MainRole().SetAiLogicAttackOneSkill(m_pNowSkill);
			return;
		}
		
		if (m_pNowSkill.IsSceneSkill())
        {
			CGameWorld.GetFightManager().SelectSceneSkill(m_pNowSkill);
			// The selected role is tried first, then the calculated attack target. With neither,
			// the scene skill stays selected but is not used.
			IcRole enemy = CGameWorld.MainRole().GetSelectedRole();
            if (enemy == null)
            {
                enemy = CGameWorld.MainRole().CalcAttackTarget();
            }
			
            if (enemy != null)
            {
                CGameWorld.GetFightManager().UseSceneSkill(CGameWorld.MainRole(), enemy.GetLocalPosition());
            }
        }
        else
        {
        	// Any scene-skill selection is cleared before a normal skill is used by type id.
        	CGameWorld.GetFightManager().SelectSceneSkill(null);
			m_pNowRole.UseSkill(m_pNowSkill.m_iTypeId);
        }
	}
	// 技能按下回调
    public void OnPressButton()
    {
        ShowSkillAttackAreaEffect();
    }
    // 技能释放回调
    public void OnReleaseButton()
    {
        // Stopping the handler before its 0.5 s wait ends keeps the preview from appearing after
        // release.
        if (m_showHandler != null)
        {
            m_showHandler.Stop();
            m_showHandler = null;
        }

        CGameWorld.FightRole().RemoveSkillAttackAreaEffect();
    }
	
	// 显示技能攻击范围
    private void ShowSkillAttackAreaEffect()
    {
        // No preview is shown for a missing or cooling skill. An earlier pending handler is
        // stopped so only one is pending.
        if (m_pNowSkill == null || m_pNowSkill.IsInCoolDown())
        {
            return;
        }

        if (m_showHandler != null)
        {
            m_showHandler.Stop();
        }

        m_showHandler = new IcCoroutine(DoShowSkillAttackAreaEffect(), true);
    }
    private IEnumerator DoShowSkillAttackAreaEffect()
    {
        yield return new WaitForSeconds(0.5f);

        // The role's position is passed as both position arguments, together with its facing
        // direction.
        Vector3 m_fightRose = m_pNowRole.GetPosition();
        CGameWorld.FightRole().ShowSkillAttackAreaEffect(m_pNowSkill, m_fightRose, m_fightRose, m_pNowRole.GetForward());
    }
    
}
