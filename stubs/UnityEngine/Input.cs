// Stand-in for the Unity engine's input: the legacy Input class and the Input System's project
// actions (Pause, Interact, Move), both set by the host through EngineHost. Leaves out devices,
// bindings, control schemes, axis smoothing and touch.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Comma = 44,
        Period = 46,
        Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59,
        Backslash = 92,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        CapsLock = 301,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        RightCommand = 309,
        LeftCommand = 310,
        LeftWindows = 311,
        RightWindows = 312,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4,
        Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
        Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13, Joystick1Button14,
        Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mousePos;

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down && held.Remove(key))
            {
                released.Add(key);
            }
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
            InputSystem.InputSystem.actions.EndFrame();
        }

        internal static void Clear()
        {
            held.Clear();
            EndFrame();
            axes.Clear();
            mousePos = Vector3.zero;
            InputSystem.InputSystem.actions.Clear();
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }

        public static bool anyKey
        {
            get { return held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return pressed.Count > 0; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static Vector3 mousePosition
        {
            get { return mousePos; }
        }

        public static float GetAxis(string axisName)
        {
            // An axis the host never set reads 0 here, while Unity throws an ArgumentException for
            // an axis name that is not set up in its input settings.
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private bool held;
        private bool releasedEdge;
        private Vector2 value;

        internal InputAction(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public bool IsPressed()
        {
            return held;
        }

        public bool WasReleasedThisFrame()
        {
            return releasedEdge;
        }

        // Only the Move action is read, as a Vector2.
        public TValue ReadValue<TValue>() where TValue : struct
        {
            if (typeof(TValue) == typeof(Vector2))
            {
                return (TValue)(object)value;
            }
            // Any other type yields its default value in this stub, where Unity throws when the
            // requested type does not match the action's value type.
            return default(TValue);
        }

        internal void Set(bool down)
        {
            if (!down && held)
            {
                releasedEdge = true;
            }
            held = down;
        }

        internal void SetValue(Vector2 v)
        {
            value = v;
            Set(v.x != 0f || v.y != 0f);
        }

        internal void EndFrame()
        {
            releasedEdge = false;
        }

        internal void Clear()
        {
            held = false;
            value = Vector2.zero;
            EndFrame();
        }
    }

    public class InputActionAsset
    {
        private readonly List<InputAction> list = new List<InputAction>();

        internal InputActionAsset(params string[] names)
        {
            foreach (string n in names)
            {
                list.Add(new InputAction(n));
            }
        }

        // The action of that name (case-insensitive, as Unity matches), or null.
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            // Only the bare action name is compared; a "map/action" path or an action id finds
            // nothing here, while Unity's FindAction accepts both forms.
            foreach (InputAction a in list)
            {
                if (string.Equals(a.name, actionNameOrId, System.StringComparison.OrdinalIgnoreCase))
                {
                    return a;
                }
            }
            if (throwIfNotFound)
            {
                throw new System.ArgumentException("No action '" + actionNameOrId + "' in asset");
            }
            return null;
        }

        internal void EndFrame()
        {
            foreach (InputAction a in list)
            {
                a.EndFrame();
            }
        }

        internal void Clear()
        {
            foreach (InputAction a in list)
            {
                a.Clear();
            }
        }
    }

    public static class InputSystem
    {
        private static readonly InputActionAsset projectActions = new InputActionAsset("Move", "Interact", "Pause");

        public static InputActionAsset actions
        {
            get { return projectActions; }
        }
    }
}
