// Stand-in for the Unity engine's objects: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with the life cycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) called by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;

        public virtual string name { get; set; }

        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.mDestroyed;
            bool bNull = (object)b == null || b.mDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Builds a live copy of a prefab loaded with Resources.Load.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            Component component = original as Component;
            GameObject template = component != null ? component.gameObject : (GameObject)(Object)original;
            GameObject instance = Prefab.Build(template.mPrefab);
            return component != null ? (T)(Object)instance.GetComponent(typeof(T)) : (T)(Object)instance;
        }

        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.DestroyTree(go.activeInHierarchy);
                if (go.transform.parent != null)
                {
                    go.transform.parent.mChildren.Remove(go.transform);
                }
            }
            else if (obj is MonoBehaviour && obj != null)
            {
                MonoBehaviour behaviour = (MonoBehaviour)obj;
                behaviour.Retire(behaviour.gameObject.activeInHierarchy);
                behaviour.gameObject.mComponents.Remove(behaviour);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.mKeptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.sLive.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.mComponents.Cast<Object>().Prepend(go)).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> sLive = new List<GameObject>();

        internal readonly List<Component> mComponents = new List<Component>();
        internal System.Text.Json.JsonElement mPrefab;
        internal bool mKeptOnLoad;
        private bool mActiveSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            mComponents.Add(transform);
            mActiveSelf = live;
            if (live)
            {
                sLive.Add(this);
            }
        }

        public Transform transform { get; private set; }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return mActiveSelf && !mDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            mActiveSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Propagate(activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)AddComponentQuietly(typeof(T));
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && activeInHierarchy)
            {
                behaviour.Wake();
            }

            return component;
        }

        internal Component AddComponentQuietly(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            mComponents.Add(component);
            return component;
        }

        public Component GetComponent(Type type)
        {
            return mComponents.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            return mComponents.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return mComponents.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree(includeInactive).SelectMany(go => go.mComponents.OfType<T>()).ToArray();
        }

        /// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return Enumerable.Empty<GameObject>();
            }

            return Subtree(go => includeInactive || go.mActiveSelf);
        }

        private IEnumerable<GameObject> Subtree(Func<GameObject, bool> keep)
        {
            return new[] { this }.Concat(transform.mChildren.Select(c => c.gameObject).Where(keep).ToList().SelectMany(go => go.Subtree(keep)));
        }

        /// <summary>Calls Awake/OnEnable or OnDisable on this subtree after its activity changed.</summary>
        internal void Propagate(bool active)
        {
            foreach (GameObject go in Subtree(child => child.mActiveSelf).ToList())
            {
                foreach (MonoBehaviour behaviour in go.mComponents.OfType<MonoBehaviour>().ToList())
                {
                    if (active)
                    {
                        behaviour.Wake();
                    }
                    else if (behaviour.mAwoken && behaviour.enabled)
                    {
                        behaviour.SendMessage("OnDisable");
                    }
                }
            }
        }

        internal void DestroyTree(bool active)
        {
            if (mDestroyed)
            {
                return;
            }

            foreach (MonoBehaviour behaviour in mComponents.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Retire(active);
            }

            foreach (Transform child in transform.mChildren.ToList())
            {
                child.gameObject.DestroyTree(active && child.gameObject.mActiveSelf);
            }

            mComponents.ForEach(c => c.mDestroyed = true);
            mDestroyed = true;
            sLive.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }

            return default(T);
        }
    }

    public class Behaviour : Component
    {
        public Behaviour() { enabled = true; }

        public bool enabled { get; set; }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<string, MethodInfo> sMessages = new Dictionary<string, MethodInfo>();

        internal bool mAwoken;
        internal bool mStarted;

        internal void Wake()
        {
            if (!mAwoken)
            {
                mAwoken = true;
                SendMessage("Awake");
            }

            if (enabled && !mDestroyed)
            {
                SendMessage("OnEnable");
            }
        }

        internal void Retire(bool active)
        {
            if (active && mAwoken && enabled)
            {
                SendMessage("OnDisable");
            }

            if (mAwoken)
            {
                SendMessage("OnDestroy");
            }

            mDestroyed = true;
        }

        /// <summary>Calls the message method the most derived class declares, private ones included, as Unity does.</summary>
        internal void SendMessage(string message)
        {
            string key = GetType().FullName + "." + message;
            MethodInfo method;
            if (!sMessages.TryGetValue(key, out method))
            {
                for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }

                sMessages[key] = method;
            }

            if (method != null)
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> mChildren = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + localPosition; }
            set { localPosition = mParent == null ? value : value - mParent.position; }
        }

        /// <summary>Setting the parent keeps the world position, as Unity does.</summary>
        public Transform parent
        {
            get { return mParent; }
            set
            {
                Vector3 world = position;
                if (mParent != null)
                {
                    mParent.mChildren.Remove(this);
                }

                mParent = value;
                if (value != null)
                {
                    value.mChildren.Add(this);
                }

                position = world;
            }
        }

        public int childCount { get { return mChildren.Count; } }

        public Transform GetChild(int index) { return mChildren[index]; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
