// Stand-in for the engine's application, logging, prefs and web requests: a plain replacement so
// the game's scripts run outside the engine. Levels are recorded, not loaded.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; private set; }
        /// <summary>True once Quit was asked for.</summary>
        public static bool quitRequested { get; private set; }
        public static bool isWebPlayer
        {
            get { return false; }
        }
        public static bool isEditor
        {
            // Always false in this stub, whereas Unity gives true while running inside the editor.
            get { return false; }
        }
        public static string dataPath = AppContext.BaseDirectory;
        public static RuntimePlatform platform = RunningPlatform();

        /// <summary>
        /// Never gives an editor value, as Unity can.
        /// </summary>
        private static RuntimePlatform RunningPlatform()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return RuntimePlatform.WindowsPlayer;
            }
            return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        }

        /// <summary>
        /// Both overloads only record the level and log it; unlike Unity, no scene is loaded and
        /// the current objects stay.
        /// </summary>
        public static void LoadLevel(int index)
        {
            loadedLevel = index;
            loadedLevelName = null;
            Debug.Log("Loading level " + index);
        }

        public static void LoadLevel(string name)
        {
            loadedLevel = -1;
            loadedLevelName = name;
            Debug.Log("Loading level " + name);
        }

        /// <summary>
        /// Both overloads always give true, while Unity says whether that level is available to
        /// load.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(int index)
        {
            return true;
        }

        public static bool CanStreamedLevelBeLoaded(string name)
        {
            return true;
        }

        public static void Quit()
        {
            // Only records the request; Unity closes the player.
            quitRequested = true;
        }

        internal static void Reset()
        {
            loadedLevel = 0;
            loadedLevelName = null;
            quitRequested = false;
            dataPath = AppContext.BaseDirectory;
            platform = RunningPlatform();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }

        /// <summary>
        /// Both overloads draw nothing; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color)
        {
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static int GetInt(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static string GetString(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : "";
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress
        {
            // Always the loopback address, unlike Unity, which gives this player's own address.
            get { return "127.0.0.1"; }
        }
    }

    public static class Network
    {
        public static NetworkPlayer player
        {
            get { return new NetworkPlayer(); }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int value)
        {
            AddField(fieldName, value.ToString());
        }
    }

    /// <summary>Posts the form for real; a coroutine that yields it resumes once it is done.</summary>
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly System.Threading.Tasks.Task<string> request;
        private string failure;

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            request = Post(url, form);
        }

        public string url { get; private set; }

        private async System.Threading.Tasks.Task<string> Post(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                return body;
            }
            catch (Exception e)
            {
                failure = e.Message;
                return "";
            }
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public string text
        {
            get { return isDone ? request.Result : ""; }
        }

        public string error
        {
            get { return isDone ? failure : null; }
        }
    }
}
