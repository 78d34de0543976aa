// Stand-in for Unity's Application, Time, Debug, Screen, SystemInfo, Handheld, PlayerPrefs and Caching.
// Folders come from EngineHost.Configure; PlayerPrefs persist to a file in persistentDataPath; Debug writes to
// standard error with its level. No device exists: vibration, screen and device queries do nothing or answer defaults.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18,
    }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        internal static string s_dataPath = Path.GetFullPath("Assets");
        internal static string s_streamingAssetsPath = Path.Combine(Path.GetFullPath("Assets"), "StreamingAssets");
        internal static string s_persistentDataPath = Path.GetFullPath("persistent");
        internal static bool s_quitRequested;
        internal static int s_mainThread;

        public static string dataPath => s_dataPath;
        public static string streamingAssetsPath => s_streamingAssetsPath;
        public static string persistentDataPath => s_persistentDataPath;
        public static string temporaryCachePath => Path.Combine(s_persistentDataPath, "cache");
        /// <summary>
        /// The setters on platform, version, identifier, productName, companyName,
        /// internetReachability and systemLanguage exist only in this stub; in Unity these
        /// properties are read-only and come from the build or the device.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isFocused => true;
        public static string version { get; set; } = "1.0.0";
        public static string unityVersion => "2017.4.0f1";
        public static string identifier { get; set; } = "com.example.game";
        public static string bundleIdentifier => identifier;
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";
        public static string installerName => "";
        /// <summary>
        /// Setting this changes nothing here: Time always steps 1/30 s per frame, where Unity paces
        /// frames by it.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; } = true;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Korean;
        public static bool genuine => true;
        public static bool genuineCheckAvailable => false;
        public static string absoluteURL => "";
        public static string cloudProjectId => "";

        /// <summary>Asks the start to end: OnApplicationQuit goes to every behaviour; the start reads EngineHost.QuitRequested.</summary>
        public static void Quit()
        {
            s_quitRequested = true;
            quitting?.Invoke();
            Engine.Quit();
        }
        /// <summary>
        /// The exit code is ignored and this does the same as Quit(), unlike Unity, which hands it
        /// to the process.
        /// </summary>
        public static void Quit(int exitCode) => Quit();
        /// <summary>No browser exists: the address is only logged.</summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        /// <summary>
        /// Answers true for any name, even one with no scene behind it, where Unity answers false
        /// for a scene it cannot load.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) => true;
        public static bool HasUserAuthorization(UserAuthorization mode) => false;
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { AsyncOperation op = new AsyncOperation(); op.Finish(); return op; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            // As in Unity: logMessageReceived only for messages of the main thread (the one running frames).
            try
            {
                if (s_mainThread == 0 || s_mainThread == System.Threading.Thread.CurrentThread.ManagedThreadId)
                    logMessageReceived?.Invoke(condition, stackTrace, type);
                logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            }
            catch (Exception) { }
        }
    }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public static class Time
    {
        internal const float Step = 1f / 30f;
        static float s_time, s_unscaled, s_realtime, s_delta = Step;
        static int s_frame;
        internal static float s_levelLoadTime;
        public static float time => s_time;
        /// <summary>
        /// Unity measures deltaTime from the real frame time (capped by maximumDeltaTime); here it
        /// is always Step times timeScale, and maximumDeltaTime is never read.
        /// </summary>
        public static float deltaTime => s_delta;
        public static float unscaledTime => s_unscaled;
        public static float unscaledDeltaTime => Step;
        public static float smoothDeltaTime => s_delta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Unity's fixedTime advances in fixedDeltaTime steps; here it simply equals time.
        /// </summary>
        public static float fixedTime => s_time;
        public static float fixedUnscaledTime => s_unscaled;
        public static float maximumDeltaTime { get; set; } = 0.333f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Counts frames times Step, not the wall clock Unity uses, so it runs slower or faster
        /// than real time depending on how fast frames are driven.
        /// </summary>
        public static float realtimeSinceStartup => s_realtime;
        public static float timeSinceLevelLoad => s_time - s_levelLoadTime;
        public static int frameCount => s_frame;
        public static int renderedFrameCount => s_frame;
        public static int captureFramerate { get; set; }

        /// <summary>
        /// Each call is one frame of exactly 1/30 s: with timeScale 0.5, deltaTime is about 0.0167
        /// and time grows by that, while unscaledTime and realtimeSinceStartup still grow by about
        /// 0.0333.
        /// </summary>
        internal static void Advance()
        {
            s_frame++;
            s_delta = Step * timeScale;
            s_time += s_delta;
            s_unscaled += Step;
            s_realtime += Step;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static bool developerConsoleVisible { get; set; }

        /// <summary>
        /// The context object is ignored and listeners get an empty stack trace, where Unity
        /// usually passes the call stack of the log call.
        /// </summary>
        static void Write(LogType type, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            string level = type == LogType.Log ? "Log" : type.ToString();
            try { Console.Error.WriteLine("[" + level + "] " + text); } catch (Exception) { }
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void Log(object message, Object context) => Write(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args), context);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), context);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args), context);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            string text = exception == null ? "Null" : exception.ToString();
            try { Console.Error.WriteLine("[Exception] " + text); } catch (Exception) { }
            Application.RaiseLog(exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message, exception?.StackTrace ?? "", LogType.Exception);
        }
        public static void LogAssertion(object message) => Write(LogType.Assert, message, null);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message, context); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), null); }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
        // Lines and rays are drawing: nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    /// <summary>No screen exists: a fixed 1280x720 landscape size that SetResolution changes.</summary>
    public static class Screen
    {
        static int s_w = 1280, s_h = 720;
        public static int width => s_w;
        public static int height => s_h;
        public static float dpi => 320f;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = s_w, height = s_h, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static Rect safeArea => new Rect(0, 0, s_w, s_h);
        public static bool showCursor { get; set; }
        public static void SetResolution(int width, int height, bool fullscreen) { s_w = width; s_h = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
        /// <summary>
        /// The mode is dropped: fullScreen and fullScreenMode stay as they were, unlike Unity,
        /// which applies the given mode.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode mode) { s_w = width; s_h = height; }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16, ARGBInt = 17, RGInt = 18, RInt = 19, BGRA32 = 20 }

    /// <summary>No device exists: fixed, plain answers.</summary>
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "00000000000000000000000000000000";
        public static string deviceName => "StandIn";
        public static string deviceModel => "StandIn";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => "Android OS 8.0.0 / API-26";
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static string graphicsDeviceName => "None";
        public static string graphicsDeviceVendor => "None";
        public static string graphicsDeviceVersion => "None";
        public static int graphicsDeviceID => 0;
        public static int graphicsShaderLevel => 30;
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => "StandIn";
        public static int processorFrequency => 0;
        public static bool supportsImageEffects => false;
        public static bool supportsShadows => false;
        public static bool supportsVibration => false;
        public static bool supportsGyroscope => false;
        public static bool supportsAccelerometer => false;
        public static bool supportsLocationService => false;
        public static int maxTextureSize => 4096;
        public static float batteryLevel => 1f;
        public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
        /// <summary>
        /// Every format answers false, where Unity reports what the device really supports.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => false;
        public static bool SupportsTextureFormat(TextureFormat format) => false;
    }
    public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }

    /// <summary>No device exists: vibration and movies do nothing.</summary>
    public static class Handheld
    {
        public static void Vibrate() { }
        public static bool use32BitDisplayBuffer { get; set; }
        public static void SetActivityIndicatorStyle(int style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static int GetActivityIndicatorStyle() => 0;
        public static bool PlayFullScreenMovie(string path) => false;
        public static bool PlayFullScreenMovie(string path, Color bgColor) => false;
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) => false;
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) => false;
    }
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    /// <summary>PlayerPrefs: kept in memory and written to persistentDataPath/PlayerPrefs.txt on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Reset() { s_values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length < 3) continue;
                            string key = Unescape(p[1]), val = Unescape(p[2]);
                            if (p[0] == "i" && int.TryParse(val, out int i)) s_values[key] = i;
                            else if (p[0] == "f" && float.TryParse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f)) s_values[key] = f;
                            else if (p[0] == "s") s_values[key] = val;
                        }
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
                return s_values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else b.Append(s[i]);
            }
            return b.ToString();
        }

        public static void Save()
        {
            if (s_values == null) return;
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                StringBuilder b = new StringBuilder();
                foreach (KeyValuePair<string, object> kv in s_values)
                {
                    string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string val = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                    b.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(val)).Append('\n');
                }
                File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot write " + FilePath + ": " + e.Message); }
        }

        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    /// <summary>Asset bundle cache: bundles are folders read in place, so everything counts as cached and nothing is stored.</summary>
    public static class Caching
    {
        public static bool ready => true;
        public static bool enabled { get; set; } = true;
        public static bool compressionEnabled { get; set; }
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
        public static long spaceFree => long.MaxValue / 2;
        public static long spaceOccupied => 0;
        public static int expirationDelay { get; set; } = 150 * 24 * 3600;
        public static bool CleanCache() => true;
        public static bool ClearCache() => true;
        public static bool ClearCache(int expiration) => true;
        public static bool IsVersionCached(string url, int version) => false;
        public static bool IsVersionCached(string url, Hash128 hash) => false;
        public static bool MarkAsUsed(string url, int version) => false;
        public static bool MarkAsUsed(string url, Hash128 hash) => false;
        public static bool ClearCachedVersion(string assetBundleName, Hash128 hash) => true;
        public static bool ClearAllCachedVersions(string assetBundleName) => true;
        public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash) => true;
    }

    [Serializable]
    public struct Hash128
    {
        readonly string m_text;
        public Hash128(uint u0, uint u1, uint u2, uint u3) { m_text = u0.ToString("x8") + u1.ToString("x8") + u2.ToString("x8") + u3.ToString("x8"); }
        Hash128(string s) { m_text = s; }
        public bool isValid => !string.IsNullOrEmpty(m_text);
        /// <summary>
        /// The text is kept as given and never checked to be hex, and == compares text, so the same
        /// hash spelt in upper and lower case counts as two; Unity parses the digits into numbers.
        /// </summary>
        public static Hash128 Parse(string hashString) => new Hash128(hashString);
        public override string ToString() => m_text ?? "00000000000000000000000000000000";
        public static bool operator ==(Hash128 a, Hash128 b) => a.ToString() == b.ToString();
        public static bool operator !=(Hash128 a, Hash128 b) => !(a == b);
        public override bool Equals(object o) => o is Hash128 h && h == this;
        public override int GetHashCode() => ToString().GetHashCode();
    }
}
