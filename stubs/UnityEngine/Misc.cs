// Stand-in for the Unity engine: Time, Input, Screen, Application, PlayerPrefs, Debug, Random, Mathf,
// the value types (Vector2, Vector3, Color, Rect, Resolution), GUI, SystemInfo and the attributes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time => (float)Player.now;
        public static float deltaTime => Player.delta;
        public static int frameCount => Player.frame;
        /// <summary>
        /// Counts from this class's first use, not from startup as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, KeypadEnter = 271 }

    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>
        { ["backspace"] = KeyCode.Backspace, ["tab"] = KeyCode.Tab, ["return"] = KeyCode.Return, ["escape"] = KeyCode.Escape, ["space"] = KeyCode.Space, ["enter"] = KeyCode.KeypadEnter };

        static KeyCode? Code(string n) => names.TryGetValue(n.ToLowerInvariant(), out var k) ? k
            : Enum.TryParse<KeyCode>(n, true, out k) && !int.TryParse(n, out _) ? k : (KeyCode?)null;

        // The `key` command: the key is down during the next frame.
        internal static bool Press(string n) { var k = Code(n); if (k != null) pending.Add(k.Value); return k != null; }
        internal static void BeginFrame() { down.Clear(); down.UnionWith(pending); pending.Clear(); }
        internal static void EndFrame() => down.Clear();

        public static bool GetKey(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Same test as GetKey: a pressed key is down for one frame only, so a key can't be held as
        /// in Unity.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// An unknown name gives false here; Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name) => Code(name) is KeyCode k && down.Contains(k);
        /// <summary>
        /// The mouse is never pressed here and always sits at zero.
        /// </summary>
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static bool fullScreen { get; set; }
        /// <summary>
        /// Fixed at 1920x1080, 60 Hz, not read from the display as in Unity.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        /// <summary>
        /// Takes effect at once and is logged; Unity applies it when the frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
            Player.Out.WriteLine("screen: " + width + "x" + height + (fullscreen ? " full screen" : " window"));
        }
    }

    public static class Application
    {
        /// <summary>
        /// Settable here, with a Data folder beside the program as its default; Unity's is
        /// read-only.
        /// </summary>
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");
        public static bool isPlaying => true;
        /// <summary>
        /// Prints the address instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Player.Out.WriteLine("OpenURL: " + url);
        public static void Quit() => Player.ScriptQuit();
        public static void CancelQuit() => Player.cancelQuit = true;
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => Player.LoadAdditive(levelName);
    }

    // Kept in <Application.dataPath>/PlayerPrefs.txt, rewritten on every change.
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> prefs;
        static string file;

        static Dictionary<string, object> Prefs
        {
            get
            {
                var f = Path.Combine(Application.dataPath, "PlayerPrefs.txt");
                if (prefs != null && f == file) return prefs;
                file = f;
                prefs = new Dictionary<string, object>();
                if (File.Exists(f))
                    foreach (var l in File.ReadAllLines(f, Encoding.UTF8))
                    {
                        var p = l.Split('\t');
                        if (p.Length != 3) continue;
                        string k = Unescape(p[1]), v = Unescape(p[2]);
                        prefs[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return prefs;
            }
        }

        internal static void Reload() { lock (gate) prefs = null; }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                else sb.Append(s[i]);
            return sb.ToString();
        }

        static T Get<T>(string key, T def) { lock (gate) return Prefs.TryGetValue(key, out var v) && v is T t ? t : def; }
        /// <summary>
        /// Each change writes the whole file at once, through a temporary file; Unity keeps changes
        /// in memory until Save or quit.
        /// </summary>
        static void Set(string key, object value) { lock (gate) { Prefs[key] = value; Write(); } }
        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Prefs)
                sb.Append(kv.Value is int ? "i" : kv.Value is float ? "f" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t')
                  .Append(Escape(kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file + ".tmp", sb.ToString(), new UTF8Encoding(false));
            File.Move(file + ".tmp", file, true);
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) { lock (gate) return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) if (Prefs.Remove(key)) Write(); }
        public static void DeleteAll() { lock (gate) { Prefs.Clear(); Write(); } }
        public static void Save() { lock (gate) Write(); }
    }

    public static class Debug
    {
        /// <summary>
        /// Goes to standard error with a prefix, not to the Unity console or log file.
        /// </summary>
        static void Write(string prefix, object message) => Console.Error.WriteLine(prefix + message);
        public static void Log(object message) => Write("[log] ", message);
        public static void LogWarning(object message) => Write("[warning] ", message);
        public static void LogError(object message) => Write("[error] ", message);
        public static void LogException(Exception exception) => Write("[exception] ", exception);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
        /// <summary>
        /// max itself never comes back, as NextDouble stays below 1; Unity's float Range includes
        /// both ends.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static float value => (float)random.NextDouble();
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int i) => Math.Abs(i);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDelta)
        {
            var d = target - current; float m = d.magnitude;
            return m <= maxDelta || m == 0f ? target : current + d / m * maxDelta;
        }
        public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta)
        {
            var d = target - current; float m = d.magnitude;
            return m <= maxDelta || m == 0f ? target : current + d / m * maxDelta;
        }
        public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color clear => new Color(0, 0, 0, 0);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class GUI
    {
        public static void Label(Rect position, string text) { }   // OnGUI is never called: nothing is drawn
    }

    public static class SystemInfo
    {
        static string id;
        /// <summary>
        /// Unity derives this per platform; here it is the machine-id file's text or, failing that,
        /// the machine name's characters in hex.
        /// </summary>
        public static string deviceUniqueIdentifier => id ??= File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim()
            : string.Concat(Environment.MachineName.Select(c => ((int)c).ToString("x2")));
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
