// Stand-in for the Unity engine: Application (an Android device's paths from the settings, OpenURL and Quit recorded).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // Every OpenURL call, in order (the host and tests read it).
        public static readonly List<string> OpenedUrls = new List<string>();

        // Set by Quit; the host decides what to do with it.
        public static bool QuitRequested;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static string persistentDataPath
        {
            get { return DataFolder("persistent"); }
        }

        public static string temporaryCachePath
        {
            get { return DataFolder("cache"); }
        }

        public static string streamingAssetsPath
        {
            get { return FromSetting("GAME_STREAMING_ASSETS", Path.Combine(AppContext.BaseDirectory, "StreamingAssets")); }
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            QuitRequested = true;
            Debug.Log("Quit");
        }

        public static void CaptureScreenshot(string filename)
        {
            Debug.Log("CaptureScreenshot: " + filename);
        }

        // $GAME_DATA_DIR (default ./data) as a full path.
        internal static string DataDir
        {
            get { return FromSetting("GAME_DATA_DIR", "data"); }
        }

        // A folder under the data folder, created on demand.
        internal static string DataFolder(string name)
        {
            string path = Path.Combine(DataDir, name);
            Directory.CreateDirectory(path);
            return path;
        }

        static string FromSetting(string variable, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(variable);
            return Path.GetFullPath(string.IsNullOrEmpty(value) ? fallback : value);
        }
    }
}
