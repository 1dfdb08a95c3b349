// Stand-in for the Unity engine (UnityEngine): GameObject, with its components, active state,
// component lookups, messages and the Unity 4 component shortcuts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_Prefab;
        readonly Transform m_Transform;
        public int layer;

        public GameObject(string name)
        {
            m_Name = name;
            m_Transform = (Transform)Attach(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_Active) return false;
                return true;
            }
        }

        internal bool IsPrefab()
        {
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
                if (t.m_GameObject.m_Prefab) return true;
            return false;
        }

        /// Seen by Find and FindObjectOfType: an active scene object.
        internal bool InScene() { return !destroyed && activeInHierarchy && !IsPrefab(); }

        /// Gets messages: an active scene object while no scene is loading.
        internal bool Live() { return !Engine.loading && InScene(); }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = Live();
            m_Active = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = Attach(componentType);
            if (c is MonoBehaviour b) Engine.WakeUp(new List<MonoBehaviour> { b });
            return c;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.Register(c);
            return c;
        }

        #region Lookups

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in m_Components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            foreach (GameObject go in Hierarchy())
                if (includeInactive || go.activeInHierarchy)
                    foreach (Component c in go.m_Components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
            {
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// This object and all its descendants, depth first.
        internal List<GameObject> Hierarchy()
        {
            var list = new List<GameObject>();
            Collect(list);
            return list;
        }

        void Collect(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in m_Transform.m_Children) child.m_GameObject.Collect(list);
        }

        internal List<MonoBehaviour> BehavioursInHierarchy()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in Hierarchy())
                foreach (Component c in go.m_Components) if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        public static GameObject Find(string name)
        {
            // Only an exact name match is found here, whereas Unity's GameObject.Find also accepts
            // a hierarchy path, such as a parent's name, a slash and a child's name.
            foreach (GameObject go in Engine.objects) if (go.m_Name == name && go.InScene()) return go;
            return null;
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName, object value = null)
        {
            if (!Deliver(methodName, value))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null)
        {
            bool received = false;
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent) received |= t.m_GameObject.Deliver(methodName, value);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                var m = Engine.FindMethod(c.GetType(), methodName, value != null);
                if (m == null) continue;
                received = true;
                Engine.Call(c, m, value);
            }
            return received;
        }

        #endregion

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }
}
