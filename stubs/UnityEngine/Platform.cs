// Stand-in for the Unity engine's platform services (UnityEngine.Debug, Application, PlayerPrefs,
// SystemInfo, Resources, Screen, Input): paths and settings from the environment, preferences in a
// file, input state that the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    public static class Application
    {
        /// <summary>The package zip: env UNITY_DATA_PATH, else game.zip beside the running program.</summary>
        public static string dataPath
        {
            get { return Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "game.zip"); }
        }
        /// <summary>A folder: env UNITY_PERSISTENT_DATA_PATH, else one under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hexbattle");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
    }

    /// <summary>Kept in prefs.json under persistentDataPath, written at every change.</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                string file = FilePath;
                if (loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
        }
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }
        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }
        /// <summary>A new start of the program reads the file again.</summary>
        internal static void Reload()
        {
            loadedFrom = null;
        }
    }

    public static class SystemInfo
    {
        /// <summary>Stable for the machine: a hash of its name and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    /// <summary>Serves what the host registered (prefabs); art that nothing registered is a blank placeholder.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) { registered[path] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object o;
            if (registered.TryGetValue(path, out o) && type.IsInstanceOfType(o))
            {
                return o;
            }
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Material))
            {
                o = (Object)Activator.CreateInstance(type);
                o.name = path;
                return o;
            }
            return null;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>Mouse state that the host sets; a release or a turn of the wheel lasts one frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        static bool held, up;
        static float wheel;

        public static void SetMouse(Vector3 position, bool pressed, bool released)
        {
            mousePosition = position;
            up = released;
            held = pressed || (held && !released);
        }
        public static void SetWheel(float delta)
        {
            wheel = delta;
        }
        internal static void EndFrame()
        {
            up = false;
            wheel = 0f;
        }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? wheel : 0f; }
    }
}
