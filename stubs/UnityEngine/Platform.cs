// Plain stand-in for the Unity engine's API (Unity cannot be had here): application settings,
// preferences, JSON, input, the console and the inspector attributes. Input is a device that the
// host works: SetAxis sets an axis, Hold and Release a button. Saved files go to the folder that
// the environment variable PERSISTENT_DATA_PATH names, else to the working folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Directory.GetCurrentDirectory() : path;
            }
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, unlike Unity's PlayerPrefs, which persist between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) => s_Ints[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => s_Ints.GetValueOrDefault(key, defaultValue);
    }

    // The public fields of serializable types, with their arrays and lists.
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also writes public properties that have setters and skips private
        /// [SerializeField] fields, while Unity's JsonUtility takes serialized fields only.
        /// </summary>
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_Options);
    }

    public static class Input
    {
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_Held = new HashSet<string>(), s_Down = new HashSet<string>(), s_Up = new HashSet<string>();

        /// <summary>
        /// An axis never set reads 0 here; Unity throws for an axis that is not defined in the
        /// input settings.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.GetValueOrDefault(axisName);
        public static bool GetButton(string buttonName) => s_Held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => s_Down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => s_Up.Contains(buttonName);

        public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;

        public static void Hold(string buttonName)
        {
            if (s_Held.Add(buttonName)) s_Down.Add(buttonName);
        }

        public static void Release(string buttonName)
        {
            if (s_Held.Remove(buttonName)) s_Up.Add(buttonName);
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
        }

        internal static void Reset()
        {
            s_Axes.Clear();
            s_Held.Clear();
            EndFrame();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
