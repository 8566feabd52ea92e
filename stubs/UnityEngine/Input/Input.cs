// Stands in for UnityEngine.Input (keyboard, mouse, touches, axes): the host sets what the player presses; a press or release
// counts as "Down"/"Up" on the frame after it is set.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Tab=9, Space=32, F=102, G=103, LeftShift=304 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum CursorLockMode { None = 0, Locked = 1 }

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
        public static void SetMouseButton(int button, bool down) { Set("mouse:" + button, down); }
        public static void SetKey(string name, bool down) { Set("key:" + name, down); }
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

        private static bool Held(string id) { State s; return buttons.TryGetValue(id, out s) && s.held; }
        private static bool Down(string id) { State s; return buttons.TryGetValue(id, out s) && s.held && s.changedFrame == Time.frameCount; }
        private static bool Up(string id) { State s; return buttons.TryGetValue(id, out s) && !s.held && s.changedFrame == Time.frameCount; }

        public static bool GetKeyDown(KeyCode key) { return Down("key:" + key); }
        /// <summary>
        /// The name is looked up as given, so "space" and KeyCode.Space are separate keys here and
        /// an unknown name gives false, while Unity treats both as one key and throws on unknown
        /// names.
        /// </summary>
        public static bool GetKeyDown(string name) { return Down("key:" + name); }
        public static bool GetMouseButton(int button) { return Held("mouse:" + button); }
        public static bool GetMouseButtonDown(int button) { return Down("mouse:" + button); }
        public static bool GetMouseButtonUp(int button) { return Up("mouse:" + button); }
        /// <summary>
        /// Returns the last set value unsmoothed, and 0 for unknown names; Unity smooths keyboard
        /// axes by sensitivity and gravity and throws for undefined axes.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= currentTouches.Length) throw new System.ArgumentException("Index out of bounds.");
            return currentTouches[index];
        }
    }
}
