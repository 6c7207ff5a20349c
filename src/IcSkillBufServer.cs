/*
 * Represents one buff applied to m_target, built by CSkillManager.CreateServerBufSkill. Init
 * stamps the start time, and each Update checks whether m_bufDelayTime seconds have passed. The
 * first time they have, DelayInit applies the role state, an optional appearance change, an escort
 * summon, the model scale, a follow effect and the remaining time. Clear reverses these, inverting
 * the scale only when DelayInit's gate was passed. Delete only raises a flag that IsDelete
 * reports.
 */
using UnityEngine;

public class IcSkillBufServer : CBaseSkill
{
	// 目标
	public IcRole m_target;
    private bool m_bDelete = false;
    /// <summary>
    /// float.MaxValue keeps Time.time minus this value hugely negative, so Update cannot start the
    /// buff before Init stamps the real time, as long as m_bufDelayTime is not negative.
    /// </summary>
    private float m_bufInitTime = float.MaxValue;
    private IcRole m_summonRole;
    public int m_roleState;
    /// <summary>
    /// Held in milliseconds; DelayInit converts it to seconds, so 2500 becomes a remaining time of
    /// 2.5.
    /// </summary>
    public int m_remainMilliSeconds;
	private bool m_bBufInit;
	public float m_bufDelayTime;

    //范围buf跟随effect
    public IcEffectBase m_followOwnerEffect;

    //buf循环播放的光效
    public IcEffectBase m_BuffLoopEffect;

    public IcSkillBufServer()
    {
    }

    public void Delete()
    {
        m_bDelete = true;
    }

    public bool IsDelete()
    {
        return m_bDelete;
    }

    public void Init()
    {
        //此处计时,确保角色存在后BUFF生效
        m_bufInitTime = Time.time;
		m_bBufInit = false;
    }

    public void Clear()
    {
		
		// m_bBufInit is true only after Update reached DelayInit, so a buff cleared before its
		// delay ran does not invert a scale it never applied.
		if(m_bBufInit)
		{
			InvertChangeModelScale(m_target);
		}
        
        
        RemoveFollowOwnerEffect(m_target);
        ClearBufLoopEffect();

        //还原外形
        if (IsChangeAppearanceSkill() && m_target != null)
        {
            m_target.RestoreAppearance();
        }

        int iClearEffectType = GetAttr((int)eAttrDB.CLEAR_EFFECT_TYPE);
        // A clear effect plays at the target's node position only when CLEAR_EFFECT_TYPE is 2 and
        // CLEAR_EFFECT is nonzero.
        if (m_target != null && iClearEffectType == 2)
        {
            int iClearEffectID = GetAttr((int)eAttrDB.CLEAR_EFFECT);
            if (iClearEffectID != 0)
            {
                IcEffectParam pParam = CGameWorld.GetEffectManager().GetEffectParam(iClearEffectID);
                if (pParam != null)
                {
                    IcEffectBase pEffect = null;
                    pEffect = CGameWorld.GetEffectManager().AddEffectPosition(iClearEffectID, m_target.GetNodePosition(pParam.m_node));
                    if (pEffect != null)
                    {
                        pEffect.CreateEffect();
                        pEffect.PlayEffect();
                    }
                }
            }
        }

        DeleteSummonRole();
    }

    public void Update()
    {
		if(!m_bBufInit && m_pAttrInfo != null && Time.time - m_bufInitTime >= m_bufDelayTime)
		{
			// The flag is set before DelayInit so that it runs once, even when DelayInit returns
			// early on a null target.
			m_bBufInit = true;
			DelayInit();
		}
    }

	private void DelayInit()
	{
		if (m_target == null || m_pAttrInfo == null)
		{
			return;
		}
		
		m_target.SetStateAttr(m_roleState);
		
		//ChangeAppearanceSkill角色
		if (IsChangeAppearanceSkill())
		{
			// The model changes only when both the skill's accept-state mask and the received
			// m_roleState carry the monster or confusion bit; the model id comes from
			// CHANGE_APPEARANCE_SKILL.
			bool bChangeModel = CUtil.IsBitSet(m_roleState, (int)ERoleState.ST_MONSTER) || CUtil.IsBitSet(m_roleState, (int)ERoleState.ST_CONFUSION);
			if (bChangeModel)
			{
				int iModelId = GetAttr((int)eAttrDB.CHANGE_APPEARANCE_SKILL);
				m_target.ChangeAppearance(iModelId);
			}
		}
		
		SummonEscortRole();
		
		ChangeModelScale(m_target);
		
		int iBufferOwnerEffectId = GetAttr((int)eAttrDB.BUFFER_OWNER_EFFECT);
		// The follow effect needs a positive effect id and a target not in the dead state. It
		// lasts GetLastTime and is kept with the always cache type until RemoveFollowOwnerEffect
		// deletes it.
		if (iBufferOwnerEffectId > 0 && !m_target.IsStateAttr((long)ERoleState.ST_DEAD))
		{
			IFollowTarget followTarget = null;
			var pParam = CGameWorld.GetEffectManager().GetEffectParam(iBufferOwnerEffectId);
			if (pParam != null)
			{
				followTarget = m_target.GetNodeAsFollowTarget(pParam.m_node, true, pParam.bUseRideCenter);
				m_followOwnerEffect = CGameWorld.GetEffectManager().AddEffectFollow(iBufferOwnerEffectId, followTarget, GetLastTime(), false);
				if (m_followOwnerEffect != null)
				{
					m_followOwnerEffect.CreateEffect();
					m_followOwnerEffect.SetCacheType(eEffectCacheType.always);
					m_followOwnerEffect.PlayEffect();
				}
			}
		}
		
		
		float lastTime = m_remainMilliSeconds / 1000f;
		SetRemainTime(lastTime);
	}
    
    public void RemoveFollowOwnerEffect(IcRole role)
    {
        if (m_followOwnerEffect != null)
        {
            m_followOwnerEffect.Delete();
            m_followOwnerEffect = null;
        }
    }
    
    //添加循环播放的buf特效
    public void AddBufLoopEffect(int effectId)
    {
        if (m_target == null)
            return;
        // Any previous loop effect is deleted first, so one buff holds at most one.
        ClearBufLoopEffect();
        var pParam = CGameWorld.GetEffectManager().GetEffectParam(effectId);
        if (pParam != null)
        {
            m_BuffLoopEffect = CGameWorld.GetEffectManager().AddEffectPosition(effectId, m_target.GetNodePosition(pParam.m_node));
            if (m_BuffLoopEffect != null)
            {
                m_BuffLoopEffect.CreateEffect();
                m_BuffLoopEffect.SetCacheType(eEffectCacheType.always);
                m_BuffLoopEffect.PlayEffect();
            }
        }
    }

    private void ClearBufLoopEffect()
    {
        if (m_BuffLoopEffect != null)
        {
            m_BuffLoopEffect.Delete();
            m_BuffLoopEffect = null;
        }
    }

    /// <summary>
    /// 是否是改外观的技能
    /// </summary>
    /// <returns></returns>
    private bool IsChangeAppearanceSkill()
    {
        if (GetSkillInfo() != null)
        {
            long recvState = GetSkillInfo().m_nAcceptState;
            if (CUtil.IsBitSet(recvState, (int)ERoleState.ST_MONSTER) || CUtil.IsBitSet(recvState, (int)ERoleState.ST_CONFUSION))
            {
                return true;
            }
        }
        return false;
    }
    
    private void SummonEscortRole()
    {
        int iSummonType = GetAttr((int)eAttrDB.SUMMON_TYPE);
        // An escort is summoned only for the escort summon type with a nonzero role id; it copies
        // the target's speed and spawns 2 units away.
        if (iSummonType != (int)eSummonType.SUMMON_ESCORT)
            return;
        int iSummonRole = GetAttr((int)eAttrDB.SUMMON_ROLE);
        if (iSummonRole == 0 || m_target == null)
            return;
        m_summonRole = CGameWorld.GetRoleManager().CreateRole(iSummonRole);
        if (m_summonRole == null)
            return;
        
        m_summonRole.SetAttr((int)ERoleAttr.ERA_SPEED, m_target.GetAttr((int)ERoleAttr.ERA_SPEED));
        CGameWorld.GetRoleManager().AddRole(m_summonRole);
        
        float followDistance = 2f;
        m_summonRole.m_initPosition = m_target.CalcSummonPosition(followDistance);
        m_summonRole.m_initRotation = m_target.GetRotation();
        // The follow target is set from the OnRoleLoaded handler rather than immediately, once the
        // role created by CreateRole raises that event.
        IcRole.OnLoaded OnRoleLoadedListenHandler = delegate(IcRole r)
        {
            r.SetFollowTarget(m_target, followDistance);
        };
        m_summonRole.OnRoleLoaded += OnRoleLoadedListenHandler;
        m_summonRole.CreateRole();
    }
    private void DeleteSummonRole()
    {
        if (m_summonRole == null)
            return;
        m_summonRole.Delete();
        m_summonRole = null;
    }
}
