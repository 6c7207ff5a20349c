using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Shared helpers: the object tree, layers, paths, parsing, hashing, and the time and number texts
/// of the UI.
/// </summary>
public static class CUtil
{
    // Layer indexes (0..31) and the masks made from them.
    public const int UILayer_0_31 = 5;
    public const int GroundLayer_0_31 = 8;
    public const int PlayerLayer_0_31 = 9;
    public const int ObstaclesLayer_0_31 = 10;
    public const int GuideLayer_0_31 = 11;
    public const int WorldMapLayer_0_31 = 12;
    public const int CameraBarrierLayer_0_31 = 13;

    public const int UILayer = 1 << UILayer_0_31;
    public const int GroundLayer = 1 << GroundLayer_0_31;
    public const int PlayerLayer = 1 << PlayerLayer_0_31;
    public const int ObstaclesLayer = 1 << ObstaclesLayer_0_31;

    private static System.Random m_random = new System.Random();

    //------------------------------------------------------------------ object tree
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// Clones the prefab under parent with an identity local transform; bSetLayer gives the clone
    /// and its children the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, UnityEngine.Object prefab, bool bSetLayer = true)
    {
        if (prefab == null)
            return null;

        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            if (bSetLayer)
                SetLayerRecursively(go, parent.layer);
        }
        return go;
    }

    /// <summary>
    /// bKeepingLocalTransform keeps the child's local values, else they are reset to identity.
    /// </summary>
    public static void AddChild(Transform parent, Transform child, bool bKeepingLocalTransform = true, bool bSetLayerRecursively = true)
    {
        if (parent == null || child == null)
            return;

        child.SetParent(parent, false);
        if (!bKeepingLocalTransform)
        {
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }
        if (bSetLayerRecursively)
            SetLayerRecursively(child.gameObject, parent.gameObject.layer);
    }

    /// <summary>
    /// Places the child as entry iIdx of a row (or a column going down) that starts at startPos,
    /// fSpace apart.
    /// </summary>
    public static void AddChild(Transform parent, Transform child, Vector3 startPos, int iIdx, float fSpace, bool bVertical)
    {
        if (parent == null || child == null)
            return;

        child.SetParent(parent, false);
        child.localRotation = Quaternion.identity;
        child.localScale = Vector3.one;
        Vector3 pos = startPos;
        if (bVertical)
            pos.y -= iIdx * fSpace;
        else
            pos.x += iIdx * fSpace;
        child.localPosition = pos;
    }

    /// <summary>
    /// Children are taken off the parent before they are destroyed, so a grid repositioned in the
    /// same frame no longer counts them.
    /// </summary>
    public static void DeleteAllChildren(GameObject parent)
    {
        if (parent == null)
            return;

        Transform t = parent.transform;
        List<GameObject> children = new List<GameObject>();
        for (int i = 0; i < t.childCount; i++)
            children.Add(t.GetChild(i).gameObject);
        for (int i = 0; i < children.Count; i++)
        {
            children[i].transform.parent = null;
            UnityEngine.Object.Destroy(children[i]);
        }
    }

    public static void DeleteAllChildren(Transform parent)
    {
        if (parent != null)
            DeleteAllChildren(parent.gameObject);
    }

    public static void Destroy(UnityEngine.Object obj, float fDelay = 0.0f)
    {
        if (obj != null)
            UnityEngine.Object.Destroy(obj, fDelay);
    }

    public static GameObject FindInChildren(GameObject root, string name, bool bRecursive = true)
    {
        if (root == null || string.IsNullOrEmpty(name))
            return null;

        Transform t = root.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.name == name)
                return child.gameObject;
        }
        if (bRecursive)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject go = FindInChildren(t.GetChild(i).gameObject, name, true);
                if (go != null)
                    return go;
            }
        }
        return null;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
            return null;

        Transform t = go.transform;
        while (t != null)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
                return comp;
            t = t.parent;
        }
        return null;
    }

    public static void SetLayerRecursively(GameObject go, int layer)
    {
        if (go == null)
            return;

        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
            SetLayerRecursively(t.GetChild(i).gameObject, layer);
    }

    public static void SetLayerRecursivelyExceptParticles(GameObject go, int layer)
    {
        if (go == null)
            return;

        if (go.GetComponent<ParticleSystem>() == null)
            go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
            SetLayerRecursivelyExceptParticles(t.GetChild(i).gameObject, layer);
    }

    public static Bounds CaculateBounds(GameObject go)
    {
        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
        if (go == null)
            return bounds;

        bool bFirst = true;
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            if (bFirst)
            {
                bounds = renderers[i].bounds;
                bFirst = false;
            }
            else
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
        }
        return bounds;
    }

    /// <summary>
    /// Copies the view settings of src onto dst; bCopyTransform also takes src's world place.
    /// </summary>
    public static void CopyCameraSetting(Camera src, Camera dst, bool bCopyTransform)
    {
        if (src == null || dst == null)
            return;

        dst.clearFlags = src.clearFlags;
        dst.backgroundColor = src.backgroundColor;
        dst.cullingMask = src.cullingMask;
        dst.orthographic = src.orthographic;
        dst.orthographicSize = src.orthographicSize;
        dst.fieldOfView = src.fieldOfView;
        dst.nearClipPlane = src.nearClipPlane;
        dst.farClipPlane = src.farClipPlane;
        dst.depth = src.depth;
        if (bCopyTransform)
        {
            dst.transform.position = src.transform.position;
            dst.transform.rotation = src.transform.rotation;
        }
    }

    public static GameObject CreateDebugGameObject()
    {
        GameObject go = new GameObject("debug");
        go.AddComponent<LineRenderer>();
        return go;
    }

    public static GameObject CreateCube()
    {
        return GameObject.CreatePrimitive(PrimitiveType.Cube);
    }

    public static GameObject CreateSphere()
    {
        return GameObject.CreatePrimitive(PrimitiveType.Sphere);
    }

    public static Shader FindShader(string name)
    {
        Shader shader = Shader.Find(name);
        if (shader == null)
            IcLog.LogWarning("Shader not found: " + name);
        return shader;
    }

    /// <summary>
    /// A copy of the atlas drawing its sprites through the gray shader.
    /// </summary>
    public static UIAtlas CreateGrayAtlas(UIAtlas atlas)
    {
        if (atlas == null)
            return null;

        UIAtlas gray = UnityEngine.Object.Instantiate(atlas);
        if (gray != null && atlas.spriteMaterial != null)
        {
            Material mat = new Material(atlas.spriteMaterial);
            Shader shader = FindShader("Unlit/Transparent Colored Gray");
            if (shader != null)
                mat.shader = shader;
            gray.spriteMaterial = mat;
        }
        return gray;
    }

    public static void CreateSpawnPool(string poolName)
    {
        if (!PoolManager.Pools.ContainsKey(poolName))
            PoolManager.Pools.Create(poolName);
    }

    /// <summary>
    /// Springs the scroll panel so that the target comes to the panel's origin.
    /// </summary>
    public static void RoleToPosition(UIPanel panel, GameObject target, float strength)
    {
        if (panel == null || target == null)
            return;

        Transform t = panel.transform;
        Vector3 offset = t.InverseTransformPoint(target.transform.position);
        Vector3 dest = t.localPosition - Vector3.Scale(offset, t.localScale);
        SpringPanel.Begin(panel.gameObject, dest, strength);
    }

    public static void FixBrokenWord(Font font)
    {
        if (font != null)
            font.RequestCharactersInTexture("0123456789");
    }

    //------------------------------------------------------------------ math
    public static bool IsBitSet(long value, long bit)
    {
        return (value & bit) != 0;
    }

    public static bool CheckRoundIn(int x1, int y1, int x2, int y2, int radius)
    {
        int dx = x1 - x2;
        int dy = y1 - y2;
        return dx * dx + dy * dy <= radius * radius;
    }

    /// <summary>
    /// Maps value from [min, max] onto [0, 1], clamped.
    /// </summary>
    public static float ConvertAndClamp01(this float value, float min, float max)
    {
        if (max - min == 0.0f)
            return 0.0f;
        return Mathf.Clamp01((value - min) / (max - min));
    }

    //------------------------------------------------------------------ text and parsing
    public static int ParseInt(string s)
    {
        int v = 0;
        int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
        return v;
    }

    public static long ParseLong(string s)
    {
        long v = 0;
        long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
        return v;
    }

    public static float ParseFloat(string s)
    {
        float v = 0;
        float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
        return v;
    }

    /// <summary>
    /// "a/b/c.prefab" gives dir "a/b/", name "c" and extension "prefab".
    /// </summary>
    public static void SplitPath(string path, out string dir, out string name, out string extension)
    {
        dir = string.Empty;
        name = string.Empty;
        extension = string.Empty;
        if (string.IsNullOrEmpty(path))
            return;

        int slash = path.LastIndexOf('/');
        dir = path.Substring(0, slash + 1);
        name = path.Substring(slash + 1);
        int dot = name.LastIndexOf('.');
        if (dot >= 0)
        {
            extension = name.Substring(dot + 1);
            name = name.Substring(0, dot);
        }
    }

    public static void SplitPath(string path, out string dir, out string name)
    {
        string extension;
        SplitPath(path, out dir, out name, out extension);
    }

    public static string Md5(string text)
    {
        return Md5Sum(Encoding.UTF8.GetBytes(text ?? string.Empty));
    }

    public static string Md5Sum(byte[] bytes)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(bytes);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
                sb.Append(hash[i].ToString("x2"));
            return sb.ToString();
        }
    }

    public static string UrlEncodeutf(string text)
    {
        return Uri.EscapeDataString(text ?? string.Empty);
    }

    /// <summary>
    /// A web address gets a random query value so no cache answers it; other paths stay as they are.
    /// </summary>
    public static string UrlWithRandomSeed(string url)
    {
        if (string.IsNullOrEmpty(url))
            return url;
        if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            return url;
        return url + (url.IndexOf('?') < 0 ? "?" : "&") + "r=" + m_random.Next();
    }

    public static void OpenURL(string url)
    {
        if (!string.IsNullOrEmpty(url))
            Application.OpenURL(url);
    }

    /// <summary>
    /// Length in bytes of the server's text encoding (code page 936).
    /// </summary>
    public static int GetServerEncodingLength(string text)
    {
        if (string.IsNullOrEmpty(text))
            return 0;
        return Encoding.GetEncoding(936).GetByteCount(text);
    }

    public static bool IsHasCHZN(string text)
    {
        return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, "[\u4e00-\u9fa5]");
    }

    /// <summary>
    /// Account names: 4 to 16 letters, digits or underscores.
    /// </summary>
    public static bool VaildUserName(string name)
    {
        return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, "^[A-Za-z0-9_]{4,16}$");
    }

    //------------------------------------------------------------------ numbers
    /// <summary>
    /// 12345 gives "1.2万"; under ten thousand the number stays as it is.
    /// </summary>
    public static string TenThousand(long num)
    {
        if (num < 10000)
            return num.ToString();
        return (num / 1000 / 10.0f).ToString("0.#", CultureInfo.InvariantCulture) + "万";
    }

    /// <summary>
    /// bShort shortens ten thousands and more to "N万" (whole ten thousands), else the number is
    /// grouped in thousands.
    /// </summary>
    public static string GetNumToWanFormat(long num, bool bShort)
    {
        if (bShort && num >= 10000)
            return (num / 10000).ToString() + "万";
        return num.ToString("N0", CultureInfo.InvariantCulture);
    }

    private static readonly string[] m_chinaDigits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

    /// <summary>
    /// 1 to 99 in Chinese numerals: 1 "一", 10 "十", 12 "十二", 20 "二十", 35 "三十五".
    /// </summary>
    public static string GetChinaNumber(int num)
    {
        if (num < 0 || num > 99)
            return num.ToString();
        if (num < 10)
            return m_chinaDigits[num];
        int tens = num / 10;
        int ones = num % 10;
        string s = (tens == 1 ? string.Empty : m_chinaDigits[tens]) + "十";
        if (ones != 0)
            s += m_chinaDigits[ones];
        return s;
    }

    //------------------------------------------------------------------ time
    public static int TimeSpanInMilliseconds(DateTime end, DateTime start)
    {
        return (int)(end - start).TotalMilliseconds;
    }

    public static int UnixTime()
    {
        return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    private static DateTime FromUnixTime(long seconds)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
    }

    /// <summary>
    /// Seconds as "hh:mm:ss", or "mm:ss" without bHour; below zero counts as zero.
    /// </summary>
    public static string GetFromTimeNum(int seconds, bool bHour = true)
    {
        if (seconds < 0)
            seconds = 0;
        if (bHour)
            return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// A clock time packed as hhmm (1600) written "16:00", or "16:00:00" with bSecond.
    /// </summary>
    public static string GetFromOtherTimeum(int hhmm, bool bSecond)
    {
        string s = string.Format("{0:D2}:{1:D2}", hhmm / 100, hhmm % 100);
        return bSecond ? s + ":00" : s;
    }

    /// <summary>
    /// Seconds as hours, minutes and seconds in Chinese; zero parts in front are left out, and
    /// seconds too unless bSecond or the time is under a minute.
    /// </summary>
    public static string GetChineseTime(int seconds, bool bSecond = true)
    {
        if (seconds < 0)
            seconds = 0;
        int h = seconds / 3600;
        int m = seconds / 60 % 60;
        int s = seconds % 60;
        StringBuilder sb = new StringBuilder();
        if (h > 0)
            sb.Append(h).Append("小时");
        if (h > 0 || m > 0)
            sb.Append(m).Append("分");
        if (bSecond || sb.Length == 0)
            sb.Append(s).Append("秒");
        return sb.ToString();
    }

    public static string GetFromOtherTimeumUseChinese(int seconds, bool bSecond)
    {
        return GetChineseTime(seconds, bSecond);
    }

    public static string GetFromOtherTimeumUseChineseShowColor(int seconds, bool bSecond)
    {
        return "[FFFF00]" + GetChineseTime(seconds, bSecond) + "[-]";
    }

    /// <summary>
    /// Seconds as "mm分ss秒".
    /// </summary>
    public static string GetFormatTimeZhon(int seconds)
    {
        if (seconds < 0)
            seconds = 0;
        return string.Format("{0:D2}分{1:D2}秒", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// Seconds as "mm:ss".
    /// </summary>
    public static string GetFormatTimeZhonBi(int seconds)
    {
        return GetFromTimeNum(seconds, false);
    }

    /// <summary>
    /// Seconds as "d天hh:mm:ss" (the days left out when none); bSecond false drops the seconds.
    /// </summary>
    public static string GetFromDayAndOtherTime(int seconds, bool bSecond)
    {
        if (seconds < 0)
            seconds = 0;
        int days = seconds / 86400;
        int rest = seconds % 86400;
        string s = bSecond ? GetFromTimeNum(rest, true) : string.Format("{0:D2}:{1:D2}", rest / 3600, rest / 60 % 60);
        return days > 0 ? days + "天" + s : s;
    }

    /// <summary>
    /// A unix time as local "yyyy-MM-dd", with the time of day when bTime.
    /// </summary>
    public static string GetFromYearMonthAndOtherTimeum(int unixTime, bool bTime = false)
    {
        DateTime dt = FromUnixTime(unixTime);
        return bTime ? dt.ToString("yyyy-MM-dd HH:mm:ss") : dt.ToString("yyyy-MM-dd");
    }

    public static string GetStringSystemTime(long unixTime)
    {
        return FromUnixTime(unixTime).ToString("yyyy-MM-dd HH:mm");
    }

    /// <summary>
    /// The server's clock time as hours.minutes, "20.45" for 20:45 (the server runs at UTC+7).
    /// </summary>
    public static string GetCurrentTime(int serverTime)
    {
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(serverTime + 25200);
        return string.Format(CultureInfo.InvariantCulture, "{0}.{1:D2}", dt.Hour, dt.Minute);
    }

    /// <summary>
    /// Seconds from now to the next midnight, or since the last one without bToNext.
    /// </summary>
    public static int GetDistanceZeroTime(bool bToNext)
    {
        DateTime now = DateTime.Now;
        int since = (int)(now - now.Date).TotalSeconds;
        return bToNext ? 86400 - since : since;
    }

    /// <summary>
    /// True when the clock time (hhmm) is within [iBegin, iEnd]; otherwise iSecond holds the
    /// seconds until iBegin comes round.
    /// </summary>
    public static bool IsInLimitTime(int iBegin, int iEnd, out int iSecond)
    {
        iSecond = 0;
        DateTime now = DateTime.Now;
        int hhmm = now.Hour * 100 + now.Minute;
        if (hhmm >= iBegin && hhmm <= iEnd)
            return true;

        int nowSec = (int)(now - now.Date).TotalSeconds;
        int beginSec = (iBegin / 100) * 3600 + (iBegin % 100) * 60;
        iSecond = beginSec - nowSec;
        if (iSecond < 0)
            iSecond += 86400;
        return false;
    }
}
