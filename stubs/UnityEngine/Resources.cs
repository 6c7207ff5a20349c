// Stand-in for the Unity engine: Resources (text assets read from the data folder GAME_DATA; no art
// or prefabs exist, so other assets are not found), TextAsset, AsyncOperation and its requests, and
// AssetBundle (no bundle can be read, so none loads).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public byte[] bytes { get { return m_bytes; } }

        public string text
        {
            get
            {
                int bom = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, bom, m_bytes.Length - bom);
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done = true;

        public bool isDone { get { return m_done; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset { get { return m_asset; } }
    }

    public static class Resources
    {
        static readonly string[] s_extensions = { ".txt", ".bytes", ".csv", ".lua", ".json", "" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            // No prefab or art is shipped: a prefab is a blank placeholder object, kept out of the scene.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                return systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? GameObject.Placeholder(path) : null;
            string root = Application.Data;
            foreach (string ext in s_extensions)
            {
                string file = Path.Combine(root, path + ext);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(path) };
            }
            return systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? GameObject.Placeholder(path) : null;
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest { m_asset = Load(path, type) };
        }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public sealed class AssetBundle : Object
    {
        AssetBundle() { }

        // The engine's bundle format cannot be read here: no bundle loads (as for data that is not one).
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            Debug.LogError("AssetBundle.LoadFromMemory: the data is not an asset bundle this player can read.");
            return null;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return new AssetBundleCreateRequest { m_bundle = LoadFromMemory(binary) };
        }

        public bool Contains(string name) { return false; }
        public Object LoadAsset(string name) { return null; }
        public Object LoadAsset(string name, Type type) { return null; }
        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(); }
        public void Unload(bool unloadAllLoadedObjects) { Destroy(this); }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_bundle;
        public AssetBundle assetBundle { get { return m_bundle; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get { return null; } }
    }
}
