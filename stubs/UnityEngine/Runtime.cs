// Stand-ins for the rest of UnityEngine that the game calls: Time, Debug, Application, PlayerPrefs,
// Resources, JsonUtility, WWW, touch Input, Camera, Animator, audio, particles, sprites, fonts and
// the Inspector attributes. Plain: nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;

        public static float deltaTime { get; internal set; }

        public static float time { get { return Engine.now / 1000000f; } }

        public static int frameCount { get { return Engine.frame; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        /// <summary>
        /// A folder under the user's config folder; XDG_CONFIG_HOME is honoured.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                if (string.IsNullOrEmpty(config))
                    config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
                // Company and product folders are fixed here, unlike Unity, which takes them from
                // the project's player settings.
                string path = Path.Combine(config, "unity3d", "DefaultCompany", "Game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Always LinuxPlayer, unlike Unity, which reports the platform the player runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>
        /// No browser here: the address is printed.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[open] " + url); }

        public static void Quit() { Engine.Quit(); }
    }

    /// <summary>
    /// Kept in a file, prefs, in persistentDataPath.
    /// </summary>
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs"); } }

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, string>();
            return File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]);
        }

        public static bool HasKey(string key) { return Read().ContainsKey(key); }

        public static float GetFloat(string key)
        {
            return Read().TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0f;
        }

        public static void SetFloat(string key, float value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString("R", CultureInfo.InvariantCulture);
            // Written to the file at once, unlike Unity, which keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Resources
    {
        /// <summary>
        /// A Font for dataPath/Resources/path.ttf, else null.
        /// </summary>
        public static Object Load(string path)
        {
            return File.Exists(Path.Combine(Application.dataPath, "Resources", path + ".ttf")) ? new Font { name = path } : null;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // Public properties are filled too, unlike Unity's JsonUtility, which fills fields
            // only.
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    /// <summary>
    /// Reads the file at once, so Dispose has nothing to release.
    /// </summary>
    public class WWW : IDisposable
    {
        public WWW(string url) { bytes = File.ReadAllBytes(url); }

        public void Dispose() { }

        public byte[] bytes { get; }

        public bool isDone { get { return true; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }

        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];

        public static int touchCount { get { return touches.Length; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Engine.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }
    }

    /// <summary>
    /// Keeps the parameters it is given; a trigger reads as a set bool.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> parameters = new Dictionary<int, float>();

        public static int StringToHash(string name)
        {
            int hash = -2128831035;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return hash;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { parameters[id] = value ? 1 : 0; }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { parameters[id] = 1; }

        public bool GetBool(string name) { return GetFloat(name) != 0; }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(StringToHash(name), out float value) ? value : 0;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float level = 1;

        public float volume { get { return level; } set { level = Math.Clamp(value, 0f, 1f); } }

        public void Play() { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public bool flipX;
        public bool flipY;
    }

    public class Font : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(params Type[] types) { }
    }
}
