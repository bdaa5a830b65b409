// Stand-in for Unity's runtime services: Debug, Application, Time, Resources, PlayerPrefs, RemoteSettings,
// JsonUtility, yield instructions, attributes and the small components the game uses (camera, audio, colliders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }
    public enum SystemLanguage { English, Japanese, ChineseTraditional }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get { return "com.taldanor.roll"; } }
        public static int targetFrameRate { get; set; }
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input { public static bool multiTouchEnabled { get; set; } }
    public static class QualitySettings { public static int vSyncCount { get; set; } }

    public static class RemoteSettings
    {
        public static int GetInt(string key, int defaultValue) { return defaultValue; }
        public static bool GetBool(string key, bool defaultValue) { return defaultValue; }
        public static string GetString(string key, string defaultValue) { return defaultValue; }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
    }

    // Kept in one file whose place the host sets, so a save outlives a restart.
    public static class PlayerPrefs
    {
        internal static string file;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        internal static void Load(string path)
        {
            file = path;
            values = file != null && File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void Save() { if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values)); }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        // Prefabs the host registered, else a text asset from the output's Resources/ folder.
        public static Object Load(string path)
        {
            if (Host.prefabs.TryGetValue(path, out var prefab)) return prefab;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), bytes = System.IO.File.ReadAllBytes(file) };
        }

        public static void UnloadAsset(Object asset) { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class AsyncOperation { public bool isDone { get; internal set; } }
    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForEndOfFrame { }
    public class WaitWhile { internal Func<bool> predicate; public WaitWhile(Func<bool> predicate) { this.predicate = predicate; } }
    public class WaitUntil { internal Func<bool> predicate; public WaitUntil(Func<bool> predicate) { this.predicate = predicate; } }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite("texture " + texture.width + "x" + texture.height); }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
    }

    public class Canvas : Behaviour { public Camera worldCamera { get; set; } public int sortingOrder { get; set; } }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal bool Overlaps(BoxCollider2D other)
        {
            // size is in the collider's local space, as in Unity: scaled by the object's lossyScale
            Vector3 a = transform.position, b = other.transform.position, sa = transform.lossyScale, sb = other.transform.lossyScale;
            return Math.Abs(a.x - b.x) * 2 < Math.Abs(size.x * sa.x) + Math.Abs(other.size.x * sb.x)
                && Math.Abs(a.y - b.y) * 2 < Math.Abs(size.y * sa.y) + Math.Abs(other.size.y * sb.y);
        }
    }
}
