// A stand-in of Unity's engine, written for this project: Unity's serialization rules, used by
// Instantiate (copying serialized fields), JsonUtility and Resources (assets read from JSON files).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Type[] roots = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        // Instance fields from the base class down; all of them, or the serialized ones only.
        internal static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !roots.Contains(t); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => all || IsSerialized(f));
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && CanSerialize(f.FieldType);

        static bool CanSerialize(Type t)
        {
            Type element = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (element != null) return !element.IsArray && !IsList(element) && CanSerialize(element);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // Unity's serializer never leaves a serialized string, array, list or plain class null.
        internal static void FillDefaults(object target)
        {
            foreach (FieldInfo f in Fields(target.GetType(), false))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (f.FieldType == typeof(string)) f.SetValue(target, "");
                else if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else
                {
                    object value = Activator.CreateInstance(f.FieldType, true);
                    if (!IsList(f.FieldType)) FillDefaults(value);
                    f.SetValue(target, value);
                }
            }
        }

        // A copy of a serialized value in which references into the cloned hierarchy point at the clone.
        internal static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                    return copy;
                case IList list when IsList(value.GetType()):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(Remap(item, map));
                    return newList;
                case IDictionary dictionary:
                    var newDictionary = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary) newDictionary[entry.Key] = Remap(entry.Value, map);
                    return newDictionary;
            }
            Type type = value.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            object clone = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in Fields(type, false)) f.SetValue(clone, Remap(f.GetValue(value), map));
            return clone;
        }

        internal static void WriteJson(StringBuilder json, object value, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                json.Append("{\"instanceID\":").Append(value is Object o && o ? o.GetInstanceID() : 0).Append('}');
            }
            else if (type == typeof(string)) json.Append(JsonSerializer.Serialize((string)value ?? ""));
            else if (type == typeof(bool)) json.Append((bool)value ? "true" : "false");
            else if (type.IsEnum) json.Append(Convert.ToInt64(value));
            else if (type == typeof(float) || type == typeof(double)) json.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
            else if (type.IsPrimitive) json.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (type.IsArray || IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                json.Append('[');
                int count = 0;
                foreach (object item in (IEnumerable)value ?? new object[0])
                {
                    if (count++ > 0) json.Append(',');
                    WriteJson(json, item, element);
                }
                json.Append(']');
            }
            else
            {
                json.Append('{');
                int count = 0;
                foreach (FieldInfo f in value == null ? new FieldInfo[0] : Fields(type, false))
                {
                    if (count++ > 0) json.Append(',');
                    json.Append('"').Append(f.Name).Append("\":");
                    WriteJson(json, f.GetValue(value), f.FieldType);
                }
                json.Append('}');
            }
        }

        // Sets the fields that the JSON object names; in an asset file, a string stands for another asset.
        internal static void Populate(object target, JsonElement json, bool asset)
        {
            foreach (FieldInfo f in Fields(target.GetType(), false))
            {
                if (json.TryGetProperty(f.Name, out JsonElement value)) f.SetValue(target, Read(value, f.FieldType, asset));
            }
        }

        static object Read(JsonElement json, Type type, bool asset)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (json.ValueKind == JsonValueKind.String) return asset ? Resources.Asset(type, json.GetString()) : null;
                if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty("instanceID", out JsonElement id)
                    && Engine.idToObject.TryGetValue(id.GetInt32(), out Object found) && !found.destroyed && type.IsInstanceOfType(found)) return found;
                return null;
            }
            if (type == typeof(string)) return json.ValueKind == JsonValueKind.String ? json.GetString() : json.ToString();
            if (type == typeof(bool)) return json.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, json.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type.IsArray || IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = json.EnumerateArray().Select(item => Read(item, element, asset)).ToList();
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                if (type.IsArray) return array;
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in array) list.Add(item);
                return list;
            }
            object result = Activator.CreateInstance(type, true);
            Populate(result, json, asset);
            return result;
        }
    }

    internal static class Cloning
    {
        // Copies a whole hierarchy without waking it; map receives original -> copy for every part.
        internal static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyTree(source, null, map, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in Serialization.Fields(from.GetType(), engineType)) f.SetValue(to, Serialization.Remap(f.GetValue(from), map));
                if (from is Behaviour behaviour) ((Behaviour)to).isEnabled = behaviour.isEnabled;
            }
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.active = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(component);
                map[c] = component;
                pairs.Add((c, component));
            }
            foreach (Transform child in source.transform.children.ToList()) CopyTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            var json = new StringBuilder();
            // A bare array or list is written out as a JSON array here, whereas Unity's
            // JsonUtility.ToJson does not serialize an array or list passed to it directly.
            Serialization.WriteJson(json, obj, obj.GetType());
            return json.ToString();
        }

        public static T FromJson<T>(string json)
        {
            // Any type is created here, MonoBehaviour and ScriptableObject included, whereas
            // Unity's FromJson throws for those types, which need FromJsonOverwrite.
            object result = Activator.CreateInstance(typeof(T), true);
            Serialization.Populate(result, JsonDocument.Parse(json).RootElement, false);
            return (T)result;
        }
    }

    // Assets are JSON files under Application.dataPath/Resources, one object each, named by path.
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();

        internal static void Reset()
        {
            assets.Clear();
            placeholders.Clear();
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            string directory = Path.Combine(Application.dataPath, "Resources", folder);
            if (!Directory.Exists(directory)) return new T[0];
            return Directory.GetFiles(directory, "*.json").Select(Path.GetFileNameWithoutExtension)
                .OrderBy(n => n, StringComparer.Ordinal).Select(n => Load<T>(folder + "/" + n)).ToArray();
        }

        static Object Load(string path, Type type)
        {
            // The cache is keyed by path alone, so loading a path a second time as another type
            // returns the first object and the cast in Load<T> throws, whereas Unity's
            // Resources.Load returns null when the asset is not of the requested type.
            if (assets.TryGetValue(path, out Object loaded)) return loaded;
            string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            // Only ScriptableObject types can be built from these files, and any other type throws
            // on the cast inside CreateInstance, whereas Unity's Resources.Load also returns
            // prefabs, textures, audio and other assets.
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            asset.name = Path.GetFileName(path);
            assets[path] = asset;
            Serialization.Populate(asset, JsonDocument.Parse(File.ReadAllText(file)).RootElement, true);
            return asset;
        }

        // A string in an asset file: another asset's path, or the name of a blank placeholder (art, sound).
        internal static Object Asset(Type type, string value)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return Load(value, type);
            if (!placeholders.TryGetValue((type, value), out Object placeholder))
            {
                placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = value;
                placeholders[(type, value)] = placeholder;
            }
            return placeholder;
        }
    }
}
