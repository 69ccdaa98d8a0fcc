// Stand-in for the Unity engine's static services (see Object.cs): assets, the application, input,
// time, random numbers and the log. The host registers assets, sets the data folder and the input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object> dicAssets = new Dictionary<string, Object>();

        /// <summary>
        /// The host's side: makes an asset loadable under that path.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            dicAssets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object obj;
            return dicAssets.TryGetValue(path, out obj) ? obj as T : null;
        }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }

        /// <summary>
        /// The folder for the player's saved data; the host may set it.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GamePlayer");
    }

    public enum KeyCode
    {
        None,
        Space,
        A,
        E,
        R,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    /// <summary>
    /// The host sets keys, mouse buttons and the mouse position; GetKeyDown, GetMouseButtonDown and
    /// GetMouseButtonUp tell what changed since the previous frame.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> hsKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> hsKeysLast = new HashSet<KeyCode>();
        static bool[] bzButtons = new bool[3];
        static bool[] bzButtonsLast = new bool[3];

        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool bDown)
        {
            if (bDown)
                hsKeys.Add(key);
            else
                hsKeys.Remove(key);
        }

        public static void SetMouseButton(int button, bool bDown)
        {
            bzButtons[button] = bDown;
        }

        public static bool GetKey(KeyCode key) { return hsKeys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return hsKeys.Contains(key) && !hsKeysLast.Contains(key); }
        public static bool GetMouseButton(int button) { return bzButtons[button]; }
        public static bool GetMouseButtonDown(int button) { return bzButtons[button] && !bzButtonsLast[button]; }
        public static bool GetMouseButtonUp(int button) { return !bzButtons[button] && bzButtonsLast[button]; }

        internal static void EndFrame()
        {
            hsKeysLast = new HashSet<KeyCode>(hsKeys);
            bzButtonsLast = (bool[])bzButtons.Clone();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return minInclusive >= maxExclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }
}
