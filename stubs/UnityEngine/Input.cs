// Stand-in for Unity's Input: key, mouse and touch state that the start sets (EngineHost.PressKey, SetTouches);
// KeyCode.Escape is the phone's back key. No device exists: axes, sensors and location answer zero / "none".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339, JoystickButton10 = 340, JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343, JoystickButton14 = 344, JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347, JoystickButton18 = 348, JoystickButton19 = 349
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct, Indirect, Stylus }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum IMECompositionMode { Auto, On, Off }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public TouchType type { get; set; }
        public float radius { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static readonly List<KeyCode> s_pending = new List<KeyCode>();
        static Touch[] s_touches = new Touch[0];
        static readonly bool[] s_mouse = new bool[3], s_mouseDown = new bool[3], s_mouseUp = new bool[3];

        /// <summary>A press for the next frame: GetKeyDown, GetKey and GetKeyUp are true during that frame only.</summary>
        internal static void Press(KeyCode k) => s_pending.Add(k);
        internal static void SetTouches(Touch[] touches) => s_touches = touches ?? new Touch[0];
        internal static void SetMouse(int button, bool down, Vector3 position)
        {
            mousePosition = position;
            if (button < 0 || button > 2) return;
            if (down && !s_mouse[button]) s_mouseDown[button] = true;
            if (!down && s_mouse[button]) s_mouseUp[button] = true;
            s_mouse[button] = down;
        }

        internal static void BeginFrame()
        {
            foreach (KeyCode k in s_pending) { s_down.Add(k); s_up.Add(k); s_held.Add(k); }
            s_pending.Clear();
        }
        internal static void EndFrame()
        {
            foreach (KeyCode k in s_up) s_held.Remove(k);
            s_down.Clear(); s_up.Clear();
            for (int i = 0; i < 3; i++) s_mouseDown[i] = s_mouseUp[i] = false;
        }

        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
        public static bool GetKey(string name) => TryKey(name, out KeyCode k) && GetKey(k);
        public static bool GetKeyDown(string name) => TryKey(name, out KeyCode k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => TryKey(name, out KeyCode k) && GetKeyUp(k);
        /// <summary>
        /// Names are parsed as enum member names, ignoring case, so "A" or "leftshift" work but
        /// Unity's spaced names such as "left shift" do not. An unknown or empty name gives false,
        /// unlike Unity, which throws an ArgumentException for an unknown key name.
        /// </summary>
        static bool TryKey(string name, out KeyCode k)
        {
            k = KeyCode.None;
            if (string.IsNullOrEmpty(name)) return false;
            if (name == "escape") { k = KeyCode.Escape; return true; }
            return Enum.TryParse(name, true, out k);
        }
        public static bool anyKey => s_held.Count > 0;
        public static bool anyKeyDown => s_down.Count > 0;
        /// <summary>
        /// This is always empty, unlike Unity, which returns the characters typed during the frame.
        /// </summary>
        public static string inputString => "";

        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && s_mouse[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && s_mouseDown[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && s_mouseUp[button];
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// This is always zero, unlike Unity, which reports the scroll wheel movement for the
        /// frame.
        /// </summary>
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool mousePresent => false;

        public static int touchCount => s_touches.Length;
        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static Touch GetTouch(int index) => s_touches[index];
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;

        /// <summary>
        /// Any axis name gives 0 here, unlike Unity, which throws an ArgumentException for an axis
        /// that is not set up in the input manager.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        /// <summary>
        /// Every button name gives false, and an unknown name does not throw the ArgumentException
        /// that Unity raises.
        /// </summary>
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        /// <summary>
        /// This does nothing here, unlike Unity, which resets all axes and buttons to zero.
        /// </summary>
        public static void ResetInputAxes() { }
        public static Vector3 acceleration => Vector3.zero;
        /// <summary>
        /// This is fixed at LandscapeLeft, whereas Unity reports the device's actual physical
        /// orientation.
        /// </summary>
        public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static string compositionString => "";
        public static Vector2 compositionCursorPos { get; set; }
        public static bool imeIsSelected => false;
        public static bool backButtonLeavesApp { get; set; }
        public static bool compensateSensors { get; set; }
    }
}
