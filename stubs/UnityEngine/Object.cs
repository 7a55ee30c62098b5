// Stand-in for the Unity engine (UnityEngine): objects, components and the hierarchy.
// Written from our scripts' calls. Destroyed objects compare equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Fields marked with it (or public) are copied by Instantiate, as Unity's serializer does.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        private string m_ObjName = "";
        internal bool m_Destroyed;

        public virtual string name { get { return m_ObjName; } set { m_ObjName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bn = ReferenceEquals(b, null) || b.m_Destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && m_Destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Host.Instantiate(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Host.Instantiate(original); }
        public static void Destroy(Object obj) { if (obj != null) Host.QueueDestroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // As in Unity, only a root object is kept.
            if (go != null && go.transform.parent == null) go.m_Keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject root in Host.Roots())
                foreach (T c in root.GetComponentsInChildren<T>()) return c;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Started;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        internal virtual bool IsOn { get { return true; } }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awoken && !m_Destroyed && m_GameObject.activeInHierarchy && !m_GameObject.m_IsAsset)
                    Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
        internal override bool IsOn { get { return m_Enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Stopped = true; }
        public void StopAllCoroutines() { Host.StopCoroutines(this); }
    }

    public sealed class GameObject : Object
    {
        private string m_Name;
        internal bool m_Active = true, m_Keep, m_IsAsset;
        internal readonly List<Component> m_Components = new List<Component>();
        private readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            m_Name = name;
            m_IsAsset = Host.s_AssetMode > 0;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!m_IsAsset) Host.AddRoot(this);
        }

        public override string name { get { return m_Name; } set { m_Name = value; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// A plain property with no range check; Unity accepts only layers 0 to 31 and reports an
        /// error for others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get { return m_Active && !m_Destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy && !m_IsAsset) Host.ActivityChanged(this, !was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed) return (T)(object)c;
            return default(T);
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) return;
            foreach (Component c in go.m_Components)
                if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                Collect(child.gameObject, includeInactive, list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            Host.FillEmptyLists(c);
            m_Components.Add(c);
            Host.ComponentAdded(c);
            return c;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else Host.RemoveRoot(go);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            else if (!go.m_IsAsset) Host.AddRoot(go);
            // Only the world position is restored; Unity also keeps the world rotation and scale
            // when worldPositionStays is true.
            if (worldPositionStays) position = world;
            if (was != go.activeInHierarchy && !go.m_IsAsset) Host.ActivityChanged(go, !was);
        }

        /// <summary>Walks child names along a slash path ("a/b"); inactive children count; null when absent.</summary>
        public Transform FindChild(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.m_Children)
                    if (c.gameObject.name == part && !c.m_Destroyed) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }
    }
}
