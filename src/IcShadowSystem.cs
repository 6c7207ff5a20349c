/*
 * Switches between decal-style easy shadows and real-time shadows from the main light according to
 * a ShadowQuality level, and can strip and restore baked lightmap indices on mesh renderers.
 * Setting quality runs ChangeQuality, which toggles the role manager's easy shadows and
 * reconfigures the cached main light. Stripped renderers are remembered in mRendererIndices with
 * their original index so it can be put back later, and FilterObject adds newly given objects to
 * that list while lightmaps are off. OnSceneLoaded and OnSceneDestroy reset the list and cached
 * state so the next quality assignment or light lookup starts over for the new scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcShadowSystem
{
    /// <summary>
    /// Pairs a renderer with the lightmap index it had before being set to -1, so that index can be
    /// restored.
    /// </summary>
    public struct MeshRendererIndex
    {
        public MeshRenderer renderer;
        public int lightmapIndex;

        public MeshRendererIndex(MeshRenderer r, int index)
        {
            renderer = r;
            lightmapIndex = index;
        }
    }
    public bool lightmapEnabled
    {
        get;
        private set;
    }
    public bool realtimeShadowEnabled
    {
        get;
        private set;
    }

    /// <summary>
    /// Reset by OnSceneLoaded so the next quality assignment reapplies its settings even when the
    /// level is unchanged.
    /// </summary>
    private bool mInitialized = false;
    public LinkedList<MeshRendererIndex> mRendererIndices = new LinkedList<MeshRendererIndex>();
    /// <summary>
    /// Fetched lazily by ActivateRealTimeShadow from the scene manager's main light; OnSceneDestroy
    /// drops it so the next scene's light is looked up again.
    /// </summary>
    Light mRTShadowLight = null;

    public eEasyShadowType easyShadowType;

    public IcShadowSystem()
    {
    }

    private ShadowQuality mQuality;
    public ShadowQuality quality
    {
        get { return mQuality; }
        set
        {
            // Applies when the value changes or after a scene-load reset; assigning High twice in
            // one scene only applies it once.
            if (mQuality != value || !mInitialized)
            {
                bool result = ChangeQuality(value);
                if (result)
                    mQuality = value;
                mInitialized = true;
            }
        }
    }

    /// <summary>
    /// Low, Medium and any unlisted value give decal easy shadows with real-time shadows off; High
    /// does the reverse. It returns true in every case, so the setter always stores the new value.
    /// </summary>
    bool ChangeQuality(ShadowQuality valueSetting)
    {
        switch (valueSetting)
        {
            case ShadowQuality.Low:
            default:
                easyShadowType = eEasyShadowType.decal;
                ActivateEasyShadow(true);//decal
                ActivateRealTimeShadow(false);
                break;
            case ShadowQuality.Medium:
                easyShadowType = eEasyShadowType.decal;
                ActivateEasyShadow(true);//decal
                ActivateRealTimeShadow(false);
                break;
            case ShadowQuality.High:
                easyShadowType = eEasyShadowType.none;
                ActivateEasyShadow(false);
                ActivateRealTimeShadow(true);
                break;
        }
        return true;
    }

    public void OnSceneLoaded()
    {
        mInitialized = false;
        mRendererIndices.Clear();
    }
    public void OnSceneDestroy()
    {
        mRTShadowLight = null;
        mRendererIndices.Clear();
    }
    public void FilterObject(GameObject obj)
    {
        // Only while lightmaps are off: each child MeshRenderer with a real lightmap index (0 or
        // above) has it recorded and replaced by -1, as ActivateBakedLightMap(false) does for the
        // whole scene.
        if (!lightmapEnabled && obj != null)
        {
            MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0, imax = renderers.Length; i < imax; i++)
            {
                MeshRenderer r = renderers[i];
                if (r.lightmapIndex >= 0)
                {
                    MeshRendererIndex rindex = new MeshRendererIndex(r, r.lightmapIndex);
                    mRendererIndices.AddLast(rindex);
                    r.lightmapIndex = -1;
                }
            }
        }
    }

    public void ClearZombies()
    {
        // Walks backwards and steps to Previous before removing, so dropping the current node
        // doesn't end the walk early. A destroyed Unity renderer compares equal to null, which
        // marks an entry as stale.
        LinkedListNode<MeshRendererIndex> it = mRendererIndices.Last;
        while (it != null)
        {
            MeshRendererIndex r = it.Value; it = it.Previous;
            if (r.renderer == null)
                mRendererIndices.Remove(r);
        }
    }

    /////////////////////////////////////// private methods
    private void ActivateBakedLightMap(bool bActivate)
    {
        if (!bActivate)
        {
            // Disabling scans every MeshRenderer in the scene, but only when lightmaps were on or
            // nothing has been initialized yet, so repeated disables don't record the same
            // renderers twice.
            if (lightmapEnabled || !mInitialized)
            {
                //unload light map datas
                MeshRenderer[] renderers = Object.FindObjectsOfType(typeof(MeshRenderer)) as MeshRenderer[];
                for (int i = 0, imax = renderers.Length; i < imax; i++)
                {
                    MeshRenderer r = renderers[i];
                    if (r.lightmapIndex >= 0)
                    {
                        MeshRendererIndex rindex = new MeshRendererIndex(r, r.lightmapIndex);
                        mRendererIndices.AddLast(rindex);
                        r.lightmapIndex = -1;
                    }
                }
            }
        }
        else if (!lightmapEnabled)
        {
            // Enabling puts each recorded index back on renderers that still exist, then empties
            // the list; nothing happens when lightmaps are already on.
            foreach (MeshRendererIndex index in mRendererIndices)
            {
                MeshRenderer r = index.renderer;
                if (r != null)
                {
                    r.lightmapIndex = index.lightmapIndex;
                }
            }
            mRendererIndices.Clear();
        }
        lightmapEnabled = bActivate;
    }

    private void ActivateRealTimeShadow(bool bActivate)
    {
        if (mRTShadowLight == null)
        {
            mRTShadowLight = CGameWorld.GetSceneManager().m_mainLight;
        }

        // With no main light available, the shadow settings are left as they are.
        if (mRTShadowLight != null)
        {
            // On: hard shadows at 0.7 strength with the light culling both player and ground
            // layers; off: no shadows and only the player layer.
            if (bActivate)
            {
                mRTShadowLight.shadows = LightShadows.Hard;
                mRTShadowLight.cullingMask = CUtil.PlayerLayer | CUtil.GroundLayer;
                mRTShadowLight.shadowStrength = 0.7f;
            }
            else
            {
                mRTShadowLight.shadows = LightShadows.None;
                mRTShadowLight.cullingMask = CUtil.PlayerLayer;
            }
        }
    }

    private void ActivateEasyShadow(bool bActivate)
    {
        CGameWorld.GetRoleManager().ActivateEasyShadow(bActivate);
    }
}
