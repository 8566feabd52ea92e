// Stand-in for the Unity engine: Application, Debug, PlayerPrefs (a file under persistentDataPath),
// Resources (JSON assets beside the program, placeholders for art and prefabs), ScriptableObject
// and JsonUtility (Newtonsoft.Json over public and [SerializeField] fields).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, OSXPlayer }
    public enum LogType { Error, Warning, Log, Exception }

    public static class Application
    {
        private static string _persistentDataPath;

        public static event Action<string, string, LogType> logMessageReceived;

        /// <summary>The folder comes from the host (EngineLoop.Reset) or the VELNOTIA_DATA_PATH variable.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null) SetPersistentDataPath(null);
                return _persistentDataPath;
            }
        }

        internal static void SetPersistentDataPath(string path)
        {
            _persistentDataPath = path ?? Environment.GetEnvironmentVariable("VELNOTIA_DATA_PATH")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Velnotia");
            Directory.CreateDirectory(_persistentDataPath);
        }

        /// <summary>
        /// This is always LinuxPlayer, and identifier is fixed, whatever the host. Unity reports
        /// the running platform and the app's own bundle identifier.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string identifier { get { return "com.velnotia.game"; } }
        public static int targetFrameRate { get; set; }

        /// <summary>Off-device there is no browser or store app: the request is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        internal static void Report(string message, LogType type)
        {
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
            // Listeners get an empty stack trace, where Unity passes the trace of the logged
            // message.
            if (logMessageReceived != null) logMessageReceived(message, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Report(Convert.ToString(message), LogType.Log); }
        public static void LogWarning(object message) { Application.Report(Convert.ToString(message), LogType.Warning); }
        public static void LogError(object message) { Application.Report(Convert.ToString(message), LogType.Error); }
        public static void LogException(Exception ex) { Application.Report(ex.ToString(), LogType.Exception); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values = new Dictionary<string, object>();

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            _values = File.Exists(FilePath)
                ? JObject.Parse(File.ReadAllText(FilePath)).Properties().ToDictionary(p => p.Name, p => ((JValue)p.Value).Value)
                : new Dictionary<string, object>();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(_values)); }

        private static void Set(string key, object value)
        {
            // Each set or delete rewrites the whole file at once. Unity keeps changes in memory
            // until Save is called or the application quits.
            _values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, (long)value); }
        public static void SetFloat(string key, float value) { Set(key, (double)value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return _values.TryGetValue(key, out v) && v is long ? (int)(long)v : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return _values.TryGetValue(key, out v) && v is double ? (float)(double)v : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return _values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteKey(string key)
        {
            _values.Remove(key);
            Save();
        }
        public static void DeleteAll()
        {
            _values.Clear();
            Save();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        /// <summary>
        /// The instance is built with Activator, so no Awake or OnEnable runs, unlike Unity's
        /// CreateInstance.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type); }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        internal static void Reset() { _cache.Clear(); }

        public static Object Load(string path) { return Load(path, null); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>
        /// A ScriptableObject comes from Resources/&lt;path&gt;.json (its "m_Script" names the class when
        /// the caller does not); a prefab, sprite, texture, clip or material is a blank placeholder
        /// named after its path.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type;
            Object cached;
            if (_cache.TryGetValue(key, out cached) && cached) return cached;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            Object result = null;
            if (File.Exists(file))
            {
                var json = JObject.Parse(File.ReadAllText(file));
                var script = (string)json["m_Script"];
                var soType = script != null ? FindType(script) : type;
                if (soType != null && (type == null || type.IsAssignableFrom(soType)))
                {
                    result = (Object)Activator.CreateInstance(soType);
                    JsonUtility.FromJsonOverwrite(json.ToString(), result);
                }
            }
            else if (type == null || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(Path.GetFileName(path), true);
                // When no file exists, these types still get a blank GameObject or component.
                // Unity returns null for a path with no asset.
                result = type == null || type == typeof(GameObject) ? (Object)go : go.AddSilently(type);
            }
            else if (!typeof(ScriptableObject).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                result = (Object)Activator.CreateInstance(type);
            }
            if (result == null) return null;
            result.name = Path.GetFileName(path);
            _cache[key] = result;
            return result;
        }

        private static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }
    }

    public static class JsonUtility
    {
        private class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var result = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    result.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                }
                return result;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                if (typeof(Object).IsAssignableFrom(p.PropertyType)) p.Converter = new AssetConverter();
                return p;
            }
        }

        /// <summary>An asset reference is written as its path under Resources and loaded back from it.</summary>
        private class AssetConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return reader.Value is string ? Resources.Load((string)reader.Value, objectType) : null;
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // A reference is written as the asset's name, where Unity's JsonUtility writes an
                // instance ID.
                writer.WriteValue(value == null ? null : ((Object)value).name);
            }
        }

        /// <summary>
        /// Newtonsoft.Json also reads and writes dictionaries and top-level arrays, which Unity's
        /// JsonUtility does not support.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new AssetConverter() }
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, Settings); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, Settings); }
    }
}
