/*
 * Fires a ring or fan of IcEffectMissile effects from one source point. PrePlayEffect reads the
 * source position, and CreateInstance spreads emitCount targets across emitAngle around emitDir at
 * distance, each at terrain height plus a fixed offset. It starts one missile toward each target,
 * using this effect's asset, speed, consequence id and cache type. The emission stays alive only
 * while every missile is alive, so the first missile to arrive ends it, and stopping deletes all
 * missiles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 发射
/// </summary>
public class IcEffectEmission : IcEffectBase
{
    /// <summary>
    /// Missiles started by the current play; emptied by ClearEffects when the emission stops.
    /// </summary>
    private List<IcEffectBase> m_effects = new List<IcEffectBase>();

    private const float offsetHeight = 1; //地图高度偏移
    /// <summary>
    /// 发射方向
    /// </summary>
    public Vector3 emitDir = Vector3.forward;
    /// <summary>
    /// 发射角度
    /// </summary>
    public float emitAngle = 360;
    /// <summary>
    /// 发射数量
    /// </summary>
    public uint emitCount = 1;
    /// <summary>
    /// 发射半径
    /// </summary>
    public float distance = 5;
    /// <summary>
    /// 发射速度
    /// </summary>
    public float moveSpeed = 5;

    /// <summary>
    /// 发射点
    /// </summary>
    public Transform sourceObject;

    // 发射源点
    private Vector3 sourcePosition;
    // 发射开始角度
    private float startAngle;
    // 角度偏移量
    private float offsetAngle;

    /// <summary>
    /// 特效生命期
    /// </summary>
    public override bool IsAlive()
    {
        // With no missiles the emission counts as dead, so Update deletes one whose asset or count
        // produced none.
        if (m_effects.Count < 1)
        {
            return false;
        }

        for (int i = 0; i < m_effects.Count ; i++)
        {
            IcEffectBase effect = m_effects[i];
            // One finished or missing missile is enough to end the whole emission.
            if (effect == null || !effect.IsAlive())
            {
                return false;
            }
        }

        return true;
    }

    protected override void PrePlayEffect()
    {
        if (sourceObject != null)
        {
            sourcePosition = sourceObject.position;
        }
        // Without a sourceObject, the position left from earlier use (zero at first) is used.
        mCachedTransform.position = sourcePosition;
        CreateInstance();
    }

    protected override void StopEffect()
    {
        base.StopEffect();
        ClearEffects();
    }

    private void ClearEffects()
    {
        for(int i = 0; i < m_effects.Count; i++)
        {
            IcEffectBase effect = m_effects[i];
            if (effect != null)
            {
                effect.Delete();
            }
        }
        m_effects.Clear();
    }

    private void CreateInstance()
    {
        // mAsset is the loaded asset, handed to each missile as its prefab.
        if (mAsset == null || emitCount < 1)
        {
            return;
        }
        InitAngle();
        // Sampled once at the source and used for every target.
        float terrainHeight = GetTerrainHeight(sourcePosition);
        for (int i = 0; i < emitCount; i++)
        {
            Vector3 target = CalcTargetPosition(i, terrainHeight);
            IcEffectMissile newEffect = CGameWorld.GetEffectManager().AddEffectMissile(mAsset, sourcePosition, target, moveSpeed, consequenceId);
            if (newEffect != null)
            {
                m_effects.Add(newEffect);
                newEffect.CreateEffect();
                newEffect.SetCacheType(m_eCacheType);
                newEffect.PlayEffect();
            }
        }
    }

    private void InitAngle()
    {
        // Clamped on each play, rewriting the public field in place.
        emitAngle = Mathf.Clamp(emitAngle, 0, 360);
        if (emitCount < 2)
        {
            startAngle = 0;
            offsetAngle = 0;
            return;
        }
        // A full circle divides by the count so the last missile does not overlap the first, e.g.
        // 4 missiles at 0, 90, 180 and 270; a partial arc splits into count minus one steps
        // centred on emitDir, e.g. 90 degrees and 3 missiles give -45, 0 and 45.
        if (emitAngle == 360)
        {
            startAngle = 0;
            offsetAngle = emitAngle / emitCount;
            return;
        }
        startAngle = 0.5f * emitAngle * -1;
        offsetAngle = emitAngle / (emitCount - 1);
    }

    private float GetTerrainHeight(Vector3 position)
    {
        float terrainHeight = 0;
        if (CGameWorld.GetMap() != null)
        {
            terrainHeight = CGameWorld.GetMap().GetHeight(position, eMapHeightType.heightMap);
        }
        return terrainHeight;
    }

    private Vector3 CalcTargetPosition(int i, float terrainHeight)
    {
        // 计算当前发射角度
        float angle = startAngle + offsetAngle * i;

        // 按指定角度旋转发射方向
        Vector3 dir = emitDir;
        // Rotation is about the world Y axis.
        dir = Quaternion.Euler(0, angle, 0) * dir;
        dir.Normalize();

        // 确定发射的目标坐标
        Vector3 target = sourcePosition + dir * distance;
        // Target height ignores the source height.
        target.y = terrainHeight + offsetHeight;
        return target;
    }
}
