// Stand-in of the Unity engine (not rebuilt): UnityEngine.GameObject, its components, activation and the
// scene's list of objects. Prefabs and placeholders loaded as assets stay out of the scene until instantiated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a static list of scene objects and, for each object, a component list with its
    /// Transform always first; asset objects join the scene list on their first activation.
    /// SetActive, AddComponent and DestroyNow call into Behaviour to run Awake, OnEnable, OnDisable
    /// and OnDestroy, and deactivation also stops coroutines. Lookups walk the Transform tree and
    /// skip inactive objects unless asked to include them or the object is an asset. DestroyNow
    /// destroys children before the object's own behaviours.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool keepOnLoad;
        bool m_Active = true;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            Transform t = new Transform();
            t.m_GameObject = this;
            components.Add(t);
            if (!asset) sceneObjects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept, where Unity rejects a layer outside 0–31 with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted, where Unity throws for a tag that is not defined.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public bool activeSelf { get { return m_Active; } }
        internal bool activeFlag { set { m_Active = value; } }

        public bool activeInHierarchy
        {
            get
            {
                if (isAsset || destroyed) return false;
                Transform p = transform.parent;
                return m_Active && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            bool now = activeInHierarchy;
            if (!was && now) Activate();
            else if (was && !now) Deactivate(this);
        }

        // Awake and OnEnable for every behaviour of the tree that is active and not yet enabled (scene objects only).
        internal void Activate()
        {
            if (isAsset)
            {
                foreach (Transform t in transform.SelfAndDescendants()) { t.gameObject.isAsset = false; sceneObjects.Add(t.gameObject); }
            }
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (!activeInHierarchy) return;
                Behaviour b = c as Behaviour;
                if (b != null && !b.destroyed) b.Wake();
            }
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.m_Active && activeInHierarchy) child.gameObject.Activate();
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) mb.StopAllCoroutines();
                Behaviour b = c as Behaviour;
                if (b != null) b.Disable();
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.m_Active) Deactivate(child.gameObject);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) Deactivate(this);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) if (c is Behaviour) ((Behaviour)c).Demolish();
            if (transform.parent != null) transform.parent.children.Remove(transform);
            foreach (Component c in components) c.destroyed = true;
            sceneObjects.Remove(this);
            destroyed = true;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && !needed.IsAbstract && GetComponent(needed) == null) AddComponent(needed);
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(transform)) return transform;
                Transform replacement = (Transform)Activator.CreateInstance(componentType, true);
                replacement.m_GameObject = this;
                replacement.CopyFrom(transform);
                components[0] = replacement;
                return replacement;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            components.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null && activeInHierarchy) b.Wake();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(type.IsInstanceOfType).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return TreeComponents(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return TreeComponents(typeof(T), includeInactive).Cast<T>().ToArray(); }

        IEnumerable<Component> TreeComponents(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset) yield break;
            foreach (Component c in components) if (type.IsInstanceOfType(c)) yield return c;
            foreach (Transform child in transform.children.ToArray())
            {
                if (!includeInactive && !child.gameObject.m_Active) continue;
                foreach (Component c in child.gameObject.TreeComponents(type, includeInactive)) yield return c;
            }
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy && !isAsset) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy || isAsset) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.name != parts[0] || !go.activeInHierarchy || (rooted && go.transform.parent != null)) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return sceneObjects.Where(go => go.m_Tag == tag && go.activeInHierarchy).ToArray();
        }

        // ---- messages ----


        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent) received |= Messages.Send(t.gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Transform t in transform.SelfAndDescendants())
                if (t.gameObject.activeInHierarchy) received |= Messages.Send(t.gameObject, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
    }
}
