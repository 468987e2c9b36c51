// Stand-in for the engine's Input: keys, mouse and scroll as the player's input script sets them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Plus = 43, Comma = 44, Minus = 45,
        Period = 46, Slash = 47, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand = 310, LeftCommand = 311,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string typed = "";
        static Vector2 scroll;
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta => scroll;
        public static string inputString => typed;
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        /// <summary>
        /// Always true here, whether or not a mouse is attached, unlike Unity, which reports
        /// whether a mouse device is present.
        /// </summary>
        public static bool mousePresent => true;

        static Input() { Engine.ResetHooks += () => { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); mousePosition = Vector3.zero; }; }

        /// <summary>Clears what lasts one frame; called as each frame begins, before the script's events.</summary>
        internal static void BeginFrame() { down.Clear(); up.Clear(); typed = ""; scroll = Vector2.zero; axes["Mouse X"] = axes["Mouse Y"] = axes["Mouse ScrollWheel"] = 0f; }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
            {
                down.Add(key);
                if (key >= KeyCode.A && key <= KeyCode.Z || key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9 || key == KeyCode.Space) typed += (char)key;
                else if (key == KeyCode.Backspace) typed += '\b';
                else if (key == KeyCode.Return) typed += '\n';
            }
            else if (!pressed && held.Remove(key)) up.Add(key);
        }
        public static void SetMouse(float x, float y)
        {
            axes["Mouse X"] = x - mousePosition.x;
            axes["Mouse Y"] = y - mousePosition.y;
            mousePosition = new Vector3(x, y, 0f);
        }
        public static void SetScroll(float dy) { scroll = new Vector2(0f, dy); axes["Mouse ScrollWheel"] = dy; }
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Names match the KeyCode member names in any case, so "LeftShift" matches but "left
        /// shift" does not, and an unknown name gives false, unlike Unity, which takes its own key
        /// names and throws ArgumentException for an unknown one.
        /// </summary>
        public static bool GetKey(string name) => held.Any(k => k.ToString().ToLowerInvariant() == name.ToLowerInvariant());
        public static bool GetKeyDown(string name) => down.Any(k => k.ToString().ToLowerInvariant() == name.ToLowerInvariant());
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis that was never set reads as 0 here, unlike Unity, which throws ArgumentException
        /// for an axis not set up in the input manager.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public static float GetAxisRaw(string name) => GetAxis(name);
        /// <summary>
        /// Always false, unlike Unity, which reads the virtual button configured in the input
        /// manager.
        /// </summary>
        public static bool GetButton(string name) => false;
        public static bool GetButtonDown(string name) => false;
        public static string[] GetJoystickNames() => new string[0];
    }
}

namespace UnityEngine
{
    /// <summary>A device not attached here; the game only declares a field of it.</summary>
    public class Gyroscope { }
}
