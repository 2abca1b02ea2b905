// Stand-in for the Unity engine's Resources and prefabs: Resources.Load reads Resources/<path>.json beside
// the program; there is no sound here, so every audio clip is a blank one named after its path. A prefab
// is one node per object: name, position, active, components (serialized members by name) and children.
// Object.Instantiate builds a live object from it, setting the serialized members before Awake, as Unity's
// deserializer does: a GameObject or component member names an object of the same prefab, a vector or
// colour is an array of numbers, an enum is its member's name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (typeof(T) == typeof(AudioClip))
            {
                return new AudioClip { name = Path.GetFileName(path) } as T;
            }

            if (!File.Exists(file))
            {
                return null;
            }

            if (typeof(T) == typeof(TextAsset))
            {
                return new TextAsset { text = File.ReadAllText(file) } as T;
            }

            JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            return new GameObject(root.GetProperty("name").GetString(), false) { mPrefab = root } as T;
        }
    }

    internal static class Prefab
    {
        internal static GameObject Build(JsonElement root)
        {
            Dictionary<string, GameObject> byName = new Dictionary<string, GameObject>();
            List<(Component, JsonElement)> members = new List<(Component, JsonElement)>();
            GameObject go = Build(root, null, byName, members);
            foreach ((Component component, JsonElement values) in members)
            {
                foreach (JsonProperty member in values.EnumerateObject())
                {
                    Set(component, member, byName);
                }
            }

            if (go.activeInHierarchy)
            {
                go.Propagate(true);
            }

            return go;
        }

        private static GameObject Build(JsonElement node, Transform parent, Dictionary<string, GameObject> byName, List<(Component, JsonElement)> members)
        {
            GameObject go = byName[node.GetProperty("name").GetString()] = new GameObject(node.GetProperty("name").GetString());
            if (node.TryGetProperty("active", out JsonElement value) && !value.GetBoolean())
            {
                go.SetActive(false);
            }

            go.transform.parent = parent;
            if (node.TryGetProperty("position", out value))
            {
                go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3), byName);
            }

            foreach (JsonProperty component in node.TryGetProperty("components", out value) ? value.EnumerateObject() : default)
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == component.Name && typeof(Component).IsAssignableFrom(t));
                members.Add((go.AddComponentQuietly(type), component.Value));
            }

            foreach (JsonElement child in node.TryGetProperty("children", out value) ? value.EnumerateArray() : default)
            {
                Build(child, go.transform, byName, members);
            }

            return go;
        }

        private static void Set(Component component, JsonProperty member, Dictionary<string, GameObject> byName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(member.Name, flags);
                PropertyInfo property = type.GetProperty(member.Name, flags);
                if (field != null || property != null)
                {
                    object value = Convert(member.Value, field?.FieldType ?? property.PropertyType, byName);
                    if (field != null)
                    {
                        field.SetValue(component, value);
                    }
                    else
                    {
                        property.SetValue(component, value);
                    }

                    return;
                }
            }

            throw new MissingFieldException(component.GetType().Name, member.Name);
        }

        private static object Convert(JsonElement value, Type type, Dictionary<string, GameObject> byName)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject named = byName[value.GetString()];
                return type == typeof(GameObject) ? named : (object)named.GetComponent(type);
            }

            if (type.IsArray)
            {
                object[] items = value.EnumerateArray().Select(v => Convert(v, type.GetElementType(), byName)).ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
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
}
