// Stand-in for Unity's engine services (Screen, Camera, Debug, PlayerPrefs, Application, Time,
// Resources and its assets, the script attributes) for running the game's scripts on .NET.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height;
        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 unless the host calls SetScreen; Unity reports the real window or
        /// device size.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    /// Camera.main is the first camera, by creation, that is enabled on an object active in the hierarchy.
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        public Camera() { all.Add(this); }
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// Tags are ignored here: this stub gives the first active, enabled camera, while Unity
        /// gives the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in all) if (!c.destroyed && c.isActiveAndEnabled) return c;
                return null;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => UnityHost.Log("[Log] " + Text(message));
        public static void LogWarning(object message) => UnityHost.Log("[Warning] " + Text(message));
        public static void LogError(object message) => UnityHost.Log("[Error] " + Text(message));
        private static string Text(object m) => m == null ? "Null" : m.ToString();
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static void OpenURL(string url)
        {
            // Nothing is opened here: the URL is only logged and recorded for the host to inspect.
            UnityHost.Log("[Application] OpenURL " + url);
            UnityHost.OpenedUrls.Add(url);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// Kept in the file UnityHost.PrefsPath: read on first use after a reset, written by Save.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string[]> data;   // key -> [kind "s"/"i"/"f", value]

        private static Dictionary<string, string[]> Data
        {
            get
            {
                if (data != null) return data;
                string path = UnityHost.PrefsPath;
                data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) : null;
                return data ??= new Dictionary<string, string[]>();
            }
        }

        internal static void Forget() => data = null;
        private static string Get(string key, string kind) => Data.TryGetValue(key, out string[] v) && v[0] == kind ? v[1] : null;

        public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
        public static void SetString(string key, string value) => Data[key] = new[] { "s", value ?? "" };
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = new[] { "i", value.ToString(CultureInfo.InvariantCulture) };
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, "f") is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetFloat(string key, float value) => Data[key] = new[] { "f", value.ToString("R", CultureInfo.InvariantCulture) };
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();
        public static void Save() => File.WriteAllText(UnityHost.PrefsPath, JsonSerializer.Serialize(Data, FileFormat));
        private static readonly JsonSerializerOptions FileFormat = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    }

    /// Reads <AppContext.BaseDirectory>/Resources; prefabs are blank placeholders (see UnityHost).
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void Clear()
        {
            foreach (Object o in cache.Values) if (o is GameObject go) Scene.Destroy(go);
            cache.Clear();
        }

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (cache.TryGetValue(key, out Object hit)) return (T)hit;
            Object made = null;
            string baseName = Path.GetFileName(path);
            // Any path gives a blank placeholder, even one with no asset behind it, where Unity
            // returns null.
            if (typeof(T) == typeof(GameObject))
                made = new GameObject(baseName, false) { placeholder = true };
            else if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) { made = new TextAsset(File.ReadAllText(file)) { name = baseName }; break; }
                }
            }
            // Types other than GameObject and TextAsset always load as null here, Sprite included,
            // although LoadAll can make sprites; Unity loads them from the project.
            if (made != null) cache[key] = made;
            return (T)made;
        }

        /// One asset per file of the folder (sorted by name), named after the file without extension.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return list.ToArray();
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (file.EndsWith(".meta")) continue;
                string key = typeof(T).Name + ":" + path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(file);
                if (!cache.TryGetValue(key, out Object o)) cache[key] = o = Make(typeof(T), file);
                if (o is T t) list.Add(t);
            }
            return list.ToArray();
        }

        private static Object Make(Type type, string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            // Only sprites are made; for any other type the cached entry is null and LoadAll
            // returns none of them, unlike Unity.
            if (type == typeof(Sprite)) return new Sprite { name = name };
            return null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    [AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }

    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1, AfterAssembliesLoaded = 2, BeforeSplashScreen = 3, SubsystemRegistration = 4 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; }
    }
}
