// Stand-in for the engine's input: a plain replacement so the game's scripts run outside the engine.
// The host presses and releases keys and buttons, and sets axes, the mouse and typed text.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<string> held = new HashSet<string>();
        private static readonly HashSet<string> down = new HashSet<string>();
        private static readonly HashSet<string> up = new HashSet<string>();
        private static readonly HashSet<string> pressing = new HashSet<string>();
        private static readonly HashSet<string> releasing = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        public static string inputString { get; set; } = "";

        /// <summary>The key goes down in the next frame and stays held until released.</summary>
        public static void Press(KeyCode key)
        {
            pressing.Add("key:" + key);
        }

        public static void Release(KeyCode key)
        {
            releasing.Add("key:" + key);
        }

        public static void PressButton(string buttonName)
        {
            pressing.Add("button:" + buttonName);
        }

        public static void ReleaseButton(string buttonName)
        {
            releasing.Add("button:" + buttonName);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (string name in pressing)
            {
                if (held.Add(name))
                {
                    down.Add(name);
                }
            }
            foreach (string name in releasing)
            {
                if (held.Remove(name))
                {
                    up.Add(name);
                }
            }
            pressing.Clear();
            releasing.Clear();
        }

        // Typed text counts for one frame.
        internal static void EndFrame()
        {
            inputString = "";
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            pressing.Clear();
            releasing.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
            inputString = "";
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains("key:" + key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains("key:" + key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains("key:" + key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetButton(string buttonName)
        {
            // A button name that was never pressed gives false here, while Unity throws when the
            // name is not set up in its input settings.
            return held.Contains("button:" + buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return down.Contains("button:" + buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return up.Contains("button:" + buttonName);
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        public static float GetAxis(string axisName)
        {
            float value;
            // An axis that was never set gives 0 here, while Unity throws when the axis is not set
            // up in its input settings.
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
