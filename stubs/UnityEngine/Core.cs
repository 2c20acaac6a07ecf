// Stand-in for the Unity engine: Time, Input, Screen, Cursor, Application, Debug, Resources,
// coroutines' yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        static float m_DeltaTime;
        internal static bool inFixedStep;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : m_DeltaTime;
        /// <summary>
        /// Unlike Unity, where Time.time read inside FixedUpdate gives the fixed-step time, this
        /// value keeps the frame's time during fixed steps.
        /// </summary>
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float dt)
        {
            m_DeltaTime = dt * timeScale;
            time += m_DeltaTime;
            // Real time grows only by the step the host passes, ignoring timeScale, instead of
            // following the wall clock as in Unity.
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            m_DeltaTime = 0;
            time = realtimeSinceStartup = 0;
            timeScale = 1f;
            inFixedStep = false;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly Queue<(KeyCode key, bool press)> pending = new Queue<(KeyCode, bool)>();
        internal static string pendingText = "";

        public static Vector3 mousePosition { get; internal set; }
        public static string inputString { get; private set; } = "";
        /// <summary>
        /// Always 0 here, so no touch input reaches the scripts, unlike a touch device under Unity.
        /// </summary>
        public static int touchCount => 0;
        public static bool mousePresent => true;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));

        // Each key change the host queued takes one frame, so keys reach the scripts one a frame.
        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            if (pending.Count > 0)
            {
                var (key, press) = pending.Dequeue();
                if (press && held.Add(key)) down.Add(key);
                if (!press && held.Remove(key)) up.Add(key);
            }
            inputString = pendingText;
            pendingText = "";
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            pending.Clear();
            pendingText = inputString = "";
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Mouse0, Mouse1, Mouse2
    }

    public enum TouchType { Direct, Indirect, Stylus }

    public struct Touch
    {
        public Vector2 position;
        public TouchType type;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int w, int h, bool full)
        {
            // The new size is seen at once here, whereas Unity applies a resolution change when
            // the current frame ends.
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        static string m_DataPath;

        public static bool isFocused { get; internal set; } = true;
        internal static bool quitRequested;

        public static string persistentDataPath
        {
            get => m_DataPath ?? System.IO.Directory.GetCurrentDirectory();
            // Unity has no setter for this path; here a set value replaces the fallback to the
            // current directory.
            set => m_DataPath = value;
        }

        public static void Quit() => quitRequested = true;

        /// <summary>
        /// Listeners always get an empty stack trace here, whereas Unity supplies one.
        /// </summary>
        internal static void Log(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);

        internal static void Reset()
        {
            quitRequested = false;
            isFocused = true;
        }
    }

    // Debug.Log and LogError print to standard output and raise Application.logMessageReceived.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
            Application.Log(message?.ToString(), LogType.Log);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
            Application.Log(message?.ToString(), LogType.Error);
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.assets.TryGetValue(path, out Object o) ? o as T : null;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class CustomYieldInstruction : IEnumerator
    {
        public object Current => null;
        /// <summary>
        /// Unlike Unity, whose custom yield instructions wait while keepWaiting is true, this never
        /// waits by itself; the engine loop reads WaitForSecondsRealtime's waitTime instead.
        /// </summary>
        public bool MoveNext() => false;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object waiting;
        internal int resumeFrame;
        internal float resumeTime, resumeRealtime;
    }

    // Loading goes up to 0.9 over a few frames and holds there until allowSceneActivation; the next
    // frame then activates the scene.
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Advance()
        {
            if (progress < 0.9f)
            {
                progress = Mathf.Min(0.9f, progress + 0.3f);
                return;
            }
            if (!allowSceneActivation) return;
            Engine.loading.Remove(this);
            Engine.LoadScene(scene);
            progress = 1f;
            isDone = true;
        }
    }
}
