/*
 * Snapshots Unity's global fog, ambient, halo and flare render settings, plus a camera's clip
 * planes and background colour, and later writes them back. Cache fills the fields and marks the
 * render cache as filled. Apply writes render settings back only once that mark is set, and writes
 * camera values whenever a camera is given. The copyAll flag adds the camera transform's position
 * and rotation and the field of view in both directions.
 */
using UnityEngine;

public class CSettings
{
    public SceneRenderSettingsCache renderSettingCache;
    public float nearClipPlane;
    public float farClipPlane;
    /// <summary>
    /// Stays 45 until a Cache call with copyAll set, so Apply with copyAll before that writes 45 to
    /// the camera.
    /// </summary>
    public float camFov = 45.0f;
    public Color backgroundColor;

    public Vector3 camPos = Vector3.zero;
    public Quaternion camRotation = Quaternion.identity;

    public CSettings()
    {
        // Created up front so Cache and Apply need no null check; its IsCached flag stays false
        // until the first Cache call.
        renderSettingCache = new SceneRenderSettingsCache();
    }

    public void Cache(Camera cam, bool copyAll)
    {
        //Cache RenderSettings
        renderSettingCache.fog = RenderSettings.fog;
        renderSettingCache.fogColor = RenderSettings.fogColor;
        renderSettingCache.fogMode = RenderSettings.fogMode;
        renderSettingCache.fogDensity = RenderSettings.fogDensity;
        renderSettingCache.fogStartDistance = RenderSettings.fogStartDistance;
        renderSettingCache.fogEndDistance = RenderSettings.fogEndDistance;
        renderSettingCache.ambientLight = RenderSettings.ambientLight;
        renderSettingCache.haloStrength = RenderSettings.haloStrength;
        renderSettingCache.flareStrength = RenderSettings.flareStrength;
        // Apply checks this flag, so without a prior Cache the global render settings are left
        // untouched.
        renderSettingCache.IsCached = true;

        //Cache Cam Setting
        if (cam != null)
        {
            // A null camera skips every camera field. Clip planes and colour are captured on each
            // call with a camera; transform and field of view need copyAll.
            nearClipPlane = cam.nearClipPlane;
            farClipPlane = cam.farClipPlane;
            backgroundColor = cam.backgroundColor;

            if (copyAll)
            {
                Transform camTransform = cam.gameObject.transform;
                camPos = camTransform.position;
                camRotation = camTransform.rotation;
                camFov = cam.fieldOfView;
            }           
        }
    }

    public void Apply(Camera cam, bool copyAll)
    {
        // Fog comes back on only when it was on at cache time and IcSystemConfig.Fog is also true,
        // so a cached true can be restored as false.
        if (renderSettingCache.IsCached)
        {
            //RenderSettings
            RenderSettings.fog = renderSettingCache.fog && IcSystemConfig.Fog;
            RenderSettings.fogColor = renderSettingCache.fogColor;
            RenderSettings.fogMode = renderSettingCache.fogMode;
            RenderSettings.fogDensity = renderSettingCache.fogDensity;
            RenderSettings.fogStartDistance = renderSettingCache.fogStartDistance;
            RenderSettings.fogEndDistance = renderSettingCache.fogEndDistance;
            RenderSettings.ambientLight = renderSettingCache.ambientLight;
            RenderSettings.haloStrength = renderSettingCache.haloStrength;
            RenderSettings.flareStrength = renderSettingCache.flareStrength;
        }

        // Camera values are written even if Cache never saw a camera, in which case both clip
        // planes are 0 and the colour is the default.
        if (cam != null)
        {
            //Camera
            cam.nearClipPlane = nearClipPlane;
            cam.farClipPlane = farClipPlane;
            cam.backgroundColor = backgroundColor;
            if (copyAll)
            {
                Transform camTransform = cam.gameObject.transform;
                camTransform.position = camPos;
                camTransform.rotation = camRotation;
                cam.fieldOfView = camFov;
            }
        }
    }
}
