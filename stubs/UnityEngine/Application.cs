// Stand-in for the Unity engine (UnityEngine): Application (paths, platform, scene loading through the
// host's scene table) and RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13,
        FlashPlayer = 15, LinuxEditor = 16, WebGLPlayer = 17, MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20,
        WP8Player = 21, BB10Player = 22, TizenPlayer = 23, PSP2 = 24, PS4 = 25, PSM = 26, XboxOne = 27
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { Japanese = 22, English = 10, Unknown = 42 }

    public static class Application
    {
        // The folder named by the PERSISTENT_DATA_PATH environment variable (default: a folder under the temp dir).
        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity, which picks a per-application folder for the platform, the path
                // comes from PERSISTENT_DATA_PATH or else a folder under the temp directory, and
                // each read creates that directory.
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-persistent-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        /// <summary>
        /// These report fixed values (a Linux player, not the editor, Japanese as system language,
        /// a local network) whatever the machine is, unlike Unity, which reports the running
        /// device.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }
        public static string version { get { return "1.0.0"; } }
        public static string unityVersion { get { return "5.0.0"; } }
        public static string bundleIdentifier { get { return "com.example.game"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>
        /// Only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        // Sends OnApplicationQuit; the host ends the run when it sees EngineHost.QuitRequested.
        public static void Quit() { Engine.Quit(); }

        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        public static int loadedLevel { get { return Engine.loadedLevel; } }
        public static bool isLoadingLevel { get { return Engine.IsLoading; } }

        public static void LoadLevel(string name) { Engine.RequestLoad(name, -1, false, false); }
        public static void LoadLevel(int index) { Engine.RequestLoad(null, index, false, false); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName, -1, false, true); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(null, index, false, true); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, -1, true, false); }
        public static void LoadLevelAdditive(int index) { Engine.RequestLoad(null, index, true, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.RequestLoad(levelName, -1, true, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.RequestLoad(null, index, true, true); }
    }
}
