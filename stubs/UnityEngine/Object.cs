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

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.mDestroyed, bNull = (object)b == null || b.mDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        // Builds a live copy of a prefab loaded with Resources.Load.
        public static T Instantiate<T>(T original) where T : Object
        {
            Component component = original as Component;
            GameObject instance = Prefab.Build((component != null ? component.gameObject : original as GameObject).mPrefab);
            return component != null ? (T)(Object)instance.GetComponent(typeof(T)) : (T)(Object)instance;
        }

        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.DestroyTree(go.activeInHierarchy);
                go.transform.parent?.mChildren.Remove(go.transform);
            }
            else if (obj is MonoBehaviour behaviour && obj != null)
            {
                behaviour.Retire(behaviour.gameObject.activeInHierarchy);
                behaviour.gameObject.mComponents.Remove(behaviour);
            }
        }

        public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).gameObject).mKeptOnLoad = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.sLive.Where(go => go.activeInHierarchy).SelectMany(go => go.mComponents.Cast<Object>().Prepend(go)).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> sLive = new List<GameObject>();
        internal readonly List<Component> mComponents = new List<Component>();
        internal System.Text.Json.JsonElement mPrefab;
        internal bool mKeptOnLoad;
        private bool mActiveSelf = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            mComponents.Add(transform);
            mActiveSelf = live;
            if (live)
            {
                sLive.Add(this);
            }
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveSelf && !mDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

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
            if (component is MonoBehaviour behaviour && activeInHierarchy)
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

        public Component GetComponent(Type type) => mComponents.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => mComponents.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => mComponents.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            (includeInactive || activeInHierarchy ? Subtree(go => includeInactive || go.mActiveSelf) : Enumerable.Empty<GameObject>())
                .SelectMany(go => go.mComponents.OfType<T>()).ToArray();

        // This object and, depth first, the descendants that pass.
        private IEnumerable<GameObject> Subtree(Func<GameObject, bool> keep) =>
            new[] { this }.Concat(transform.mChildren.Select(c => c.gameObject).Where(keep).ToList().SelectMany(go => go.Subtree(keep)));

        // Calls Awake/OnEnable or OnDisable on this subtree after its activity changed.
        internal void Propagate(bool active)
        {
            foreach (MonoBehaviour behaviour in Subtree(go => go.mActiveSelf).SelectMany(go => go.mComponents.OfType<MonoBehaviour>()).ToList())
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

        internal void DestroyTree(bool active)
        {
            if (mDestroyed)
            {
                return;
            }

            mComponents.OfType<MonoBehaviour>().ToList().ForEach(behaviour => behaviour.Retire(active));
            transform.mChildren.ToList().ForEach(child => child.gameObject.DestroyTree(active && child.gameObject.mActiveSelf));
            mComponents.ForEach(c => c.mDestroyed = true);
            mDestroyed = true;
            sLive.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Camera camera => GetComponent<Camera>();

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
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

        // Calls the message method the most derived class declares, private ones included, as Unity does.
        internal void SendMessage(string message)
        {
            string key = GetType().FullName + "." + message;
            if (!sMessages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }

                sMessages[key] = method;
            }

            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> mChildren = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            get => mParent == null ? localPosition : mParent.position + localPosition;
            set => localPosition = mParent == null ? value : value - mParent.position;
        }

        // Setting the parent keeps the world position, as Unity does.
        public Transform parent
        {
            get => mParent;
            set
            {
                Vector3 world = position;
                mParent?.mChildren.Remove(this);
                mParent = value;
                value?.mChildren.Add(this);
                position = world;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
