// Engine stand-in: UnityEngine.Application, Screen and SystemInfo as on the game's Android device.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Does nothing here; Unity opens the URL in a browser.
        /// </summary>
        public static void OpenURL(string url) { }

        /// <summary>
        /// Only sends OnApplicationQuit; unlike Unity, the program keeps running frames.
        /// </summary>
        public static void Quit() { Engine.Quit(); }

        /// <summary>Every message that Debug logs.</summary>
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Passes an empty stack trace, unlike Unity.
        /// </summary>
        internal static void Logged(string message, LogType type) { logMessageReceived?.Invoke(message, "", type); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 480;
        public static int height { get; private set; } = 320;
        static ScreenOrientation current = ScreenOrientation.LandscapeLeft;

        /// <summary>A portrait value turns the screen's sides upright (480x320 becomes 320x480), a landscape one turns them back.</summary>
        public static ScreenOrientation orientation
        {
            get { return current; }
            set
            {
                current = value;
                int longer = Math.Max(width, height), shorter = Math.Min(width, height);
                if (value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown) { width = shorter; height = longer; }
                else if (value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight) { width = longer; height = shorter; }
            }
        }

        /// <summary>
        /// The fullscreen flag is ignored.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public static class SystemInfo
    {
        public static Rendering.GraphicsDeviceType graphicsDeviceType { get; set; } = Rendering.GraphicsDeviceType.OpenGLES3;
        public static int graphicsShaderLevel { get; set; } = 35;
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, Vulkan = 21 }
}
