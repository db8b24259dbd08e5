// Stand-in for Unity's legacy Input and KeyCode: answers what the host or a test sets with the added static setters.
using System.Collections.Generic;

namespace UnityEngine
{
    // A key or button is "down" in the first frame after it was pressed (Time.frameCount moved on) and "up" in the
    // first frame after it was released.
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> s_dPressFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_dReleaseFrame = new Dictionary<KeyCode, int>();

        /// <summary>
        /// Settable here, while Unity's Input.mousePosition is read-only and reports the real
        /// pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed == s_dPressFrame.ContainsKey(key)) return;
            if (pressed) { s_dPressFrame[key] = Time.frameCount; s_dReleaseFrame.Remove(key); }
            else { s_dPressFrame.Remove(key); s_dReleaseFrame[key] = Time.frameCount; }
        }

        public static void SetMouseButton(int button, bool pressed) => SetKey(KeyCode.Mouse0 + button, pressed);

        // Releases everything at once (tests call it between tests).
        public static void ResetInput()
        {
            s_dPressFrame.Clear();
            s_dReleaseFrame.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) => s_dPressFrame.ContainsKey(key);
        /// <summary>
        /// Unity reports GetKeyDown and GetKeyUp in the frame the event happens, but this stub
        /// reports them once Time.frameCount is one past the frame that SetKey recorded.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => s_dPressFrame.TryGetValue(key, out int f) && Time.frameCount == f + 1;
        public static bool GetKeyUp(KeyCode key) => s_dReleaseFrame.TryGetValue(key, out int f) && Time.frameCount == f + 1;
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    }

    // Unity's numbering.
    public enum KeyCode
    {
        /// <summary>
        /// Only part of Unity's KeyCode is defined here; F13 to F15 and the joystick buttons, for
        /// example, have no value.
        /// </summary>
        None = 0,
        Backspace = 8, Delete = 127, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262,
        Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268,
        KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
        PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291,
        F11 = 292, F12 = 293,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55,
        Alpha8 = 56, Alpha9 = 57,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108,
        M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120,
        Y = 121, Z = 122,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305,
        LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
    }
}
