// Stand-in for the game engine's runtime: the frame loop (Awake, Start, Update, coroutines, Destroy at the
// end of a frame), Time, Input, Screen, Camera, Application, Resources, JsonUtility and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    static class Engine
    {
        internal static List<GameObject> Roots = new List<GameObject>();
        internal static Action<string> Output = Console.WriteLine;
        static int s_Order;
        static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float until)> s_Routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string s_PendingScene;
        internal static AsyncOperation s_PendingAsync;

        internal static int NextOrder() { return s_Order++; }
        internal static void Log(string line) { Output(line); }
        internal static string BaseDir { get { return AppContext.BaseDirectory; } }

        internal static MethodInfo Method(Type t, string name, int args = 0)
        {
            if (s_Methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return s_Methods[(t, name)] = m;
        }

        internal static void Call(Component c, string name, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), name, args.Length);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void AwakeComponent(Component c)
        {
            if (c.m_Awoken || c.m_Destroyed || !(c is MonoBehaviour)) return;
            c.m_Awoken = true;
            Call(c, "Awake");
        }

        /// Awake for every component of an object and its children that has become active, in order.
        internal static void Awaken(GameObject go)
        {
            if (go.m_IsAsset || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToList())
            {
                if (!go.activeInHierarchy) return;
                AwakeComponent(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToList()) Awaken(child.gameObject);
        }

        internal static IEnumerable<GameObject> All(bool activeOnly)
        {
            var stack = new Stack<GameObject>(Roots.OrderByDescending(r => r.m_Order));
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (go.m_Destroyed || (activeOnly && !go.m_ActiveSelf)) continue;
                yield return go;
                for (int i = go.m_Transform.m_Children.Count - 1; i >= 0; i--) stack.Push(go.m_Transform.m_Children[i].gameObject);
            }
        }

        internal static List<MonoBehaviour> ActiveBehaviours()
        {
            return All(true).SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.m_Destroyed && b.enabled && b.m_Awoken && b.gameObject.activeInHierarchy;
        }

        /// One frame: Start for new behaviours, Update for all, coroutines, then destroys and scene loads.
        internal static void Frame()
        {
            Time.Advance();
            List<MonoBehaviour> list = ActiveBehaviours();
            foreach (MonoBehaviour b in list)
                if (!b.m_Started && Live(b)) { b.m_Started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in list)
                if (b.m_Started && Live(b)) Call(b, "Update");
            foreach (var r in s_Routines.ToList())
            {
                if (!s_Routines.Remove(r)) continue;
                if (Live(r.owner) && Time.time >= r.until) Step(r.owner, r.routine);
                else if (!r.owner.m_Destroyed) s_Routines.Add(r);
            }
            EndOfFrame();
            Input.NextFrame();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) { Step(owner, routine); }
        internal static void StopCoroutines(MonoBehaviour owner) { s_Routines.RemoveAll(r => r.owner == owner); }

        static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            float until = routine.Current is WaitForSeconds w ? Time.time + w.m_Seconds : 0.0f;
            s_Routines.Add((owner, routine, until));
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) s_Destroys.Add((obj, Time.time + delay));
        }

        static void EndOfFrame()
        {
            foreach (var d in s_Destroys.ToList())
                if (d.time <= Time.time + 0.0001f) { s_Destroys.Remove(d); DestroyNow(d.obj); }
            if (s_PendingAsync != null && s_PendingAsync.progress < 0.9f) s_PendingAsync.progress = 0.9f;
            else if (s_PendingAsync != null && s_PendingAsync.allowSceneActivation)
            {
                AsyncOperation op = s_PendingAsync;
                s_PendingAsync = null;
                LoadScene(op.m_Scene);
                op.progress = 1.0f;
                op.isDone = true;
            }
            if (s_PendingScene != null)
            {
                string name = s_PendingScene;
                s_PendingScene = null;
                LoadScene(name);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                go.m_Transform.Detach();
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            foreach (Transform t in go.m_Transform.m_Children) MarkDestroyed(t.gameObject);
        }

        internal static void LoadScene(string name)
        {
            string file = Path.Combine(BaseDir, "Scenes", name + ".json");
            if (!File.Exists(file)) { Log("error: no scene " + name); return; }
            foreach (GameObject root in Roots.ToList())
                if (!root.m_Kept) DestroyNow(root);
            Log("scene: " + name);
            List<GameObject> built = Loader.LoadScene(file);
            foreach (GameObject go in built) Awaken(go);
        }

        internal static void Reset()
        {
            foreach (GameObject root in Roots.ToList()) DestroyNow(root);
            s_Destroys.Clear();
            s_Routines.Clear();
            s_PendingScene = null;
            s_PendingAsync = null;
            Time.Reset();
            Input.NextFrame();
        }
    }

    public class WaitForSeconds
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedTime { get { return time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1.0f;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }

        internal static void Advance()
        {
            unscaledDeltaTime = 1.0f / 60.0f;
            deltaTime = unscaledDeltaTime * timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }
        internal static void Reset() { time = unscaledTime = deltaTime = 0.0f; timeScale = 1.0f; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static bool s_Down, s_Held, s_Up, s_Escape;
        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
        public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && s_Escape; }
        internal static void NextFrame() { s_Up = s_Held; s_Down = s_Held = s_Escape = false; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 960;
        public static int height { get; private set; } = 540;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor { get { return false; } }
        public static bool QuitRequested { get; internal set; }
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Engine.BaseDir, "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static SystemLanguage systemLanguage
        {
            get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English; }
        }
        public static void Quit() { QuitRequested = true; Engine.Log("quit"); }
        public static void OpenURL(string url) { Engine.Log("url: " + url); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
        static readonly Dictionary<string, Sprite> s_Cache = new Dictionary<string, Sprite>();
        internal static Sprite Named(string n)
        {
            if (!s_Cache.TryGetValue(n, out Sprite s)) s_Cache[n] = s = new Sprite { name = n };
            return s;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, null); }

        static Object Load(string path, Type type)
        {
            string key = path + "|" + type;
            if (s_Cache.TryGetValue(key, out Object o)) return o;
            string full = Path.Combine(Engine.BaseDir, "Assets", "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
                : null;
            if (file == null) return null;
            if (file.EndsWith(".json") && type == typeof(TextAsset)) o = new TextAsset { name = Path.GetFileName(full), text = File.ReadAllText(file) };
            else if (file.EndsWith(".json") && (type == null || type == typeof(GameObject))) o = Loader.LoadPrefab(file);
            else if (!file.EndsWith(".json") && (type == null || type == typeof(AudioClip))) o = new AudioClip { name = Path.GetFileName(full) };
            return s_Cache[key] = o;
        }
    }

    public static class JsonUtility
    {
        /// The engine's rules: public fields and [SerializeField] private fields, no properties.
        internal class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var list = new List<MemberInfo>();
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) list.Add(f);
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                JsonProperty p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new FieldResolver() };

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, Settings); }
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, Settings); }
    }

    public class AsyncOperation
    {
        internal string m_Scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float fieldOfView = 60.0f;

        public static Camera main
        {
            get
            {
                return Engine.All(true).Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        float HalfHeight(float z) { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float hh = HalfHeight(p.z), hw = hh * Screen.width / Screen.height;
            var local = new Vector3((p.x / Screen.width - 0.5f) * 2 * hw, (p.y / Screen.height - 0.5f) * 2 * hh, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hh = HalfHeight(local.z), hw = hh * Screen.width / Screen.height;
            return new Vector3((local.x / hw * 0.5f + 0.5f) * Screen.width, (local.y / hh * 0.5f + 0.5f) * Screen.height, local.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam.WorldToScreenPoint(worldPoint); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.s_PendingScene = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { m_Scene = sceneName };
            Engine.s_PendingAsync = op;
            return op;
        }
    }
}
