// Stand-in for the Unity engine: GameObject, holding a Transform and components, with active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_dontDestroyOnLoad;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool active, bool inScene = true)
        {
            this.name = name;
            m_active = active;
            m_transform = new Transform();
            Attach(m_transform);
            if (inScene) EngineLoop.s_gameObjects.Add(this);
        }

        // A prefab that no file holds: an empty object outside the scene, named after its path.
        internal static GameObject Placeholder(string path)
        {
            return new GameObject(System.IO.Path.GetFileNameWithoutExtension(path), true, false);
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour) EngineLoop.s_behaviours.Add((MonoBehaviour)c);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = m_transform.parent;
                return m_active && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            EngineLoop.Activate(this);
        }

        // ---- components ----
        public Component AddComponent(Type type)
        {
            if (m_destroyed || type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
            {
                Debug.LogError("AddComponent: cannot add " + type + " to " + name);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour) EngineLoop.Sync((MonoBehaviour)c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            Collect(type, list, false, false);
            return list.ToArray();
        }

        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

        internal Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            for (int i = 0; i < m_transform.childCount; i++)
            {
                c = m_transform.GetChild(i).gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        internal Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            Collect(type, list, true, includeInactive);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        internal Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        void Collect(Type type, List<Component> list, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) list.Add(c);
            if (!children) return;
            for (int i = 0; i < m_transform.childCount; i++)
                m_transform.GetChild(i).gameObject.Collect(type, list, true, includeInactive);
        }

        internal static T[] Cast<T>(Component[] comps)
        {
            T[] arr = new T[comps.Length];
            for (int i = 0; i < comps.Length; i++) arr[i] = (T)(object)comps[i];
            return arr;
        }

        // ---- messages ----
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed) found |= EngineLoop.CallMessage((MonoBehaviour)c, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null); }

        void BroadcastMessage(string methodName, object parameter)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            for (int i = 0; i < m_transform.childCount; i++)
                m_transform.GetChild(i).gameObject.BroadcastMessage(methodName, parameter);
        }

        // A cube or sphere of size 1, with its mesh filter, renderer and collider.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
            else go.AddComponent<SphereCollider>();
            return go;
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in EngineLoop.s_gameObjects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (slash < 0)
                {
                    if (go.name == path && (!name.StartsWith("/") || go.transform.parent == null)) return go;
                    continue;
                }
                if (go.name != first || (name.StartsWith("/") && go.transform.parent != null)) continue;
                Transform t = go.transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
