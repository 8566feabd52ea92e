// Stands in for UnityEngine.Input (keyboard, mouse, touches, axes): the host sets what the player presses; a press or release
// counts as "Down"/"Up" on the frame after it is set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None=0, Backspace=8, Tab=9, Clear=12, Return=13, Pause=19, Escape=27, Space=32, Alpha0=48, Alpha1=49, Alpha2=50, Alpha3=51, Alpha4=52, Alpha5=53, Alpha6=54, Alpha7=55, Alpha8=56, Alpha9=57, A=97, B=98, C=99, D=100, E=101, F=102, G=103, H=104, I=105, J=106, K=107, L=108, M=109, N=110, O=111, P=112, Q=113, R=114, S=115, T=116, U=117, V=118, W=119, X=120, Y=121, Z=122, Delete=127, UpArrow=273, DownArrow=274, RightArrow=275, LeftArrow=276, Insert=277, Home=278, End=279, PageUp=280, PageDown=281, F1=282, F2=283, F3=284, F4=285, F5=286, F6=287, F7=288, F8=289, F9=290, F10=291, F11=292, F12=293, RightShift=303, LeftShift=304, RightControl=305, LeftControl=306, RightAlt=307, LeftAlt=308, Mouse0=323, Mouse1=324, Mouse2=325 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Input
    {
        private class State
        {
            public bool held;
            public int changedFrame = -1;
        }

        private static readonly Dictionary<string, State> buttons = new Dictionary<string, State>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }

        // --- host side: what the player does ---
        public static void SetKey(KeyCode key, bool down) { Set("key:" + key, down); }
        public static void SetKey(string name, bool down) { Set("key:" + Key(name), down); }
        public static void SetMouseButton(int button, bool down) { Set("mouse:" + button, down); }
        public static void SetButton(string buttonName, bool down) { Set("button:" + buttonName, down); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetTouches(params Touch[] value) { currentTouches = value == null ? new Touch[0] : (Touch[])value.Clone(); }
        public static void ResetInputAxes()
        {
            buttons.Clear();
            axes.Clear();
            currentTouches = new Touch[0];
        }

        private static void Set(string id, bool down)
        {
            State s;
            if (!buttons.TryGetValue(id, out s)) buttons[id] = s = new State();
            if (s.held == down) return;
            s.held = down;
            s.changedFrame = Time.frameCount + 1;
        }

        private static string Key(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "escape": return KeyCode.Escape.ToString();
                case "space": return KeyCode.Space.ToString();
                case "tab": return KeyCode.Tab.ToString();
                case "return": case "enter": return KeyCode.Return.ToString();
                case "backspace": return KeyCode.Backspace.ToString();
                case "up": return KeyCode.UpArrow.ToString();
                case "down": return KeyCode.DownArrow.ToString();
                case "left": return KeyCode.LeftArrow.ToString();
                case "right": return KeyCode.RightArrow.ToString();
                default: return name.Length == 1 ? name.ToUpperInvariant() : name;
            }
        }

        private static bool Held(string id) { State s; return buttons.TryGetValue(id, out s) && s.held; }
        private static bool Down(string id) { State s; return buttons.TryGetValue(id, out s) && s.held && s.changedFrame == Time.frameCount; }
        private static bool Up(string id) { State s; return buttons.TryGetValue(id, out s) && !s.held && s.changedFrame == Time.frameCount; }

        public static bool GetKeyDown(KeyCode key) { return Down("key:" + key); }
        public static bool GetKeyDown(string name) { return Down("key:" + Key(name)); }
        public static bool GetMouseButton(int button) { return Held("mouse:" + button); }
        public static bool GetMouseButtonDown(int button) { return Down("mouse:" + button); }
        public static bool GetMouseButtonUp(int button) { return Up("mouse:" + button); }
        public static bool GetButtonDown(string buttonName) { return Down("button:" + buttonName); }
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= currentTouches.Length) throw new System.ArgumentException("Index out of bounds.");
            return currentTouches[index];
        }
    }
}
