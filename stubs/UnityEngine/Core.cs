/*
 * Stand-in for the Unity engine's static services: Time, Input, Screen, Application,
 * PlayerPrefs (kept in a file under the persistent data path), Debug, QualitySettings,
 * LayerMask, the inspector attributes and the enums the game names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_LevelLoadTime;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This is the sum of the frame times passed to Advance, not a wall clock as in Unity, so
        /// it only moves when a frame is advanced.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return EngineHost.FrameCount; } }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>The mouse and keys, set by the Player's commands through the Set members.</summary>
    public static class Input
    {
        private static bool held, down, up, pendingDown, pendingUp;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount { get { return 0; } }
        public static bool touchSupported { get { return false; } }
        public static bool anyKeyDown { get { return down || keysDown.Count > 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }

        /// <summary>
        /// Only button 0 is tracked here, so the right and middle buttons always read false; Unity
        /// reports each button.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        /// <summary>
        /// Only keys given to PressKey count here. KeyCode.Mouse0 and Mouse1 never reflect the
        /// mouse buttons, unlike in Unity.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// This is always false in this stub; Unity returns true in the frame a key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
        /// <summary>
        /// A pressed key is held for the one frame after PressKey only, so this is the same as
        /// GetKeyDown here. Unity's GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>Moves the mouse (screen pixels).</summary>
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        /// <summary>Presses or releases the left button from the next frame on.</summary>
        public static void SetMouseButton(bool pressed)
        {
            if (pressed) pendingDown = true;
            else pendingUp = true;
        }
        /// <summary>Presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        internal static void BeginFrame()
        {
            down = false;
            up = false;
            if (pendingDown && !held)
            {
                down = true;
                held = true;
                pendingDown = false;
            }
            else if (pendingUp && held)
            {
                up = true;
                held = false;
                pendingUp = false;
            }
            else
            {
                pendingDown = false;
                pendingUp = false;
            }
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void Reset()
        {
            held = down = up = pendingDown = pendingUp = false;
            keysDown.Clear();
            pendingKeys.Clear();
        }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get; set; } = 2048;
        public static int height { get; set; } = 1536;
        public static float dpi { get; set; } = 264f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; } = true;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    public static class Application
    {
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return EngineHost.StreamingAssetsPath; } }
        public static string dataPath { get { return EngineHost.DataPath; } }
        public static string temporaryCachePath { get { return EngineHost.TemporaryCachePath; } }
        public static SystemLanguage systemLanguage { get { return EngineHost.Language; } }
        public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }
        /// <summary>
        /// The platform is fixed at Android here, and isEditor, isMobilePlatform and unityVersion
        /// are fixed values as well, whatever machine runs the code; Unity reports the player
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static string productName { get; set; } = "Palace Pets";
        public static string companyName { get; set; } = "";
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "";
        public static string bundleIdentifier { get { return identifier; } }
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }

        /// <summary>
        /// The URL is only printed through the host; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.Print("url", "open " + url); }

        public static void Quit()
        {
            // This only prints and raises the host's flag; Unity closes the player.
            EngineHost.Print("app", "quit");
            EngineHost.QuitRequested = true;
        }
    }

    /// <summary>Key/value preferences, kept in PlayerPrefs.txt under the persistent data path.</summary>
    public sealed class PlayerPrefs
    {
        private PlayerPrefs() { }

        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath) Load();
                return values;
            }
        }

        private static void Load()
        {
            values = new Dictionary<string, object>();
            loadedFrom = FilePath;
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Uri.UnescapeDataString(parts[1]), raw = Uri.UnescapeDataString(parts[2]);
                switch (parts[0])
                {
                    case "i": values[key] = int.Parse(raw, CultureInfo.InvariantCulture); break;
                    case "f": values[key] = float.Parse(raw, CultureInfo.InvariantCulture); break;
                    default: values[key] = raw; break;
                }
            }
        }

        /// <summary>
        /// Preferences reach the file only through this call. Unity also writes them to disk when
        /// the application quits, and Quit in this stub does not save.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        /// <summary>Drops the cached values so the next read loads the file again.</summary>
        public static void Reload() { values = null; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        private static void Write(string kind, object message)
        {
            // Plain Log calls are dropped unless the host's LogDebug is set, while warnings,
            // errors, asserts and exceptions always print. Unity writes every level to the log.
            if (EngineHost.LogDebug || kind != "log") EngineHost.Print(kind, message == null ? "Null" : message.ToString());
        }

        public static void Log(object message) { Write("log", message); }
        public static void Log(object message, Object context) { Write("log", message); }
        public static void LogFormat(string format, params object[] args) { Write("log", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("warning", message); }
        public static void LogWarning(object message, Object context) { Write("warning", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("warning", string.Format(format, args)); }
        public static void LogError(object message) { Write("error", message); }
        public static void LogError(object message, Object context) { Write("error", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("error", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("exception", exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
        public static void Break() { }
        public static void Assert(bool condition, object message = null) { if (!condition) Write("assert", message); }
    }

    /// <summary>Editor-only drawing helpers: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
    }

    [Serializable]
    public struct LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Pet", "Treat", "Accessory", "Tool", "Soap", "Eyes" };

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        public static int NameToLayer(string layerName) { return names.IndexOf(layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}
