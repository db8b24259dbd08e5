// Stand-in for Unity's UnityEngine.GameObject: components, activity, tag, layer, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true, m_keep, m_isAsset;
        Transform m_transform;

        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted, whereas Unity only allows layers 0 to 31 and throws for any other
        /// value.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_isAsset = EngineLoop.s_assetDepth > 0;
            if (!m_isAsset) EngineLoop.s_objects.Add(this);
            attach(rect ? new RectTransform() : new Transform());
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent) if (!t.gameObject.m_activeSelf) return false;
                return !m_destroyed;
            }
        }

        /// <summary>
        /// Any string is compared as it stands, whereas Unity reports an error when the tag is not
        /// defined in the project.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        internal void attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t) m_transform = t;
            c.transform = m_transform;
            m_components.Add(c);
            if (!m_isAsset) EngineLoop.s_components.Add(c);
        }

        //==================================================================================== components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (m_transform is RectTransform r) return r;
                var rt = new RectTransform();
                rt.takeOver(m_transform);
                m_components[m_components.IndexOf(m_transform)] = rt;
                rt.gameObject = this;
                m_transform = rt;
                foreach (Component o in m_components) o.transform = rt;
                if (!m_isAsset) EngineLoop.s_components.Add(rt);
                return rt;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type rq in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rq != null && GetComponent(rq) == null) AddComponent(rq);
            // DisallowMultipleComponent is not checked, so a second copy of such a component is
            // added here, whereas Unity refuses it and returns null.
            var c = (Component)Activator.CreateInstance(type, true);
            attach(c);
            if (!m_isAsset && activeInHierarchy && EngineLoop.s_deferWake == 0) EngineLoop.wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components) if (c is T t && !c.m_destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_components) if (c is T t && !c.m_destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in m_transform.m_children)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            collectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void collectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_components) if (c is T t && !c.m_destroyed) list.Add(t);
            foreach (Transform child in m_transform.m_children) child.gameObject.collectInChildren(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            if (!activeInHierarchy) return default;
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        //==================================================================================== activity

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (m_isAsset || was == activeInHierarchy) return;
            if (!value) deactivateTree(this);
            else if (EngineLoop.s_deferWake == 0) activateTree(this);
        }

        // Awake (first time) and OnEnable on a tree that just became active.
        internal static void activateTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.m_destroyed) EngineLoop.wake(c);
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf && go.activeInHierarchy) activateTree(child.gameObject);
        }

        internal static void deactivateTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!c.m_onEnabled) continue;
                c.m_onEnabled = false;
                EngineLoop.stopCoroutines(c);
                EngineLoop.sendMessage(c, "OnDisable");
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) deactivateTree(child.gameObject);
        }

        //==================================================================================== find

        public static GameObject Find(string name)
        {
            var gos = EngineLoop.s_objects;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                for (int i = 0; i < gos.Count; i++)
                {
                    GameObject go = gos[i];
                    if (go.m_destroyed || go.m_transform.m_parent != null || go.name != first) continue;
                    Transform t = slash < 0 ? go.m_transform : go.m_transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            for (int i = 0; i < gos.Count; i++)
                if (!gos[i].m_destroyed && gos[i].name == name && gos[i].activeInHierarchy) return gos[i];
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null here, whereas Unity throws for a tag that is not
            // defined.
            var gos = EngineLoop.s_objects;
            for (int i = 0; i < gos.Count; i++)
                if (!gos[i].m_destroyed && gos[i].tag == tag && gos[i].activeInHierarchy) return gos[i];
            return null;
        }
    }
}
