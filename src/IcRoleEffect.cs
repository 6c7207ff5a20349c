/*
 * Controls every visual effect tied to one role. Material effects go to the actor's renderers
 * through IcActorRendererEffect and to equipment through the equip manager. Spawned effects
 * include the VIP ring, ride effects, the decal shadow, init, resurrect and beaten effects, the
 * skill attack-area indicator and skill effects. SetOwner and then Initialize must be called
 * first, because Initialize takes the actor and equip manager from the owner. Ghost mode, set by
 * SetGhost(true), makes highlight, alpha and fade calls return early until SetGhost(false) or
 * Clear. Clear deletes the stored effects and drops the owner, so the object must be given an
 * owner and initialized again before reuse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IcRoleEffect
{
    private IcRole               m_owner;
    private IcActor              m_actor;
    private IcActorRendererEffect m_rendererEffect;
    private IcEquipManager       m_equip;
    /// <summary>
    /// True from SetGhost(true) until SetGhost(false) or Clear. While set, SetHighLight, SetAlpha
    /// and Fade return at once and leave the ghost materials untouched.
    /// </summary>
    private bool                 m_bGhost;
    /// <summary>
    /// Created on the first valid SetVipEffect call and only emptied afterwards; ShowVipEffect and
    /// ClearVipEffect do nothing while it is null.
    /// </summary>
    protected List<IcEffectFollow> m_vipEffects = null;
    private List<IcEffectFollow> m_riderEffects = null;

    //cache
    protected IcEffectBase       m_shadow = null;
    private IcEffectBase         m_roleInitEffect = null;
    private IcEffectBase         m_roleResurrectEffect = null;
    private IcEffectBase         m_roleBeatenEffect = null;
    private IcEffectBase         m_iSkillAttackAreaEffect = null;
    
    public IcRoleEffect()
    { }
    
    public void SetOwner(IcRole role)
    {
        m_owner = role;
    }
    
    /// <summary>
    /// Fails only when no owner is set. A missing actor or equip manager leaves that field null,
    /// and the later calls skip it. The renderer wrapper's own Initialize result is ignored, so an
    /// actor with no renderers yields a wrapper that does nothing.
    /// </summary>
    public bool Initialize()
    {
        if(m_owner == null) 
        {
            return false;
        }
        
        m_equip = m_owner.GetEquipManager();
        
        m_actor = m_owner.GetActor();
        
        if(m_actor != null) {
            m_rendererEffect = new IcActorRendererEffect();
            m_rendererEffect.Initialize(m_actor);
        }
        
        return true;
    }
    
    //顶点色/变红....
    public void SetHighLight(Color color, float time)
    {
        // In ghost mode the highlight is dropped rather than queued, so it is not applied when
        // ghost mode ends.
        if(m_bGhost) {
            return;
        }

        if (m_rendererEffect != null)
        {
            m_rendererEffect.SetHighLight(color, time);
        }

        if (m_equip != null)
        {
            m_equip.SetHighLight(color, time);
        }
    }
    
    //透明
    public void SetAlpha(float to, float time)
    {
        if (m_bGhost) {
            return;
        }

        if (m_rendererEffect != null)
        {
            m_rendererEffect.SetAlpha(to, time);
        }

        if (m_equip != null)
        {
            m_equip.SetAlpha(to, time);
        }
    }
    
    /*
     *使能够透过物体显示(如场景物体和角色)
    */
    public void SetGhost(bool bGhost)
    {
        // Ghost materials go only to the actor's renderers, while equipment is left as is. Turning
        // ghost off restores both through RestoreRendererEffect.
        if(bGhost) {
            m_bGhost = true;

            if(m_rendererEffect != null) {
                m_rendererEffect.SetGhost(m_owner);
            }
        } else {
            m_bGhost = false;

            RestoreRendererEffect();
        }
    }
    
    public void Fade(float from, float to, float time, bool restore)
    {
        if(m_bGhost) {
            return;
        }

        if (m_rendererEffect != null)
        {
            m_rendererEffect.Fade(from, to, time, restore);
        }

        if (m_equip != null)
        {
            m_equip.Fade(from, to, time, restore);
        }
    }
    
    public void RestoreRendererEffect()
    {
        if (m_rendererEffect != null)
        {
            m_rendererEffect.Restore();
        }

        if (m_equip != null)
        {
            m_equip.RestoreRendererEffect();
        }
    }
    
    public void OnChangeSkinnedEquip(Renderer renderer)
    {
        if (m_rendererEffect != null)
        {
            m_rendererEffect.OnChangeSharedMaterial(renderer);
        }
    }
    
    public void Show(bool bShow)
    {
        if (m_rendererEffect != null)
        {
            m_rendererEffect.Show(bShow);
        }

        if (m_equip != null)
        {
            m_equip.Show(bShow);
        }
    }
    
    //跟随特效(阴影/翅膀/彩图等)
    public void ShowFollowEffect(bool bShow)
    {
        // The equip manager takes a hide flag, so the show flag is inverted. ShowShadow(true) may
        // create the shadow on demand.
        if (m_equip != null)
        {
            m_equip.HideEffect(!bShow);
        }

        if(m_actor != null) {
            m_actor.ShowEffect(bShow);
        }

        ShowShadow(bShow);
        ShowVipEffect(bShow);
    }

    //与具体应用逻辑相关的效果
    public void Clear()
    {
        // The shadow is removed before the owner is cleared. The VIP and rider lists are emptied
        // but kept for reuse.
        RemoveEasyShadow();

        if (m_rendererEffect != null)
        {
            m_rendererEffect.Clear();
        }

        if (m_roleInitEffect != null)
        {
            m_roleInitEffect.Delete();
            m_roleInitEffect = null;
        }

        if (m_roleResurrectEffect != null)
        {
            m_roleResurrectEffect.Delete();
            m_roleResurrectEffect = null;
        }

        ClearBeatenEffect();
        ClearVipEffect();
        ClearRiderEffect();
        RemoveSkillAttackAreaEffect();

        m_owner = null;
        m_actor = null;
        m_rendererEffect = null;
        m_equip  = null;
        m_bGhost = false;
    }

    #region vip特效

        #region 靓号特效
        /// <summary>
    /// 设置角色的vip光圈
    /// </summary>
    /// <param name="vipLvl"></param>
    public void SetVipEffect(Int32 vipLvl)
    {
        if (m_owner == null)
        {
            return;
        }

        // A level outside 1 to 15, or one with no VIP data, returns before ClearVipEffect runs, so
        // any existing ring stays in place.
        if (vipLvl < 1 || vipLvl > 15)
        {
            return;
        }
        stVipLevel pLevel = CGameWorld.GetItemManager().GetVipPower(vipLvl);
        
        //根据vip等级获取vip的特效数量，以及特效位置等
        if (pLevel == null)
        {
            return;
        }
        // The first call allocates the list; later calls delete the previous ring before building
        // a new one.
        if (m_vipEffects == null)
        {
            m_vipEffects = new List<IcEffectFollow>(7);
        }
        else
        {
            ClearVipEffect();
        }
        
        int iEffectCount    = pLevel.m_iEffectCount;
        Color effectColor   = pLevel.m_effectColor;
         
        if (iEffectCount > 0)
        {
            // Copies are spaced evenly around the vertical axis. With a count of 3, fRotate is
            // 120, and the copies sit at 0, 120 and 240 degrees.
            float fRotate = 360.0f / iEffectCount;

            for (int i = 0; i < iEffectCount; i++)
            {
                IFollowTarget target = m_owner.GetNodeAsFollowTarget(eActorNode.blood, true, true);
                // Each copy follows the blood node with a duration of float.MaxValue, so it lasts
                // until ClearVipEffect deletes it.
                IcEffectFollow pEffect = CGameWorld.GetEffectManager().AddEffectFollow((int)EffectIDs.VIP_EFFECT, target, float.MaxValue, false);
                if (pEffect != null)
                {
                    m_vipEffects.Add(pEffect);
                    pEffect.CreateEffect();
                    pEffect.SetCacheType(eEffectCacheType.always);
                    pEffect.SetRotation(Quaternion.AngleAxis(i * fRotate, Vector3.up));
                    pEffect.SetColor(effectColor);
                    pEffect.PlayEffect();
                }
            }
        }
    }
    /// <summary>
    /// 清除特效
    /// </summary>
    public void ClearVipEffect()
    {
        if (m_vipEffects != null)
        {
            for (int i = 0; i < m_vipEffects.Count; ++i)
            {
                IcEffectBase pEffect = m_vipEffects[i];
                if (pEffect != null)
                {
                    pEffect.Delete();
                }
            }
            m_vipEffects.Clear();
        }
    }
    /// <summary>
    /// 显示隐藏vip特效
    /// </summary>
    /// <param name="bShow"></param>
    public void ShowVipEffect(bool bShow)
    {
        if (m_vipEffects != null)
        {
            for (int i = 0; i < m_vipEffects.Count; ++i)
            {
                IcEffectBase pEffect = m_vipEffects[i];
                if (pEffect != null)
                {
                    pEffect.Show(bShow);
                }
            }
        }
    }

        #endregion

    #endregion

    #region 坐骑特效

    /// <summary>
    /// Builds one follow effect per entry; effectId[n] and node[n] are read as parallel arrays up
    /// to effectCount. Any previous ride effects are deleted first. Each effect is scaled to the
    /// ride's lossyScale, and it starts visible or hidden according to bShow.
    /// </summary>
    public void AddRideEffect(TEquipEffect m_pEquipEffect, Transform moveTransform, bool bShow)
    {
        //增加效果需要有坐骑模型
        if (null == moveTransform || m_pEquipEffect == null)
        {
            return;
        }
        
        if (m_riderEffects == null)
        {
            m_riderEffects = new List<IcEffectFollow>();
        }
        else
        {
            ClearRiderEffect();
        }
        
        for (int n = 0; n < m_pEquipEffect.effectCount; ++n)
        {
            IFollowTarget target = m_owner.GetNodeAsFollowTarget((eActorNode)m_pEquipEffect.node[n], true, true); 

            IcEffectFollow pEffect = CGameWorld.GetEffectManager().AddEffectFollow(m_pEquipEffect.effectId[n], target, float.MaxValue, true);
            if (pEffect != null && null != moveTransform)
            {
                m_riderEffects.Add(pEffect);
                
                pEffect.SetScale(moveTransform.lossyScale);
                
                pEffect.CreateEffect();

                pEffect.PlayEffect();

                pEffect.Show(bShow);
            }
        }
    }

    /// <summary>
    /// Rescales the existing ride effects to the ride's current world scale and replays each of
    /// them.
    /// </summary>
    public void SetRideEffectScale(Transform moveTransform)
    {
        if (m_riderEffects != null)
        {
            for (int n = 0; n < m_riderEffects.Count; ++n)
            {
                IcEffectBase pEffect = m_riderEffects[n];
                if (pEffect != null && null != moveTransform)
                {
                    pEffect.SetScale(moveTransform.lossyScale);
                    pEffect.PlayEffect(); // 先显示下马特效，再显示坐骑特效
                }
            }
        }
    }
    
    public void ShowRiderEffect(bool bShow)
    {
        if (m_riderEffects != null)
        {
            for (int n = 0; n < m_riderEffects.Count; ++n)
            {
                IcEffectBase pEffect = m_riderEffects[n];
                if (pEffect != null)
                {
                    pEffect.Show(bShow);
                }
            }
        }
    }
    
    public void ClearRiderEffect()
    {
        if (m_riderEffects != null)
        {
            for (int n = 0; n < m_riderEffects.Count; ++n)
            {
                IcEffectBase pEffect = m_riderEffects[n];
                if (pEffect != null)
                {
                    pEffect.Delete();
                }
            }
            m_riderEffects.Clear();
        }
    }

    #endregion

    #region 阴影
    
    //云台/部分角色
    public void ShowShadow(bool show)
    {
        // Hiding does nothing when no shadow exists, while showing creates one. If creation keeps
        // failing, each ShowShadow(true) call tries again, because m_shadow stays null.
        if(m_shadow != null)
        {
            m_shadow.Show(show);
        }
        else {
            if(show) {
                AddEasyShadow();
            }
        }
    }

    /// <summary>
    /// Creates a shadow only for the decal shadow type, only when the owner says it should have
    /// one, and only if none exists yet.
    /// </summary>
    public void AddEasyShadow()
    {
        if(m_owner == null) {
            return;
        }

        if(IcSystemConfig.shadowSystem.easyShadowType == eEasyShadowType.none) {
            return;
        }

        if(IcSystemConfig.shadowSystem.easyShadowType == eEasyShadowType.decal)
        {
            //大致条件判断
            if(m_shadow == null && m_owner.ShouldShowShadow())
            {
                // When the shadow root or effect manager is missing, nothing is created, and
                // m_shadow stays null for the next attempt.
                Transform root = CGameWorld.GetSceneManager().GetShadowRoot();
                IcEffectManager effectManager = CGameWorld.GetEffectManager();

                if(effectManager != null && root != null)
                {
                    IcEffectDecal decal = effectManager.AddEffectDecal((int)EffectIDs.ROLE_SHADOW, m_owner, false, 0f);

                    m_shadow = decal;

                    if(decal != null)
                    {
                        decal.target = m_owner;
                        decal.duration = float.MaxValue;

                        // The decal is square, using the owner's bound diameter with a floor of
                        // 1.6. A bound radius of 0.5 gives 1.0, which is raised to 1.6; a bound
                        // radius of 1.2 gives 2.4.
                        float width = m_owner.GetBRadius() * 2;
                        if(width < 1.6f) {
                            width = 1.6f;
                        }

                        decal.width = width;
                        decal.height = width;

                        decal.refreshInterval = 0.04f;
                        // The decal sits 0.2 units above the target and is parented under the
                        // scene's shadow root, not under the role.
                        decal.offset = new Vector3(0, 0.2f, 0);

                        decal.CreateEffect();
                        decal.SetCacheType(eEffectCacheType.always);
                        decal.SetName(m_owner.GetLogName());
                        decal.SetParant(root, true, false);

                        decal.PlayEffect();
                    }
                }
            }
        }
    }

    public void RemoveEasyShadow()
    {
        if(m_shadow != null) {
            m_shadow.SetName("unused");
            m_shadow.Delete();
            m_shadow = null;
        }
    }
    
    #endregion
    
    #region 特殊效果
    
    public void ShowRoleInitEffect(int effectId)
    {
        m_roleInitEffect = CGameWorld.GetEffectManager().AddEffectFollow(effectId, m_owner);
        if(m_roleInitEffect != null) {
            m_roleInitEffect.CreateEffect();
            m_roleInitEffect.PlayEffect();
        }
    }
    
    public void ShowRoleResurrectEffect()
    {
        m_roleResurrectEffect = CGameWorld.GetEffectManager().AddEffectFollow((int)EffectIDs.RESURRECT_EFFECT_ID, m_owner);
        if(m_roleResurrectEffect != null) {
            m_roleResurrectEffect.CreateEffect();
            m_roleResurrectEffect.PlayEffect();
        }
    }

    public void ShowBeatenEffect(int effectId)
    {
        if(m_owner == null) {
            return;
        }

        ClearBeatenEffect();

        IcEffectParam effectParam = CGameWorld.GetEffectManager().GetEffectParam(effectId);
        if(effectParam != null) {
            // The position is sampled once from the effect's configured node, so the effect does
            // not follow the role afterwards. An effect id with no parameters leaves nothing
            // shown, because the previous effect was already cleared.
            m_roleBeatenEffect = CGameWorld.GetEffectManager().AddEffectPosition(effectId, m_owner.GetNodePosition(effectParam.m_node));

            if(m_roleBeatenEffect != null) {
                m_roleBeatenEffect.CreateEffect();
                m_roleBeatenEffect.SetCacheType(eEffectCacheType.always);
                m_roleBeatenEffect.PlayEffect();
            }
        }
    }

    void ClearBeatenEffect()
    {
        if(m_roleBeatenEffect != null) {
            m_roleBeatenEffect.Delete();
            m_roleBeatenEffect = null;
        }
    }

    //攻击范围
    public void ShowSkillAttackAreaEffect(CBaseSkill skill, Vector3 myPosition, Vector3 enemyPosition, Vector3 dir, float duration)
    {
        // Chooses an indicator shape: a rectangle for line, path-missile, path-normal,
        // contact-attack or line-effect skills; otherwise a fan when the angle is under 360, and a
        // full ellipse at 360 or more. The radius is the attack range, except for center skills,
        // which use the damage range. Any previous indicator is removed first, even when the skill
        // then turns out to have no indicator.
        if(m_owner == null) {
            return;
        }

        if(skill == null || skill.m_pAttrInfo == null) 
        {
            return;
        }

        RemoveSkillAttackAreaEffect();

        if(skill.GetEffectObject() == eEffectObject.EFFECT_MAX) {
            return;
        }

        float serverSectorAngle = skill.GetAttr((int)eAttrDB.ESKILLATTR_ATTACK_ANGLE);
        float serverRadius = skill.GetAttackRange();

        bool isRectangle = false;
        bool showEnemyPosition = false;
        int  modelId = 0;

        if (skill.GetEffectObject() == eEffectObject.EFFECT_LINE) // 直线
        {
            isRectangle = true;
        }

        if (skill.IsPathSkill())
        {
            if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_MISSILE
                || skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
            {
                isRectangle = true;
            }
        }

        if (skill.GetEndDo() == (int)eSkillEndDo.ENDDO_CONTACT_ATTACK
            || skill.GetEndDo() == (int)eSkillEndDo.ENDDO_LINE_EFFECT)
        {
            isRectangle = true;
        }

        if (skill.GetEffectObject() == eEffectObject.EFFECT_CENTER) // 以伤害判定点为圆心
        {
            serverRadius = skill.GetDamageRange();
        }

        Vector3 center = showEnemyPosition ? enemyPosition : myPosition;
        // The indicator is lifted 0.2 units, the same height as the shadow decal offset.
        center.y += 0.2f;

        Vector3 scale = Vector3.one;

        if(isRectangle)
        {
            m_iSkillAttackAreaEffect = CGameWorld.GetEffectManager().AddEffectPosition((int)EffectIDs.SKILL_ATTACK_AREA_EFFECT + modelId, center, duration, Quaternion.LookRotation(dir));
            if(m_iSkillAttackAreaEffect != null) {
                // The rectangle runs radius units along the facing and is 1.5 bound radii wide. A
                // radius of 8 with a bound radius of 0.6 gives a scale of (0.9, 1, 8).
                scale.z = serverRadius;
                scale.x = m_owner.GetBRadius() * 1.5f;

                m_iSkillAttackAreaEffect.SetScale(scale);
                m_iSkillAttackAreaEffect.CreateEffect();
                
                m_iSkillAttackAreaEffect.PlayEffect();
            }
        }else if(serverSectorAngle < 360)
        {
            // The fan receives radius and angle as arguments instead of a scale.
            m_iSkillAttackAreaEffect = CGameWorld.GetEffectManager().AddEffectFan((int)EffectIDs.SKILL_ATTACK_FAN_EFFECT + modelId, center, duration, Quaternion.LookRotation(dir), serverRadius, serverSectorAngle);
        }else //360度
        {
            m_iSkillAttackAreaEffect = CGameWorld.GetEffectManager().AddEffectPosition((int)EffectIDs.SKILL_ATTACK_ELLIPSE_EFFECT + modelId, center, duration, Quaternion.identity);

            if(m_iSkillAttackAreaEffect != null) {
                // The scale is a diameter on both axes: a radius of 5 gives a 10 by 10 ellipse.
                scale.z = serverRadius * 2;
                scale.x = serverRadius * 2;

                m_iSkillAttackAreaEffect.SetScale(scale);
                m_iSkillAttackAreaEffect.CreateEffect();
                m_iSkillAttackAreaEffect.PlayEffect();
            }
        }
    }

    public void RemoveSkillAttackAreaEffect()
    {
        if(m_iSkillAttackAreaEffect != null) 
        {
            m_iSkillAttackAreaEffect.Delete();
            m_iSkillAttackAreaEffect = null;
        }
    }  
    
    /// <summary>
    /// Shows a skill's visual effect and plays its use sound. The effect is positioned at the given
    /// point or made to follow a node of the role, and scaled by the role's original model scale.
    /// Unlike the other effects, it is not stored in a field, so Clear does not remove it.
    /// </summary>
    public void ShowSkillEffect(CBaseSkill skill, Vector3 position, Quaternion rotation)
    {
        if(m_owner == null || skill == null) {
            return;
        }

        // In the YinShen state, only the main role shows effects, and only for hide-move skills.
        // Every other case returns before the sound as well.
        if(m_owner.IsStateAttr ((int)ERoleState.YinShen)) {
            if(m_owner != CGameWorld.MainRole()) {
                return;
            }
            
            if(!skill.IsHideMoveSkill()) {      //特效例外
                return;
            }
        }
        
        int effectId = skill.GetAttr((int)eAttrDB.ESKILLATTR_SKILLEFFECTID);
        if(effectId > 0) {
            IcEffectBase effect = null;

            // A follow effect uses the node and ride-center setting from the effect's parameters,
            // and falls back to the role itself when there are none.
            bool followTarget = skill.GetAttr((int)eAttrDB.ESKILLATTR_SKILLEFFECT_FOLLOW) != 0 ? true : false;

            if(followTarget) {
                IcEffectParam effectParam = CGameWorld.GetEffectManager().GetEffectParam(effectId);

                IFollowTarget target;
                if(effectParam != null) {
                    target = m_owner.GetNodeAsFollowTarget(effectParam.m_node, true, effectParam.bUseRideCenter);
                }else {
                    target = m_owner;
                }

                // Only skills whose action state is skl6 pass the skill's last time as the
                // duration; every other state passes 0.
                if(skill.GetActionState() == eAnimatorState.skl6) {
					float lastTime = skill.GetLastTime();
					effect = CGameWorld.GetEffectManager().AddEffectFollow(effectId, target, lastTime, true);
                } else {
					effect = CGameWorld.GetEffectManager().AddEffectFollow(effectId, target, 0, true);
                }
            } else {
                effect = CGameWorld.GetEffectManager().AddEffectPosition(effectId, position, 0, rotation);
            }
            

            if(effect != null)
            {
                effect.SetScale(m_owner.GetOrigiModelScale());
                effect.CreateEffect();
                effect.SetCacheType(eEffectCacheType.always);
                effect.PlayEffect();              
            }
        }
        // The sound is checked even when the skill has no effect id; a sound name of "0" means
        // none is played.
        if (skill.GetSkillInfo().m_szUseSkillSound!="0")        //使用技能声音
        {
            m_owner.PlayAudio(skill.GetSkillInfo().m_szUseSkillSound, eRoleAudio.Attack);
        }          
    }
    #endregion
}
