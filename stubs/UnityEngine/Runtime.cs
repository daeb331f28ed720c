// Stand-in for Unity's Time, Random, Debug, Application, Screen, PlayerPrefs and Resources, and the assets
// Resources gives (TextAsset read from Resources/ beside the program, blank placeholder Sprites one unit square,
// blank hero prefabs with a SpriteRenderer and an Animator; AudioClip, a blank clip).
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine._time; } }
        public static float deltaTime { get { return Engine._deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Random
    {
        static System.Random _random = new System.Random();
        /// <summary>
        /// A seed gives System.Random's sequence, so the numbers differ from those Unity's own
        /// generator gives for the same seed.
        /// </summary>
        public static void InitState(int seed) { _random = new System.Random(seed); }
        /// <summary>0 to 1 inclusive.</summary>
        public static float value { get { return (float)(_random.Next(0, (1 << 24) + 1) / (double)(1 << 24)); } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        /// <summary>min inclusive, max exclusive.</summary>
        public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message)
        {
            // Besides being written to standard error, each error message is kept in
            // Engine.Errors, which Unity's Debug does not do.
            Engine.Errors.Add(Convert.ToString(message));
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        /// <summary>GAME_DATA_PATH if set (read at each access), else ./save.</summary>
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "save") : env;
            }
        }

        /// <summary>Loads the registered scene at the end of the current frame.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.LoadLater(name, op);
            return op;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 here, whereas Unity reports the real screen or window
        /// size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath, written on each Set.</summary>
    public static class PlayerPrefs
    {
        static string _path;
        static Dictionary<string, object> _data;

        static Dictionary<string, object> Data
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_data != null && path == _path) return _data;
                _path = path;
                _data = new Dictionary<string, object>();
                if (File.Exists(path))
                {
                    JsonData json = JsonMapper.ToObject(File.ReadAllText(path));
                    foreach (string key in json.Keys)
                    {
                        JsonData v = json[key];
                        if (v.IsInt) _data[key] = (int)v;
                        else if (v.IsLong) _data[key] = (int)(long)v;
                        else if (v.IsDouble) _data[key] = (float)(double)v;
                        else if (v.IsString) _data[key] = (string)v;
                    }
                }
                return _data;
            }
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Data.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonMapper.ToJson(_data));
        }

        internal static void Forget() { _data = null; _path = null; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        /// <summary>TextAsset: Resources/path.json or .txt beside the program (null if neither); Sprite: a blank
        /// placeholder named path; GameObject under Heroes/: a blank prefab with SpriteRenderer and Animator.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                foreach (string ext in new[] { ".json", ".txt" })
                    if (File.Exists(basePath + ext))
                        return new TextAsset(File.ReadAllText(basePath + ext)) { name = Path.GetFileName(path) } as T;
                return null;
            }
            Object cached;
            string key = typeof(T).Name + ":" + path;
            if (_cache.TryGetValue(key, out cached)) return (T)cached;
            Object made = null;
            if (typeof(T) == typeof(Sprite)) made = new Sprite { name = path };
            else if (typeof(T) == typeof(GameObject) && path.StartsWith("Heroes/"))
            {
                var go = new GameObject(path.Substring("Heroes/".Length));
                go.AddComponent<SpriteRenderer>().sprite = Load<Sprite>(path);
                go.AddComponent<Animator>();
                made = Engine.MakePrefab(go);
            }
            if (made != null) _cache[key] = made;
            return made as T;
        }
    }

    public class TextAsset : Object
    {
        readonly string _text;
        public TextAsset(string text) { _text = text; }
        public string text { get { return _text; } }
    }

    /// <summary>A blank placeholder: one unit square.</summary>
    public sealed class Sprite : Object { }

    public sealed class AudioClip : Object { }
}
