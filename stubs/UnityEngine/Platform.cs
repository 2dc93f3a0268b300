// Stand-in for the Unity engine: time, input and device readings, screen, application, PlayerPrefs,
// logging, Resources and scene loading. Readings are set by the host (see Host).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        static float frameDelta;
        internal static bool inFixedStep;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            frameCount++;
            // Each frame is a fixed sixtieth of a second whatever the wall clock says, unlike
            // Unity, which measures the real frame time.
            unscaledDeltaTime = 1f / 60f;
            frameDelta = unscaledDeltaTime * timeScale;
            time += frameDelta;
            unscaledTime += unscaledDeltaTime;
        }
        internal static void Reset() { timeScale = 1; time = unscaledTime = frameDelta = unscaledDeltaTime = 0; frameCount = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum KeyCode { Escape = 27, A = 97, B = 98, Menu = 319 }

    public class Gyroscope { public bool enabled { get; set; } public Vector3 rotationRateUnbiased { get; set; } }
    public class Compass { public bool enabled { get; set; } public float magneticHeading { get; set; } }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static readonly bool[] buttons = new bool[3];
        static readonly bool[] buttonsThisFrame = new bool[3], previous = new bool[3];

        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static bool mousePresent { get; set; } = true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static Compass compass { get; private set; } = new Compass();

        public static bool GetMouseButton(int button) => buttonsThisFrame[button];
        public static bool GetMouseButtonDown(int button) => buttonsThisFrame[button] && !previous[button];
        public static bool GetMouseButtonUp(int button) => !buttonsThisFrame[button] && previous[button];
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++) { previous[i] = buttonsThisFrame[i]; buttonsThisFrame[i] = buttons[i]; }
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
        internal static void Reset()
        {
            touches = new Touch[0];
            acceleration = mousePosition = Vector3.zero;
            mousePresent = multiTouchEnabled = true;
            gyro = new Gyroscope();
            compass = new Compass();
            pressed.Clear(); down.Clear();
            Array.Clear(buttons, 0, 3); Array.Clear(buttonsThisFrame, 0, 3); Array.Clear(previous, 0, 3);
        }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; }
    }
    public static class SystemInfo { public static bool supportsGyroscope { get; set; } = true; }

    public static class Application
    {
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;
        public static string temporaryCachePath
        {
            get { string p = Path.Combine(Path.GetTempPath(), "toys-cache"); Directory.CreateDirectory(p); return p; }
        }
        /// <summary>URLs asked for, in order (nothing is opened).</summary>
        public static readonly List<string> openedUrls = new List<string>();
        public static void OpenURL(string url) => openedUrls.Add(url);
        /// <summary>Set by Quit: the app has ended and the host runs no more frames.</summary>
        internal static bool ended;
        public static void Quit() => ended = true;
        internal static void Reset() { openedUrls.Clear(); version = "1.0"; targetFrameRate = -1; ended = false; }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        /// <summary>Every message logged, and the exceptions alone, for the host to read.</summary>
        public static readonly List<string> messages = new List<string>();
        public static readonly List<Exception> exceptions = new List<Exception>();
        static void Write(string kind, object m) => messages.Add(kind + m);
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) { exceptions.Add(e); Write("Exception: ", e); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
        /// <summary>
        /// The operation is done at once and nothing is unloaded, unlike Unity, which frees unused
        /// assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal string scene;
        internal int frames;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone => done;
        public float progress => done ? 1f : frames > 0 ? 0.9f : 0f;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>What builds each scene, registered by the host (scenes are built in code).</summary>
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName)) throw new ArgumentException("no scene named " + sceneName + " is registered with Host.Scene");
            var op = new AsyncOperation { scene = sceneName };
            loading.Add(op);
            return op;
        }
        /// <summary>
        /// The old scene is torn down and the new one built during this call, unlike Unity, which
        /// finishes loading in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Load(sceneName);

        static void Load(string sceneName)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.transform.parent == null && !go.kept && go.inScene) Engine.DestroyNow(go);
            scenes[sceneName]();
        }

        internal static void Progress()
        {
            foreach (AsyncOperation op in loading.ToArray())
            {
                // A load waits one Progress call, then loads on the next one that finds
                // allowSceneActivation true; while it is false, progress holds at 0.9 as in Unity.
                if (op.frames++ == 0 || !op.allowSceneActivation) continue;
                loading.Remove(op);
                Load(op.scene);
                op.done = true;
            }
        }
        internal static void Reset() => loading.Clear();
    }
}
