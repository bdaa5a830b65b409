// Stand-in for the Unity player loop and scene loading. Host is the only name Unity lacks: the calls that the
// program playing Unity's part makes (register scenes and prefabs, start, run frames, pause).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, bool unload)> sceneQueue = new List<(string, LoadSceneMode, AsyncOperation, bool)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> messages = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static bool buildingScene, buildingPrefab;
        internal static string ActiveScene = "";
        internal static int frameCount;
        public const float FrameTime = 1f / 30f;

        internal class Pending { public MonoBehaviour owner; public string method; public float time; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            buildingPrefab = true;
            try { prefabs[path] = build(); } finally { buildingPrefab = false; }
        }

        // Unity's start: the first scene, then every [RuntimeInitializeOnLoadMethod] (AfterSceneLoad), then frames.
        public static void Start(string firstScene)
        {
            foreach (var go in objects.ToArray()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); sceneQueue.Clear(); touching.Clear();
            Time.time = 0;
            LeanTween.cancelAll();
            LoadNow(firstScene, LoadSceneMode.Single);
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(Host).Assembly.GetName().Name)).SelectMany(a => a.GetTypes()))
                foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) m.Invoke(null, null);
        }

        public static string PrefsFile { get { return PlayerPrefs.file; } set { PlayerPrefs.Load(value); } }

        public static GameObject[] Roots() { return objects.Where(go => go.transform.parent == null && go.activeInHierarchy).ToArray(); }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += FrameTime) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            foreach (var mb in Behaviours())
                if (!mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    if (Call(mb, "Start", null) is IEnumerator routine) StartCoroutine(mb, routine);
                }
            foreach (var mb in Behaviours())
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update", null);
            foreach (var p in invokes.Where(p => p.time <= Time.time).ToList())
            {
                invokes.Remove(p);
                if (p.owner != null) Call(p.owner, p.method, null);
            }
            StepCoroutines(false);
            Triggers();
            StepCoroutines(true);
            EndOfFrame();
        }

        public static void Pause(bool paused)
        {
            foreach (var mb in Behaviours()) Call(mb, "OnApplicationPause", paused);
        }

        internal static IEnumerable<GameObject> ActiveObjects() { return objects.Where(go => go.activeInHierarchy).ToList(); }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(go => !go.destroyed).SelectMany(go => go.components).OfType<MonoBehaviour>().Where(mb => !mb.destroyed).ToList();
        }

        internal static void AwakeTree(GameObject go)
        {
            if (buildingScene || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Awake(c);
            foreach (var child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
        }

        // A Unity message: the method of that name on the most derived class, public or not.
        internal static object Call(MonoBehaviour target, string name, object arg)
        {
            var key = (target.GetType(), name, arg != null);
            if (!messages.TryGetValue(key, out var method)) messages[key] = method = FindMessage(key.Item1, name, arg != null);
            if (method == null) return null;
            try { return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        static MethodInfo FindMessage(Type type, string name, bool withArg)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToList();
                var method = methods.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0))
                    ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (method != null) return method;
            }
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner == null || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if ((c.waiting is WaitForEndOfFrame) != endOfFrame || (c.frame == frameCount && !endOfFrame)) continue;
                bool ready = c.waiting switch {
                    null => true,
                    WaitForEndOfFrame _ => true,
                    WaitForSeconds _ => Time.time >= c.waitUntil - 0.0001f,
                    WaitWhile w => !w.predicate(),
                    WaitUntil u => u.predicate(),
                    AsyncOperation op => op.isDone,
                    Coroutine other => other.done,
                    _ => true
                };
                if (ready) Advance(c);
            }
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                bool moved;
                try { moved = c.stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogError(e); c.done = true; break; }
                if (!moved) { c.stack.Pop(); continue; }
                var current = c.stack.Peek().Current;
                if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waiting = current;
                c.frame = frameCount;
                if (current is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                if (!(current is WaitWhile ww && !ww.predicate()) && !(current is WaitUntil wu && wu.predicate())) return;
            }
            if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); }
        }

        static void Triggers()
        {
            var boxes = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<BoxCollider2D>().Where(b => b.enabled && !b.destroyed).ToList();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var pair = (boxes[i], boxes[j]);
                    bool now = boxes[i].Overlaps(boxes[j]), was = touching.Contains(pair);
                    if (now == was) continue;
                    if (now) touching.Add(pair); else touching.Remove(pair);
                    string message = now ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                    boxes[i].gameObject.SendMessage(message, boxes[j]);
                    boxes[j].gameObject.SendMessage(message, boxes[i]);
                }
        }

        static void EndOfFrame()
        {
            foreach (var obj in destroyQueue.ToList())
            {
                if (obj is GameObject go) DestroyTree(go);
                else if (obj is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            destroyQueue.Clear();
            foreach (var request in sceneQueue.ToList())
            {
                sceneQueue.Remove(request);
                if (request.unload) foreach (var go in objects.Where(o => o.transform.parent == null && o.scene == request.name).ToList()) DestroyTree(go);
                else LoadNow(request.name, request.mode);
                if (request.op != null) request.op.isDone = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (var t in Descendants(go.transform)) { t.gameObject.destroyed = true; foreach (var c in t.gameObject.components) c.destroyed = true; objects.Remove(t.gameObject); }
        }

        static IEnumerable<Transform> Descendants(Transform t) { return new[] { t }.Concat(t.children.ToList().SelectMany(Descendants)); }

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in objects.Where(o => o.transform.parent == null && o.scene != DontDestroyScene).ToList()) DestroyTree(go);
                ActiveScene = name;
            }
            var before = new HashSet<GameObject>(objects);
            string previous = ActiveScene;
            ActiveScene = name;
            buildingScene = true;
            try { scenes[name](); } finally { buildingScene = false; }
            if (mode == LoadSceneMode.Additive) ActiveScene = previous;
            foreach (var go in objects.Where(o => !before.Contains(o) && o.transform.parent == null).ToList()) AwakeTree(go);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Host.sceneQueue.Add((sceneName, mode, null, false)); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Host.sceneQueue.Add((sceneName, mode, op, false));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Host.sceneQueue.Add((sceneName, LoadSceneMode.Additive, op, true));
            return op;
        }
    }
}
