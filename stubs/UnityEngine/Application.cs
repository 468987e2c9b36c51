// Stand-in for the engine's Application, SceneManager, PlayerPrefs, JsonUtility, Screen, Cursor and
// settings classes. Paths come from the player's options; nothing here is fixed to a machine.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Application
    {
        static string data = Path.GetFullPath("data"), save = Path.GetFullPath("save");
        /// <summary>Set by the player's --data and --save options.</summary>
        public static void SetPaths(string data_dir, string save_dir)
        {
            data = Path.GetFullPath(data_dir).Replace('\\', '/').TrimEnd('/');
            save = Path.GetFullPath(save_dir).Replace('\\', '/').TrimEnd('/');
            Directory.CreateDirectory(save);
            PlayerPrefs.Load();
        }
        public static string dataPath => data;
        public static string streamingAssetsPath => data + "/StreamingAssets";
        public static string persistentDataPath => save;
        public static string temporaryCachePath => save + "/cache";
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed here; the engine reads the version from the project's settings.
        /// </summary>
        public static string version => "1.0";
        public static string productName => "game";
        public static string unityVersion => "stand-in";
        public static bool isEditor => false;
        public static bool isFocused => true;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static void Quit() { Engine.QuitRequested = true; Engine.Write("application quit"); }
        /// <summary>
        /// The exit code is ignored here.
        /// </summary>
        public static void Quit(int exitCode) => Quit();
        public static void OpenURL(string url) => Debug.Log("open url: " + url);
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor, OSXEditor, Switch }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    /// <summary>Kept in a JSON file in the save folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string FilePath => Application.persistentDataPath + "/playerprefs.json";
        internal static void Load() =>
            values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
        /// <summary>
        /// Each set writes the file at once here, where the engine writes only on Save or at quit.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) ? System.Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) ? System.Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) ? v.ToString() : defaultValue;
    }

    /// <summary>Hands on to Newtonsoft.Json, with the engine's rule of public and [SerializeField] fields.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldResolver() };
        class FieldResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<System.Reflection.MemberInfo>();
                foreach (var f in objectType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                    if ((f.IsPublic || Attribute.IsDefined(f, typeof(SerializeField))) && !f.IsNotSerialized) list.Add(f);
                return list;
            }
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms); p.Readable = p.Writable = true; return p;
            }
        }
        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, settings);
        public static void FromJsonOverwrite(string json, object target) => JsonConvert.PopulateObject(json, target, settings);
    }

    public struct Resolution
    {
        public int width, height;
        public int refreshRate;
        public RefreshRate refreshRateRatio => new RefreshRate { numerator = (uint)refreshRate, denominator = 1 };
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }
    public struct RefreshRate { public uint numerator, denominator; public double value => (double)numerator / denominator; }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    /// <summary>A display is a device, not rebuilt: one 1920x1080 monitor whose modes are a plain list.</summary>
    public static class Screen
    {
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1280, height = 800, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen { get => fullScreenMode != FullScreenMode.Windowed; set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        public static float dpi => 96f;
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        /// <summary>
        /// The refresh rate is ignored here.
        /// </summary>
        public static void SetResolution(int w, int h, FullScreenMode mode, int refresh = 0) { width = w; height = h; fullScreenMode = mode; }
        public static void SetResolution(int w, int h, bool full, int refresh = 0) => SetResolution(w, h, full ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        internal static void Reset() { width = 1920; height = 1080; fullScreenMode = FullScreenMode.FullScreenWindow; }
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static Texture2D texture { get; private set; }
        public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) => texture = tex;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        public static int GetQualityLevel() => 0;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int index;
        public string name => Engine.SceneName(index);
        public int buildIndex => index;
        public bool isLoaded => true;
        public bool IsValid() => index >= 0;
    }
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded() => sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        public static int sceneCountInBuildSettings => Engine.SceneCount;
        public static int sceneCount => 1;
        public static Scene GetActiveScene() => new Scene { index = Engine.ActiveSceneIndex };
        /// <summary>
        /// The mode is ignored here, so Additive loads go the same way as Single ones.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(Engine.SceneIndex(sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(sceneBuildIndex, "#" + sceneBuildIndex);
        static void LoadScene(int index, string label)
        {
            if (!Engine.RequestScene(index))
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings");
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadAsync(Engine.SceneIndex(sceneName), sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadAsync(sceneBuildIndex, "#" + sceneBuildIndex);
        static AsyncOperation LoadAsync(int index, string label)
        {
            AsyncOperation op = new AsyncOperation();
            op.work = () => { if (!op.allowSceneActivation) return false; LoadScene(index, label); return true; };
            Engine.Track(op);
            return op;
        }
    }
}
