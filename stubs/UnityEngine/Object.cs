// Stand-in for the Unity engine's objects, with their life cycle messages called by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool mDestroyed;

    public virtual string name { get; set; }

    // As in Unity, a destroyed object compares equal to null.
    public static bool operator ==(Object a, Object b) => a?.mDestroyed != false ? b?.mDestroyed != false : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => base.GetHashCode();

    // Of a prefab from Resources.Load.
    public static T Instantiate<T>(T original) where T : Object
    {
        Component component = original as Component;
        // A fresh copy is built from the prefab's JSON, so changes made to the original are not
        // carried over and the name gets no "(Clone)", unlike Unity, which clones the object as it
        // stands.
        GameObject instance = Prefab.Build((component != null ? component.gameObject : original as GameObject).mPrefab);
        return component != null ? (T)(Object)instance.GetComponent(typeof(T)) : (T)(Object)instance;
    }

    public static void Destroy(Object obj)
    {
        // Destruction happens at once here, unlike Unity, which defers it to the end of the frame;
        // a component that is not a MonoBehaviour is left in place here.
        if (obj is GameObject go && go != null) { go.DestroyTree(go.activeInHierarchy); go.transform.parent?.mChildren.Remove(go.transform); }
        else if (obj is MonoBehaviour b && b != null) { b.Retire(b.gameObject.activeInHierarchy); b.gameObject.mComponents.Remove(b); }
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
    private bool mActiveSelf;

    public GameObject(string name) : this(name, true) { }

    internal GameObject(string name, bool live)
    {
        this.name = name;
        mComponents.Add(transform = new Transform { gameObject = this });
        if (mActiveSelf = live) sLive.Add(this);
    }

    public Transform transform { get; }
    public GameObject gameObject => this;
    public bool activeSelf => mActiveSelf;
    public bool activeInHierarchy => mActiveSelf && !mDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        bool wasActive = activeInHierarchy;
        mActiveSelf = value;
        if (wasActive != activeInHierarchy) Propagate(!wasActive);
    }

    public T AddComponent<T>() where T : Component
    {
        T component = (T)AddComponentQuietly(typeof(T));
        (activeInHierarchy ? component as MonoBehaviour : null)?.Wake();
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
        (includeInactive || activeInHierarchy ? Subtree(go => includeInactive || go.mActiveSelf) : new GameObject[0]).SelectMany(go => go.mComponents.OfType<T>()).ToArray();

    // This object and, depth first, the descendants that pass.
    private IEnumerable<GameObject> Subtree(Func<GameObject, bool> keep) =>
        transform.mChildren.Select(c => c.gameObject).Where(keep).ToList().SelectMany(go => go.Subtree(keep)).Prepend(this);

    // After the subtree's activity changed.
    internal void Propagate(bool active) =>
        Subtree(go => go.mActiveSelf).SelectMany(go => go.mComponents.OfType<MonoBehaviour>()).ToList().ForEach(b => b.Activate(active));

    internal void DestroyTree(bool active)
    {
        if (mDestroyed) return;
        mComponents.OfType<MonoBehaviour>().ToList().ForEach(b => b.Retire(active));
        transform.mChildren.ToList().ForEach(c => c.gameObject.DestroyTree(active && c.gameObject.mActiveSelf));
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
    public override string name { get => gameObject.name; set => gameObject.name = value; }

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => GetComponent<T>() is T found ? found : transform.parent == null ? default : transform.parent.GetComponentInParent<T>();
}

public class Behaviour : Component { public bool enabled { get; set; } = true; }

public class MonoBehaviour : Behaviour
{
    private static readonly Dictionary<string, MethodInfo> sMessages = new Dictionary<string, MethodInfo>();
    internal bool mAwoken, mStarted;

    internal void Wake()
    {
        if (!mAwoken) { mAwoken = true; SendMessage("Awake"); }
        if (enabled && !mDestroyed) SendMessage("OnEnable");
    }

    internal void Activate(bool active)
    {
        if (active) Wake();
        else if (mAwoken && enabled) SendMessage("OnDisable");
    }

    internal void Retire(bool active)
    {
        if (active) Activate(false);
        if (mAwoken) SendMessage("OnDestroy");
        mDestroyed = true;
    }

    // The most derived declaration, private ones included, as in Unity.
    internal void SendMessage(string message)
    {
        string key = GetType().FullName + "." + message;
        if (!sMessages.TryGetValue(key, out MethodInfo method))
        {
            for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            sMessages[key] = method;
        }

        // Only this behaviour gets the message, and a missing method is silently skipped, unlike
        // Unity's SendMessage, which reaches every MonoBehaviour on the game object and by default
        // logs an error when none has the method.
        method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
}

public class Transform : Component
{
    internal readonly List<Transform> mChildren = new List<Transform>();
    private Transform mParent;

    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position
    {
        // Only the parent's position is added here, unlike Unity, which also applies the parent's
        // rotation and scale.
        get => mParent == null ? localPosition : mParent.position + localPosition;
        set => localPosition = mParent == null ? value : value - mParent.position;
    }

    // Keeps the world position, as in Unity.
    public Transform parent
    {
        get => mParent;
        set
        {
            Vector3 world = position;
            mParent?.mChildren.Remove(this);
            (mParent = value)?.mChildren.Add(this);
            position = world;
        }
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute { }
