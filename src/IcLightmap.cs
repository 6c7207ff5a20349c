/*
 * Captures a scene's baked lightmap textures, lightmap mode, fog and ambient settings, and camera
 * parameters from Unity's global LightmapSettings, RenderSettings and a Camera, and pushes them
 * back later. SetLightmapData, CacheRenderSettings and CacheCameraSettings capture the values.
 * GetLightmapData, SetRenderSettings and SetCameraSettings restore them. The IsCached flag on the
 * render-settings cache controls restoring, so CacheRenderSettings must run before
 * SetRenderSettings has any effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcLightmap : MonoBehaviour
{
    public LightmapsMode mode;
    /// <summary>
    /// Near and far textures are kept in separate lists rather than as pairs; GetLightmapData
    /// re-pairs them by index after sorting each list by name.
    /// </summary>
    public List<Texture2D> nearList = new List<Texture2D>();
    public List<Texture2D> farList = new List<Texture2D>();

    public SceneRenderSettingsCache setting = new SceneRenderSettingsCache();

    public float nearClipPlane = 0.3f;
    public float farClipPlane = 100;
    public Color backgroundColor = new Color32(49,77,121,5);
    
    public float camFov = 45;
    public Vector3 camPos = Vector3.zero;
    public Quaternion camRotation = Quaternion.identity;

    // 将导出的光照贴图数据写入列表
    public void SetLightmapData(LightmapData[] data)
    {
        // Null or empty input leaves the lists untouched; textures are appended and never cleared,
        // so repeated calls accumulate duplicates.
        if (data == null || data.Length < 1)
            return;

        for (int i = 0; i < data.Length; i++)
        {
            LightmapData l = data[i];
            if (l == null)
                continue;
            
            // Null textures are skipped per slot, so an entry with only a far map adds to farList
            // alone and the two lists can end up different lengths.
            if (l.lightmapNear != null)
                nearList.Add(l.lightmapNear);
            if (l.lightmapFar != null)
                farList.Add(l.lightmapFar);
        }
    }

    public LightmapData[] GetLightmapData()
    {
        LightmapData[] ret = null;
        // One entry per texture of the longer list; e.g. 3 near and 2 far textures give 3 entries,
        // the last with no far map. Both lists empty returns null, not an empty array.
        int count = nearList.Count;
        if (count < farList.Count)
            count = farList.Count;

        if (count > 0)
        {
            // Sorting is in place, so the stored lists stay in name order afterwards.
            nearList.Sort(CompareLm);
            farList.Sort(CompareLm);

            ret = new LightmapData[count];
            for( int i = 0; i < count; i ++ )
            {
                ret[i] = new LightmapData();
                if (i < farList.Count)
                    ret[i].lightmapFar = farList[i];
                if (i < nearList.Count)
                    ret[i].lightmapNear = nearList[i];
            }
        }
        return ret;
    }

    /// <summary>
    /// Puts null textures before any non-null one, otherwise compares names with the
    /// culture-sensitive string.Compare.
    /// </summary>
    private static int CompareLm(Texture2D obj1, Texture2D obj2)
    {
        if (obj1 == null && obj2 == null)
            return 0;
        if (obj1 == null)
            return -1;
        if (obj2 == null)
            return 1;

        return string.Compare(obj1.name, obj2.name);
    }


    public bool CacheRenderSettings()
    {
        // Each value is compared with the live global one and copied when different; the result is
        // true if at least one changed.
        bool dirty = false;
        
        if (mode != LightmapSettings.lightmapsMode)
        {
            mode = LightmapSettings.lightmapsMode;
            dirty = true;
        }
        if (setting.fog != RenderSettings.fog)
        {
            setting.fog = RenderSettings.fog;
            dirty = true;
        }
        if (setting.fogColor != RenderSettings.fogColor)
        {
            setting.fogColor = RenderSettings.fogColor;
            dirty = true;
        }
        if (setting.fogMode != RenderSettings.fogMode)
        {
            setting.fogMode = RenderSettings.fogMode;
            dirty = true;
        }
        if (setting.fogDensity != RenderSettings.fogDensity)
        {
            setting.fogDensity = RenderSettings.fogDensity;
            dirty = true;
        }
        if (setting.fogStartDistance != RenderSettings.fogStartDistance)
        {
            setting.fogStartDistance = RenderSettings.fogStartDistance;
            dirty = true;
        }
        if (setting.fogEndDistance != RenderSettings.fogEndDistance)
        {
            setting.fogEndDistance = RenderSettings.fogEndDistance;
            dirty = true;
        }
        if (setting.ambientLight != RenderSettings.ambientLight)
        {
            setting.ambientLight = RenderSettings.ambientLight;
            dirty = true;
        }
        if (setting.haloStrength != RenderSettings.haloStrength)
        {
            setting.haloStrength = RenderSettings.haloStrength;
            dirty = true;
        }
        if (setting.flareStrength != RenderSettings.flareStrength)
        {
            setting.flareStrength = RenderSettings.flareStrength;
            dirty = true;
        }
        // Set even when nothing changed, so a first call that matches the defaults still enables
        // SetRenderSettings.
        setting.IsCached = true;
        return dirty;
    }

    public void SetRenderSettings()
    {
        // Without a prior CacheRenderSettings nothing is applied, so the cache's default zeros
        // never reach the globals.
        if (setting != null && setting.IsCached)
        {
            LightmapSettings.lightmapsMode = mode;
            // Fog turns on only when the cached scene had fog and IcSystemConfig.Fog is also true;
            // other fog parameters are restored regardless.
            RenderSettings.fog = (setting.fog && IcSystemConfig.Fog);
            RenderSettings.fogColor = setting.fogColor;
            RenderSettings.fogMode = setting.fogMode;
            RenderSettings.fogDensity = setting.fogDensity;
            RenderSettings.fogStartDistance = setting.fogStartDistance;
            RenderSettings.fogEndDistance = setting.fogEndDistance;
            RenderSettings.ambientLight = setting.ambientLight;
            RenderSettings.haloStrength = setting.haloStrength;
            RenderSettings.flareStrength = setting.flareStrength;
        }
    }

    /// <summary>
    /// 缓存相机信息
    /// </summary>
    public void CacheCameraSettings(Camera c)
    {
        // A null camera leaves the stored values unchanged.
        if (null != c)
        {
            nearClipPlane = c.nearClipPlane;
            farClipPlane  = c.farClipPlane;
            backgroundColor = c.backgroundColor;

            Transform t = c.transform;
            camPos = t.position;
            camRotation = t.rotation;
            camFov = c.fieldOfView;
        }
    }


    /// <summary>
    /// 设置相机信息
    /// </summary>
    /// <param name="c">相机对象</param>
    public void SetCameraSettings(Camera c, bool copyAll = false)
    {
        if (c != null)
        {
            c.nearClipPlane = nearClipPlane;
            c.farClipPlane = farClipPlane;
            c.backgroundColor = backgroundColor;

            // Clip planes and background colour are always applied; position, rotation and field
            // of view only with copyAll, so by default the camera keeps its placement.
            if (copyAll)
            {
                Transform t = c.transform;
                t.position = camPos;
                t.rotation = camRotation;

                c.fieldOfView = camFov;
            }
        }
    }
}

[System.Serializable]
public class SceneRenderSettingsCache
{
    public bool fog = false;
    public Color fogColor;
    public FogMode fogMode;
    public float fogDensity = 0;
    public float fogStartDistance = 0;
    public float fogEndDistance = 0;
    public Color ambientLight;
    public float haloStrength = 0;
    public float flareStrength = 0;

    public bool IsCached;
}
