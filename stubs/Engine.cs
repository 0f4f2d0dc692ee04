// Stand-in for the Unity engine: Time, Input, Debug, Application, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { Space, Escape, Alpha1, Alpha2, Alpha3, Alpha4, E, F, Q, R, T, U, Y, LeftShift, Mouse0, Mouse1 }

    // What is pressed in the current frame, set by UnityHost.Press.
    public static class Input
    {
        internal static HashSet<string> keys = new HashSet<string>();
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key.ToString());
        public static bool GetKeyDown(string name)
        {
            foreach (var k in keys) if (string.Equals(k, name, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }
        public static bool GetMouseButtonDown(int button) => keys.Contains("Mouse" + button);
        /// <summary>
        /// Checks the same key as GetMouseButtonDown, so it is true only in the frame the press is
        /// given, while Unity's stays true for as long as the button is held.
        /// </summary>
        public static bool GetMouseButton(int button) => keys.Contains("Mouse" + button);
        public static bool GetMouseButtonUp(int button) => keys.Contains("Mouse" + button + "Up");
        /// <summary>
        /// Jumps straight to -1, 0 or 1 and gives 0 for any other axis name, while Unity ramps
        /// keyboard axes over several frames and throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? Axis("Right", "Left") : axisName == "Vertical" ? Axis("Up", "Down") : 0f;
        static float Axis(string plus, string minus) => (keys.Contains(plus) ? 1f : 0f) - (keys.Contains(minus) ? 1f : 0f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetFloat(string key, float value) => values[key] = value;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => World.resources.TryGetValue(path, out var o) ? o as T : null;
    }
}
