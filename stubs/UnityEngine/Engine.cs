// Stand-in for the Unity engine: the host-facing surface (EngineHost), Time on simulated frames of
// 1/60 s, Debug and Application on standard output, and SceneManager with scenes made by the
// host's builder. Leaves out real clocks, additive and asynchronous scene loading, log files and
// every platform service.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Action<int> SceneBuilder;
        public static bool QuitRequested;
        public static int ExceptionCount;

        // Runs one frame of 1/60 s.
        public static void Step()
        {
            EngineCore.Frame();
        }

        // Destroys every object at once (OnDisable / OnDestroy only) and clears the engine's state;
        // PlayerPrefs stay.
        public static void Reset()
        {
            EngineCore.ResetAll();
            QuitRequested = false;
            ExceptionCount = 0;
        }

        public static IEnumerable<GameObject> Roots()
        {
            return EngineCore.Roots();
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.SetKey(KeyCode.Mouse0 + button, down);
        }

        public static void SetMousePosition(Vector3 pixels)
        {
            Input.mousePos = pixels;
        }

        public static void SetAxis(string name, float value)
        {
            Input.axes[name] = value;
        }

        public static void SetAction(string name, bool pressed)
        {
            InputSystem.InputSystem.actions.FindAction(name)?.Set(pressed);
        }

        public static void SetActionValue(string name, Vector2 value)
        {
            InputSystem.InputSystem.actions.FindAction(name)?.SetValue(value);
        }

        public static void BeginContact(GameObject a, GameObject b)
        {
            Contacts.Begin(a, b);
        }

        public static void EndContact(GameObject a, GameObject b)
        {
            Contacts.End(a, b);
        }
    }

    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;
        internal static double timeD;
        internal static double unscaledTimeD;
        internal static double fixedTimeD;
        internal static bool inFixedStep;
        private static float delta;
        private static float scale = 1f;
        internal static int frameCount;

        public static float time
        {
            get { return (float)(inFixedStep ? fixedTimeD : timeD); }
        }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : delta; }
        }

        public static float fixedTime
        {
            get { return (float)fixedTimeD; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledTimeD += FrameSeconds;
            delta = FrameSeconds * scale;
            timeD += delta;
        }

        internal static void Clear()
        {
            timeD = 0;
            unscaledTimeD = 0;
            fixedTimeD = 0;
            inFixedStep = false;
            delta = 0f;
            scale = 1f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        internal static void Emit(string line, string stackTrace, LogType type)
        {
            Console.WriteLine(line);
            Application.Raise(line, stackTrace, type);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Emit(Text(message), "", LogType.Log);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            // Listeners to logMessageReceived get the text with the "Warning: " prefix here (and
            // "Error: " for LogError), while Unity passes the message text alone as the condition.
            Emit("Warning: " + Text(message), "", LogType.Warning);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Emit("Error: " + Text(message), "", LogType.Error);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Only stored: frames stay 1/60 s whatever it is set to, while Unity uses it as the rate
        /// it tries to render at.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static string version
        {
            // Fixed here; Unity returns the version entered in the project's player settings.
            get { return "1.0"; }
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers != null)
            {
                handlers(condition, stackTrace, type);
            }
        }

        public static void OpenURL(string url)
        {
            // Only prints the address here; Unity opens it with the system's handler, such as the
            // browser.
            Console.WriteLine("OpenURL: " + url);
        }

        // Sends OnApplicationQuit to every behaviour of an active object once, then saves PlayerPrefs
        // as Unity does, and tells the host to stop.
        public static void Quit()
        {
            if (!EngineCore.quitSent)
            {
                EngineCore.quitSent = true;
                foreach (MonoBehaviour mb in EngineCore.behaviours.ToArray())
                {
                    if (!mb.destroyed && mb.go.activeInHierarchy)
                    {
                        Messages.Call(mb, "OnApplicationQuit", null, false);
                    }
                }
                PlayerPrefs.Save();
            }
            EngineHost.QuitRequested = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int index;

        public int buildIndex
        {
            get { return index; }
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { index = EngineCore.activeScene };
        }

        // Acts at the end of the frame: the scene's objects go, then the host builds scene index.
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineCore.pendingScene = sceneBuildIndex;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null)
            {
                throw new ArgumentException("Object to move is null");
            }
            if (go.tf.parentTf != null)
            {
                throw new ArgumentException("Gameobject is not a root in a scene");
            }
            // The scene argument is ignored; this only takes the object out of the don't-destroy
            // set, while Unity moves it into the given scene.
            EngineCore.SetDontDestroy(go, false);
        }
    }
}
