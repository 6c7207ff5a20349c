using UnityEngine;

/// <summary>
/// Fixed settings of the client: scene paths, scene light and the platform name of the update
/// address.
/// </summary>
public static class IcConfig
{
    // Keep the bundles of roles and scenes loaded ahead (IcPreload).
    public const bool PRELOAD_ASSETBUNDLE = false;

    public const string PathLoginShow = "scenes/loginshow/loginshow";
    public const string PathWorldMap = "scenes/worldmap/worldmap";

    public static readonly Color AmbientLight = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    /// <summary>
    /// The platform folder of the update address ("android", "ios", else "pc").
    /// </summary>
    public static string GetPlatform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "android";
            case RuntimePlatform.IPhonePlayer:
                return "ios";
            default:
                return "pc";
        }
    }
}
