// Stand-in for the Unity engine: the phone's platform classes (Screen, SystemInfo, QualitySettings, Social,
// SceneManager, TouchScreenKeyboard, GUIUtility's clipboard, WebCamTexture) and their enums.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Screen
    {
        public static int width { get; private set; } = 640;

        public static int height { get; private set; } = 1136;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// These are fixed answers, where Unity reports the running device's model, system and
        /// memory.
        /// </summary>
        public static string deviceModel
        {
            get { return "Stand-in Phone"; }
        }

        public static string operatingSystem
        {
            get { return "Android OS 8.0.0 / API-26"; }
        }

        public static int systemMemorySize
        {
            get { return 2048; }
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }

        public static bool visible
        {
            // Always false, where Unity reports whether the on-screen keyboard is showing.
            get { return false; }
        }
    }

    public class GUIUtility
    {
        // The device clipboard (also behind the Android clipboard plug-in).
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }

    public static class Social
    {
        // The active social platform; a plug-in (Play Games) may replace it.
        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new LocalPlatform();

        public static SocialPlatforms.ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        class LocalPlatform : SocialPlatforms.ISocialPlatform, SocialPlatforms.ILocalUser
        {
            public SocialPlatforms.ILocalUser localUser
            {
                get { return this; }
            }

            // Signs in unless GPG_SIGNIN_FAIL is set.
            public void Authenticate(Action<bool> callback)
            {
                callback(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GPG_SIGNIN_FAIL")));
            }
        }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            this.deviceName = deviceName;
            width = requestedWidth;
            height = requestedHeight;
        }

        public static WebCamDevice[] devices
        {
            get { return new[] { new WebCamDevice { name = "Camera" } }; }
        }

        public string deviceName { get; private set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Only the flag changes; no camera is opened and no frames arrive, unlike Unity.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            // Only logs the index; Unity unloads the current scene and loads this one.
            Debug.Log("LoadScene: " + sceneBuildIndex);
        }
    }
}
