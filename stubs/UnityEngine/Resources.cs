// Stand-in for the Unity engine's Resources and prefabs: Resources.Load reads Resources/<path>.json beside
// the program. A prefab is one node per object: name, position, active, components (serialized members
// by name) and children. Object.Instantiate builds a live object from it, setting the serialized
// members before Awake, as Unity's deserializer does.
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
            if (!File.Exists(file))
            {
                return null;
            }

            string text = File.ReadAllText(file);
            if (typeof(T) == typeof(TextAsset))
            {
                return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = text };
            }

            JsonElement root = JsonDocument.Parse(text).RootElement;
            GameObject template = new GameObject(root.GetProperty("name").GetString(), false);
            template.mPrefab = root;
            return (T)(Object)template;
        }
    }

    internal static class Prefab
    {
        private static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

        internal static GameObject Build(JsonElement root)
        {
            Dictionary<string, GameObject> byName = new Dictionary<string, GameObject>();
            List<KeyValuePair<Component, JsonElement>> members = new List<KeyValuePair<Component, JsonElement>>();
            GameObject go = Build(root, null, byName, members);
            foreach (KeyValuePair<Component, JsonElement> pair in members)
            {
                foreach (JsonProperty member in pair.Value.EnumerateObject())
                {
                    Set(pair.Key, member, byName);
                }
            }

            if (go.activeInHierarchy)
            {
                go.Propagate(true);
            }

            return go;
        }

        private static GameObject Build(JsonElement node, Transform parent, Dictionary<string, GameObject> byName, List<KeyValuePair<Component, JsonElement>> members)
        {
            GameObject go = new GameObject(node.GetProperty("name").GetString());
            byName[go.name] = go;
            JsonElement value;
            if (node.TryGetProperty("active", out value) && !value.GetBoolean())
            {
                go.SetActive(false);
            }

            go.transform.parent = parent;
            if (node.TryGetProperty("position", out value))
            {
                go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3), byName);
            }

            if (node.TryGetProperty("components", out value))
            {
                foreach (JsonProperty component in value.EnumerateObject())
                {
                    members.Add(new KeyValuePair<Component, JsonElement>(go.AddComponentQuietly(FindType(component.Name)), component.Value));
                }
            }

            if (node.TryGetProperty("children", out value))
            {
                foreach (JsonElement child in value.EnumerateArray())
                {
                    Build(child, go.transform, byName, members);
                }
            }

            return go;
        }

        private static Type FindType(string name)
        {
            Type type;
            if (!sTypes.TryGetValue(name, out type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                sTypes[name] = type;
            }

            return type;
        }

        private static void Set(Component component, JsonProperty member, Dictionary<string, GameObject> byName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(member.Name, flags);
                if (field != null)
                {
                    field.SetValue(component, Convert(member.Value, field.FieldType, byName));
                    return;
                }

                PropertyInfo property = type.GetProperty(member.Name, flags);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(component, Convert(member.Value, property.PropertyType, byName));
                    return;
                }
            }

            throw new MissingFieldException(component.GetType().Name, member.Name);
        }

        private static object Convert(JsonElement value, Type type, Dictionary<string, GameObject> byName)
        {
            if (type == typeof(GameObject))
            {
                return byName[value.GetString()];
            }

            if (typeof(Component).IsAssignableFrom(type))
            {
                return byName[value.GetString()].GetComponent(type);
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

            if (type.IsEnum)
            {
                return Enum.Parse(type, value.GetString());
            }

            if (value.ValueKind == JsonValueKind.String)
            {
                return value.GetString();
            }

            return value.ValueKind == JsonValueKind.Number ? System.Convert.ChangeType(value.GetDouble(), type) : (object)value.GetBoolean();
        }
    }
}
