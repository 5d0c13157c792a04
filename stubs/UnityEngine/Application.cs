// Stand-in for the Unity engine: application, level loading, player preferences, assets, device
// facts and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public enum SystemLanguage {
        English,
        Japanese,
        Unknown,
    }

    public static class Application {
        private static string path = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "persistent")).FullName;

        /// The host may point it elsewhere; the folder is made when it is set.
        public static string persistentDataPath {
            get { return path; }
            // Unity's persistentDataPath is read-only. Here it can be set, and setting it also
            // makes PlayerPrefs reload from the new folder, dropping any values not yet saved.
            set { path = Directory.CreateDirectory(value).FullName; }
        }

        /// <summary>
        /// This is always true, whereas Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        // From the machine's culture, as Unity reads the device's language.
        public static SystemLanguage systemLanguage {
            get {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) {
                case "ja": return SystemLanguage.Japanese;
                case "en": return SystemLanguage.English;
                // Every language but these two gives Unknown here, whereas Unity names many more.
                default: return SystemLanguage.Unknown;
                }
            }
        }

        /// Builds the level that the host registered under this name.
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) {
            // The level is built at once and the operation is already done, whereas Unity loads
            // the level over later frames.
            return Engine.LoadLevel(levelName);
        }
    }

    public class AsyncOperation : YieldInstruction {
        public bool isDone { get { return true; } }
    }

    public static class Resources {
        public static AsyncOperation UnloadUnusedAssets() {
            return new AsyncOperation();
        }
    }

    public class TextAsset : Object {
        public TextAsset(string name, byte[] bytes) {
            this.name = name;
            this.bytes = bytes;
        }

        public byte[] bytes { get; private set; }
    }

    // Kept as key=value lines in a file under persistentDataPath.
    public static class PlayerPrefs {
        private static Dictionary<string, int> ints;
        private static string loaded;

        private static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, int> Ints {
            get {
                if (loaded != File) {
                    loaded = File;
                    ints = new Dictionary<string, int>();
                    if (System.IO.File.Exists(loaded)) {
                        foreach (string line in System.IO.File.ReadAllLines(loaded)) {
                            int split = line.LastIndexOf('=');
                            ints[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
                        }
                    }
                }
                return ints;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) {
            int value;
            return Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            Ints[key] = value;
        }

        public static void Save() {
            var lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Ints) {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            // Only this call writes the file. Unity also saves on quit, which this stub does not.
            System.IO.File.WriteAllLines(File, lines);
        }
    }

    public static class SystemInfo {
        public static string deviceUniqueIdentifier {
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }

        public static string deviceModel { get { return RuntimeInformation.OSDescription; } }
    }

    public class WWWForm {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    // A real HTTP POST of the form; isDone turns true when the reply or the error is in.
    public class WWW {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task task;

        public WWW(string url, WWWForm form) {
            task = Post(url, form);
        }

        private async Task Post(string url, WWWForm form) {
            try {
                using (HttpResponseMessage reply = await client.PostAsync(url, new FormUrlEncodedContent(form.fields))) {
                    string body = await reply.Content.ReadAsStringAsync();
                    if (reply.IsSuccessStatusCode) {
                        text = body;
                    }
                    else {
                        error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                    }
                }
            }
            catch (Exception e) {
                error = e.Message;
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string text { get; private set; }
        public string error { get; private set; }
    }
}
