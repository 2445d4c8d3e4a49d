// Stand-in for Unity's Resources, JsonUtility and PlayerPrefs: assets are JSON files under
// Resources/ beside the program, and prefs are kept in a small file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// <summary>Loads Resources/path.json as an asset (outside the scene) holding component T.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (s_Loaded.TryGetValue(path, out Object loaded) && loaded is T asset)
                return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // Only component types load in this stub; any other asset type, such as a texture or
            // an audio clip, gives null here, while Unity loads it from a Resources folder.
            if (!typeof(Component).IsAssignableFrom(typeof(T)) || !File.Exists(file))
                return null;
            GameObject go = new GameObject(Path.GetFileName(path), false);
            T component = (T)(Object)go.AddComponent(typeof(T));
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), component);
            s_Loaded[path] = component;
            return component;
        }
    }

    public static class JsonUtility
    {
        /// <summary>Fills the object's serialized fields from JSON in Unity's form.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                Fill(objectToOverwrite, doc.RootElement);
        }

        static void Fill(object target, JsonElement json)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && json.TryGetProperty(f.Name, out JsonElement value)
                        && !typeof(Object).IsAssignableFrom(f.FieldType))
                        f.SetValue(target, Read(f.FieldType, value));
        }

        static object Read(Type type, JsonElement json)
        {
            if (type == typeof(string))
                return json.GetString();
            if (type == typeof(bool))
                return json.GetBoolean();
            if (type.IsEnum)
                return Enum.ToObject(type, json.GetInt32());
            if (type.IsPrimitive)
                return Convert.ChangeType(json.GetDouble(), type);
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array array = Array.CreateInstance(element, json.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in json.EnumerateArray())
                    array.SetValue(Read(element, item), i++);
                return array;
            }
            object value = Activator.CreateInstance(type);
            Fill(value, json);
            return value;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_Values;
        static string FilePath { get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"); } }

        static Dictionary<string, int> Values
        {
            get
            {
                if (s_Values == null)
                    s_Values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Always reports a scene named Main in this stub, while Unity returns whichever scene is
        /// actually active.
        /// </summary>
        public static Scene GetActiveScene() { return new Scene { name = "Main" }; }
    }
}
