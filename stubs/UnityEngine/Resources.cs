// Stand-in for the Unity engine's Resources: Resources/<path>.json files (audio clips are blank). A prefab node has
// name, position, active, components (members by name: objects by name, vectors as arrays) and children.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine;

public class TextAsset : Object { public string text { get; internal set; } }

public static class Resources
{
    public static T Load<T>(string path) where T : Object
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
        // An audio clip is returned for any path, even one with no file, unlike Unity, which gives
        // null for a missing asset.
        return typeof(T) == typeof(AudioClip) ? new AudioClip { name = Path.GetFileName(path) } as T
            : !File.Exists(file) ? null
            : typeof(T) == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(file) } as T
            : Load(JsonDocument.Parse(File.ReadAllText(file)).RootElement) as T;
    }

    /// <summary>
    /// The loaded object holds only its JSON and a Transform, so its components and children exist
    /// only in instances, unlike Unity, whose loaded prefab already carries them.
    /// </summary>
    private static GameObject Load(JsonElement root) => new GameObject(root.GetProperty("name").GetString(), false) { mPrefab = root };
}

internal class Prefab
{
    private readonly Dictionary<string, GameObject> mByName = new Dictionary<string, GameObject>();
    private readonly List<(Component, JsonElement)> mMembers = new List<(Component, JsonElement)>();

    internal static GameObject Build(JsonElement root)
    {
        Prefab prefab = new Prefab();
        GameObject go = prefab.Build(root, null);
        foreach ((Component component, JsonElement values) in prefab.mMembers)
            foreach (JsonProperty member in values.EnumerateObject()) prefab.Set(component, member);
        if (go.activeInHierarchy) go.Propagate(true);
        return go;
    }

    private GameObject Build(JsonElement node, Transform parent)
    {
        string name = node.GetProperty("name").GetString();
        GameObject go = mByName[name] = new GameObject(name);
        if (node.TryGetProperty("active", out JsonElement value) && !value.GetBoolean()) go.SetActive(false);
        go.transform.parent = parent;
        if (node.TryGetProperty("position", out value)) go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3));

        foreach (JsonProperty component in node.TryGetProperty("components", out value) ? value.EnumerateObject() : default)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == component.Name && typeof(Component).IsAssignableFrom(t));
            mMembers.Add((go.AddComponentQuietly(type), component.Value));
        }

        foreach (JsonElement child in node.TryGetProperty("children", out value) ? value.EnumerateArray() : default) Build(child, go.transform);
        return go;
    }

    private void Set(Component component, JsonProperty member)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type type = component.GetType(); type != null; type = type.BaseType)
        {
            if (type.GetField(member.Name, flags) is FieldInfo field) { field.SetValue(component, Convert(member.Value, field.FieldType)); return; }
            if (type.GetProperty(member.Name, flags) is PropertyInfo property) { property.SetValue(component, Convert(member.Value, property.PropertyType)); return; }
        }

        throw new MissingFieldException(component.GetType().Name, member.Name);
    }

    private object Convert(JsonElement value, Type type)
    {
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            GameObject named = mByName[value.GetString()];
            return type == typeof(GameObject) ? named : (object)named.GetComponent(type);
        }

        if (type.IsArray)
        {
            object[] items = value.EnumerateArray().Select(v => Convert(v, type.GetElementType())).ToArray();
            Array array = Array.CreateInstance(type.GetElementType(), items.Length);
            items.CopyTo(array, 0);
            return array;
        }

        if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
        {
            List<float> f = value.EnumerateArray().Select(v => v.GetSingle()).ToList();
            f.AddRange(new[] { 0f, 0f, 1f }.Skip(f.Count - 1));
            return type == typeof(Vector2) ? new Vector2(f[0], f[1]) : type == typeof(Vector3) ? (object)new Vector3(f[0], f[1], f[2]) : new Color(f[0], f[1], f[2], f[3]);
        }

        return type.IsEnum ? Enum.Parse(type, value.GetString())
            : value.ValueKind == JsonValueKind.String ? value.GetString()
            : value.ValueKind == JsonValueKind.Number ? System.Convert.ChangeType(value.GetDouble(), type) : (object)value.GetBoolean();
    }
}
