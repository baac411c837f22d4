// Stand-in for the ControlFreak2 touch-input library, reading the engine stand-in's keyboard and axes. This file: CF2Input.
using System;
using UnityEngine;

namespace ControlFreak2
{
    /// <summary>The library's input: with no touch controls here, it is the engine's keys, mouse buttons and axes.</summary>
    public static class CF2Input
    {
        public static bool GetKey(KeyCode keyCode) { return Input.GetKey(keyCode); }
        public static bool GetKeyDown(KeyCode keyCode) { return Input.GetKeyDown(keyCode); }
        public static bool GetKeyUp(KeyCode keyCode) { return Input.GetKeyUp(keyCode); }

        /// <summary>By the engine's key name: "1" is Alpha1, "a" is A, "space", "return", "left shift", "mouse 0"...</summary>
        [Obsolete("Use GetKeyDown(KeyCode)")]
        public static bool GetKeyDown(string keyName)
        {
            KeyCode k;
            return KeyFromName(keyName, out k) && Input.GetKeyDown(k);
        }

        public static bool GetMouseButton(int mouseButton) { return Input.GetMouseButton(mouseButton); }
        public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
        public static float GetAxisRaw(string axisName) { return Input.GetAxisRaw(axisName); }
        public static Vector3 mousePosition { get { return Input.mousePosition; } }

        static bool KeyFromName(string name, out KeyCode key)
        {
            key = KeyCode.None;
            if (string.IsNullOrEmpty(name)) return false;
            string n = name.Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') { key = KeyCode.Alpha0 + (n[0] - '0'); return true; }
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') { key = KeyCode.A + (n[0] - 'a'); return true; }
            switch (n)
            {
                case "space": key = KeyCode.Space; return true;
                case "return": key = KeyCode.Return; return true;
                case "tab": key = KeyCode.Tab; return true;
                case "escape": key = KeyCode.Escape; return true;
                case "backspace": key = KeyCode.Backspace; return true;
                case "up": key = KeyCode.UpArrow; return true;
                case "down": key = KeyCode.DownArrow; return true;
                case "left": key = KeyCode.LeftArrow; return true;
                case "right": key = KeyCode.RightArrow; return true;
                case "left shift": key = KeyCode.LeftShift; return true;
                case "left ctrl": key = KeyCode.LeftControl; return true;
                case "mouse 0": key = KeyCode.Mouse0; return true;
                case "mouse 1": key = KeyCode.Mouse1; return true;
                case "mouse 2": key = KeyCode.Mouse2; return true;
            }
            // Names outside this short list, such as "f1" or "right shift", give false here.
            // Unity's own Input.GetKeyDown(string) knows those names, and it throws on a name it
            // does not know.
            return false;
        }
    }
}
