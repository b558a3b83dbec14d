// Stand-in for UnityEngine.GameObject (Unity engine): components, name, tag, layer, active flags, hierarchy lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true, m_Asset, m_ActiveCached;
        internal int m_Scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_Asset = asset;
            Attach(new Transform());
            if (asset) return;
            Player.AddRoot(this);
            m_ActiveCached = true;
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the project,
        /// and FindGameObjectWithTag does the same.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_Active;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_Active || t.m_GameObject.m_Asset || t.m_GameObject.m_Destroyed) return false;
                return true;
            }
        }
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            Player.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform)) transform.BecomeRect();
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && m_ActiveCached) Player.Activate(mb);
            return c;
        }

        IEnumerable<Component> Live => m_Components.Where(c => !c.m_Destroyed);
        public T GetComponent<T>() => Live.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => Live.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => Live.OfType<T>().ToArray();

        IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !m_Asset) yield break;
            if (!includeInactive && !m_Active) yield break;
            yield return this;
            foreach (var child in transform.m_Children.ToArray())
                foreach (var go in child.m_GameObject.Tree(includeInactive)) yield return go;
        }
        // The object's own component is found even while the object is inactive; children only when active.
        public T GetComponentInChildren<T>(bool includeInactive = false) => Live.OfType<T>().Concat(GetComponentsInChildren<T>(includeInactive)).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.Live.OfType<T>()).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => Player.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }
}
