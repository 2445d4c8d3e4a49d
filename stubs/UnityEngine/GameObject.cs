// Stand-in for Unity's UnityEngine.GameObject: components, activation and tags.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        readonly Transform m_Transform;

        /// <summary>
        /// Any string is accepted as a tag in this stub. Unity throws a UnityException when the tag
        /// is not defined in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (inScene)
                AddToScene();
        }

        internal void AddToScene()
        {
            if (!m_InScene)
            {
                m_InScene = true;
                s_Scene.Add(this);
            }
            foreach (Transform child in m_Transform.m_Children)
                child.gameObject.AddToScene();
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_InScene || !m_ActiveSelf)
                    return false;
                Transform parent = m_Transform.m_Parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            m_ActiveSelf = value;
            Player.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            InitSerialized(c);
            m_Components.Add(c);
            if (c is Behaviour b)
                Player.Refresh(b);
            return c;
        }

        /// <summary>Unity's serializer leaves no null strings or arrays in a new script's public fields.</summary>
        static void InitSerialized(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) == null && (f.FieldType == typeof(string) || f.FieldType.IsArray))
                        f.SetValue(c, f.FieldType == typeof(string) ? (object)"" : Array.CreateInstance(f.FieldType.GetElementType(), 0));
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b)
                Player.Kill(b);
            c.m_Destroyed = true;
            m_Components.Remove(c);
        }

        internal void DestroyHierarchy()
        {
            foreach (Transform child in m_Transform.m_Children.ToArray())
                child.gameObject.DestroyHierarchy();
            foreach (Component c in m_Components.ToArray())
            {
                if (c is Behaviour b)
                    Player.Kill(b);
                c.m_Destroyed = true;
            }
            m_Transform.m_Parent?.m_Children.Remove(m_Transform);
            m_Destroyed = true;
            s_Scene.Remove(this);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in m_Components)
                if (c is T t)
                    list.Add(t);
            foreach (Transform child in m_Transform.m_Children)
                child.gameObject.Collect(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub. Unity throws a
        /// UnityException instead.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return s_Scene.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// Here the whole name is compared with the argument. Unity's GameObject.Find treats a name
        /// that contains '/' as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return s_Scene.Find(go => go.name == name && go.activeInHierarchy);
        }
    }
}
