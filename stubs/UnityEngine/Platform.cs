// Stand-in for the Unity engine: Application, SystemInfo, Debug, Time, Input, PlayerPrefs, Resources, WWW and the enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public enum SystemLanguage { English = 10, Spanish = 34 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        /// <summary>
        /// A settable field fixed at local-network reachability. In Unity this is a read-only
        /// property that reports the device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Always false here. Unity reports whether the splash screen is showing.
        /// </summary>
        public static bool isShowingSplashScreen => false;
        /// <summary>
        /// A fixed value. Unity returns the version set for the project.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// A settable field. Unity's productName is read-only and comes from the project settings.
        /// </summary>
        public static string productName = "Game";
        // From the environment variable UNITY_LANGUAGE (e.g. "Spanish"), English otherwise.
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;

        public static void LoadLevel(int index)
        {
            if (Engine.inFrame) Engine.pendingLevel = index;
            else Engine.onLoadLevel?.Invoke(index);
        }

        public static void Quit() => Engine.quit = true;

        /// <summary>
        /// Only prints the URL. Unity opens it in the system browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class SystemInfo
    {
        static string memoryId;

        // Made once and kept in the prefs folder, so it is stable per device (per PREFS_DIR).
        public static string deviceUniqueIdentifier
        {
            get
            {
                string dir = PlayerPrefs.Folder;
                if (dir == null) return memoryId ??= Guid.NewGuid().ToString("N");
                string f = Path.Combine(dir, "device_id.txt");
                string id = File.Exists(f) ? File.ReadAllText(f).Trim() : "";
                if (id.Length > 0) return id;
                Directory.CreateDirectory(dir);
                File.WriteAllText(f, id = Guid.NewGuid().ToString("N"));
                return id;
            }
        }
    }

    public static class Debug
    {
        static string Str(object o) => o == null ? "Null" : o.ToString();
        public static void Log(object message) => Console.WriteLine(Str(message));
        public static void LogError(object message) => Console.WriteLine("Error: " + Str(message));
        public static void LogException(Exception e) =>
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + (e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim()));
    }

    // Advanced only by Engine.Frame.
    public static class Time
    {
        internal static double timeD, levelD;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float time => (float)timeD;
        public static float timeSinceLevelLoad { get => (float)levelD; internal set => levelD = value; }

        internal static void Advance(float dt)
        {
            // smoothDeltaTime is just the scaled frame time here. Unity smooths it over recent
            // frames.
            deltaTime = smoothDeltaTime = dt * timeScale;
            timeD += deltaTime;
            levelD += deltaTime;
            frameCount++;
        }
    }

    // Mouse button 0 and keys, set by the host; the one-frame flags clear at the end of Engine.Frame.
    public static class Input
    {
        static bool down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static void PressMouse() => down = true;
        public static void ReleaseMouse() => up = true;
        public static void PressKey(KeyCode key) => keys.Add(key);

        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
        }
    }

    // Kept in PREFS_DIR/prefs.txt (one "type<TAB>key<TAB>value" line per key, escaped), written on every change;
    // re-read when PREFS_DIR changes; memory only when it is unset.
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> data;
        static string loaded;

        internal static string Folder
        {
            get { string d = Environment.GetEnvironmentVariable("PREFS_DIR"); return string.IsNullOrEmpty(d) ? null : d; }
        }

        static Dictionary<string, KeyValuePair<char, string>> Data
        {
            get
            {
                string dir = Folder ?? "";
                if (data != null && dir == loaded) return data;
                loaded = dir;
                data = new Dictionary<string, KeyValuePair<char, string>>();
                string f = Path.Combine(dir, "prefs.txt");
                if (dir != "" && File.Exists(f))
                {
                    foreach (string line in File.ReadAllLines(f))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length == 3 && p[0].Length == 1) data[Unescape(p[1])] = new KeyValuePair<char, string>(p[0][0], Unescape(p[2]));
                    }
                }
                return data;
            }
        }

        static void Write()
        {
            if (loaded == "") return;
            var sb = new StringBuilder();
            foreach (var kv in data) sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
            Directory.CreateDirectory(loaded);
            string f = Path.Combine(loaded, "prefs.txt");
            File.WriteAllText(f + ".tmp", sb.ToString());
            File.Move(f + ".tmp", f, true);
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
                sb.Append(c);
            }
            return sb.ToString();
        }

        static void Set(string key, char type, string value) { Data[key] = new KeyValuePair<char, string>(type, value); Write(); }
        static string Get(string key, char type) => Data.TryGetValue(key, out var e) && e.Key == type ? e.Value : null;

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void Save() { _ = Data; Write(); }
    }

    // Text assets from Resources/<path>.<any extension> beside the game's assembly.
    public static class Resources
    {
        public static Object Load(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string[] hits = Array.FindAll(Directory.GetFiles(dir, file + ".*"), f => !f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == file);
            if (hits.Length == 0) return null;
            Array.Sort(hits, StringComparer.Ordinal);
            return new TextAsset(hits[0], file);
        }
    }

    // An HTTP GET run in the background. Every request goes to http://WWW_REDIRECT (host:port, 127.0.0.1:8080 when unset,
    // where the config server stand-in listens), path and query kept: no run reaches the hosts the code names.
    public class WWW
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        readonly Task request;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url)
        {
            string target = url, redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri u)) target = "http://" + (string.IsNullOrEmpty(redirect) ? "127.0.0.1:8080" : redirect) + u.PathAndQuery;
            request = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = await http.GetAsync(target))
                    {
                        m_Bytes = await r.Content.ReadAsByteArrayAsync();
                        if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e) { m_Error = e.Message; m_Bytes = new byte[0]; }
                done = true;
            });
        }

        // Frames here run faster than real time: asked after the game's wait, a request to this machine gets the
        // real time it would have had (up to 5 s) to answer, as it would in a game paced at 60 frames a second.
        public bool isDone => done || request.Wait(5000) && done;
        public byte[] bytes => done ? m_Bytes : new byte[0];
        public string error => done ? m_Error : null;

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
    }
}
