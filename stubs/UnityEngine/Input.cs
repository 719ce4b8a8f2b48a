// A stand-in of Unity's engine, written for this project: input that the host holds. A button,
// axis or key nobody holds reads as not pressed or 0; Down and Up come from the change between frames.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Return, Space, Backslash, LeftShift, LeftControl,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, E, R, T
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> held = new HashSet<string>(), last = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();

        public static Vector3 mousePosition { get; set; }

        // Host side: hold or release a button ("A 1"), a key, or set an axis ("Horizontal 1").
        public static void SetButton(string buttonName, bool pressed)
        {
            if (pressed) held.Add(buttonName);
            else held.Remove(buttonName);
        }

        public static void SetKey(KeyCode key, bool pressed) => SetButton("key " + key, pressed);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void NextFrame()
        {
            down = new HashSet<string>(held.Where(b => !last.Contains(b)));
            up = new HashSet<string>(last.Where(b => !held.Contains(b)));
            last = new HashSet<string>(held);
        }

        internal static void Reset()
        {
            axes.Clear();
            held.Clear();
            last.Clear();
            down.Clear();
            up.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetButton(string buttonName) => last.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetKey(KeyCode key) => GetButton("key " + key);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown("key " + key);
    }
}
