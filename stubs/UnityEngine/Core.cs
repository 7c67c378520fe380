// Stand-in for the Unity engine (not the real engine): time, log, input, application paths,
// scenes, attributes and the small component types the code reads.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void ResetAll()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Log and LogError hand logMessageReceived an empty stack trace here, while Unity passes
        /// the caller's stack with plain logs too.
        /// </summary>
        static void Write(LogType type, string msg, string stack = "")
        {
            Console.WriteLine("[" + type + "] " + msg);
            Application.Raise(msg, stack, type);
        }
        public static void Log(object message) { Write(LogType.Log, Convert.ToString(message)); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to point the Console entry at that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogError(object message) { Write(LogType.Error, Convert.ToString(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, e.StackTrace); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string msg, string stack, LogType type) { logMessageReceived?.Invoke(msg, stack, type); }

        static string s_DataPath, s_PersistentDataPath;
        /// <summary>Stand-in: the current directory's Assets folder unless a host sets it.</summary>
        public static string dataPath
        {
            get { return s_DataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/'); }
            set { s_DataPath = value; }
        }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        /// <summary>Stand-in: a folder under the system temp folder unless a host sets it.</summary>
        public static string persistentDataPath
        {
            get { return s_PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "GamePersistent").Replace('\\', '/'); }
            set { s_PersistentDataPath = value; }
        }
        /// <summary>Stand-in: the PC player, the desktop branch the code knows, unless a host sets it.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        /// <summary>Stand-in: set once the program asks to quit.</summary>
        public static bool isQuitRequested { get; private set; }
        /// <summary>
        /// Unlike Unity, the program keeps running; only the flag and a log line record the
        /// request.
        /// </summary>
        public static void Quit() { isQuitRequested = true; Debug.Log("Application.Quit"); }
        /// <summary>Stand-in: the URL is logged, as no browser opens here.</summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        /// <summary>Stand-in: settable, by default reachable over the local network.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static void ResetAll() { platform = RuntimePlatform.WindowsPlayer; isQuitRequested = false; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input state. The Set* members are stand-in-only, for a host or test to press keys, buttons, axes, the mouse and touches.</summary>
    public static class Input
    {
        static readonly HashSet<string> s_Held = new HashSet<string>(), s_Down = new HashSet<string>(), s_Up = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly List<Touch> s_Touches = new List<Touch>();

        static string Name(KeyCode k)
        {
            if (k >= KeyCode.A && k <= KeyCode.Z) return k.ToString().ToLowerInvariant();
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((int)k - 48).ToString();
            switch (k)
            {
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                default: return k.ToString().ToLowerInvariant();
            }
        }

        static void Set(string id, bool pressed)
        {
            if (pressed) { if (s_Held.Add(id)) s_Down.Add(id); }
            else if (s_Held.Remove(id)) s_Up.Add(id);
        }
        public static void SetKey(string name, bool pressed) { Set("k:" + name, pressed); }
        public static void SetKey(KeyCode key, bool pressed) { SetKey(Name(key), pressed); }
        public static void SetButton(string name, bool pressed) { Set("b:" + name, pressed); }
        public static void SetMouseButton(int button, bool pressed) { Set("m:" + button, pressed); }
        public static void SetAxis(string name, float value) { s_Axes[name] = value; }
        public static void SetMousePosition(Vector3 p) { mousePosition = p; }
        public static void SetTouches(params Touch[] touches) { s_Touches.Clear(); s_Touches.AddRange(touches); }

        public static bool GetKey(string name) { return s_Held.Contains("k:" + name); }
        public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
        public static bool GetKeyDown(string name) { return s_Down.Contains("k:" + name); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
        public static bool GetKeyUp(string name) { return s_Up.Contains("k:" + name); }
        public static bool GetKeyUp(KeyCode key) { return GetKeyUp(Name(key)); }
        /// <summary>
        /// An unknown button simply reads as not pressed here; Unity throws an ArgumentException
        /// for a button that isn't set up in the input settings.
        /// </summary>
        public static bool GetButton(string name) { return s_Held.Contains("b:" + name); }
        public static bool GetButtonDown(string name) { return s_Down.Contains("b:" + name); }
        public static bool GetButtonUp(string name) { return s_Up.Contains("b:" + name); }
        public static bool GetMouseButton(int b) { return s_Held.Contains("m:" + b); }
        public static bool GetMouseButtonDown(int b) { return s_Down.Contains("m:" + b); }
        public static bool GetMouseButtonUp(int b) { return s_Up.Contains("m:" + b); }
        /// <summary>
        /// Returns the set value as is, and 0 for an unknown name; Unity smooths keyboard axes over
        /// time and throws an ArgumentException for an axis that isn't set up.
        /// </summary>
        public static float GetAxis(string name) { return s_Axes.TryGetValue(name, out var v) ? v : 0f; }
        /// <summary>
        /// Rounds to -1, 0 or 1 for every axis, so a set value of 0.3 reads as 1; Unity's raw value
        /// of a joystick axis keeps the fraction.
        /// </summary>
        public static float GetAxisRaw(string name) { var v = GetAxis(name); return v > 0 ? 1f : v < 0 ? -1f : 0f; }
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int i) { return s_Touches[i]; }

        internal static void EndFrame() { s_Down.Clear(); s_Up.Clear(); }
        internal static void ResetAll() { s_Held.Clear(); EndFrame(); s_Axes.Clear(); s_Touches.Clear(); mousePosition = Vector3.zero; }
    }

    public static partial class Physics
    {
        static readonly bool[,] s_Ignore = new bool[32, 32];
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_Ignore[layer1, layer2] = ignore;
            s_Ignore[layer2, layer1] = ignore;
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return s_Ignore[layer1, layer2]; }
    }


    public sealed class ParticleSystem : Component
    {
        [Obsolete] public float startSize = 1f;
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public float lengthScale = 2f;
        public float velocityScale;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The text is dropped here; Unity's TooltipAttribute keeps it in its tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    /// <summary>
    /// The bounds are dropped here; Unity's RangeAttribute keeps them in its min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        /// <summary>
        /// Every root object the loop holds is returned, whichever load made it; Unity lists only
        /// the roots of that one scene.
        /// </summary>
        public GameObject[] GetRootGameObjects() { return System.Linq.Enumerable.ToArray(EngineLoop.Roots()); }
    }

    public static class SceneManager
    {
        static string s_Active = "Boot";
        public static Scene GetActiveScene() { return new Scene { name = s_Active }; }
        /// <summary>Stand-in: a scene is a prefab in Resources whose top-level children become the root objects.</summary>
        public static void LoadScene(string sceneName)
        {
            s_Active = sceneName;
            // Objects already present stay and the new ones appear at once; Unity's LoadScene
            // destroys the old scene's objects, except DontDestroyOnLoad ones, and completes the
            // load on the next frame.
            var scene = Resources.Load<GameObject>(sceneName);
            if (scene == null) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded"); return; }
            foreach (Transform t in scene.transform) Object.Instantiate(t.gameObject).name = t.name;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Data ?? new byte[0]); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal System.Threading.Tasks.Task m_Task;
        public override bool isDone { get { return m_Task.IsCompleted; } }
    }

    /// <summary>A real GET with HttpClient (or a file:// read).</summary>
    public class UnityWebRequest : IDisposable
    {
        public string url { get; }
        public int timeout;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isDone { get; private set; }
        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string url) { return new UnityWebRequest(url); }
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var t = WWW.Get(url, timeout).ContinueWith(r =>
            {
                if (r.Status == System.Threading.Tasks.TaskStatus.RanToCompletion) downloadHandler.m_Data = r.Result;
                else error = r.Exception == null ? "Request timeout" : r.Exception.GetBaseException().Message;
                isDone = true;
            });
            return new UnityWebRequestAsyncOperation { m_Task = t };
        }
        /// <summary>
        /// Nothing is released here; Unity's Dispose frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>Stand-in: a stable id made from the machine's name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var h = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
    }

    public class AndroidJavaObject
    {
        internal AndroidJavaObject() { }
        public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }
        public virtual T Call<T>(string methodName, params object[] args) { throw new Exception("no method " + methodName); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string m_Name;
        public AndroidJavaClass(string className) { m_Name = className; }
        public T GetStatic<T>(string fieldName)
        {
            if (m_Name == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)new StandInActivity();
            throw new Exception("no field " + m_Name + "." + fieldName);
        }
    }

    /// <summary>Stand-in for the game's Android activity: each method does what its name says, in memory or in the log.</summary>
    class StandInActivity : AndroidJavaObject
    {
        static string s_Clipboard = string.Empty;

        public override T Call<T>(string methodName, params object[] args)
        {
            object r = null;
            switch (methodName)
            {
                case "GetIMEI": r = SystemInfo.deviceUniqueIdentifier; break;
                case "copyTextToClipboard": s_Clipboard = (string)args[0]; r = 1; break;
                case "getTextFromClipboard": r = s_Clipboard; break;
                case "ShowToast": Debug.Log("[Toast] " + args[0]); break;
                case "OpenUrl": Debug.Log("[OpenUrl] " + args[0]); break;
                case "HideBottomMenu":
                case "ClickHome":
                case "Run": Debug.Log("[Activity] " + methodName + " " + string.Join(" ", args)); break;
                case "RunN": Debug.Log("[Activity] " + methodName + " " + string.Join(" ", args)); r = 0; break;
                case "RunS": Debug.Log("[Activity] " + methodName + " " + string.Join(" ", args)); r = string.Empty; break;
                default: throw new Exception("no method " + methodName);
            }
            return r == null ? default(T) : (T)r;
        }
    }
}
