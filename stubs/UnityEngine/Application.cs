// Stand-in for the Unity engine: Application (paths under GAME_HOME and GAME_DATA, platform, quit)
// and RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static bool s_quit;

        public static event LogCallback logMessageReceived;

        // GAME_HOME: the folder under which the player's own paths and PlayerPrefs lie.
        internal static string Home
        {
            get
            {
                string home = Environment.GetEnvironmentVariable("GAME_HOME");
                return Path.GetFullPath(string.IsNullOrEmpty(home) ? ".gamehome" : home);
            }
        }

        // GAME_DATA: the shipped data folder (what the engine's Resources and StreamingAssets held).
        internal static string Data
        {
            get
            {
                string data = Environment.GetEnvironmentVariable("GAME_DATA");
                return Path.GetFullPath(string.IsNullOrEmpty(data) ? Path.Combine(AppContext.BaseDirectory, "data") : data);
            }
        }

        static string Folder(string name)
        {
            string dir = Path.Combine(Home, name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string dataPath { get { return Folder("Data"); } }
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        // Stops the frame loop after the current frame.
        public static void Quit() { s_quit = true; }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }
    }
}
