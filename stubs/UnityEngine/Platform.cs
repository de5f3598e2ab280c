// Stand-in for the Unity engine's time, device, application, cursor and key code types.
namespace UnityEngine
{
    using UnityEngine.Rendering;

    public static class Time
    {
        public static double realtimeSinceStartupAsDouble => Engine.Now;
    }

    public sealed class WaitForSecondsRealtime(float time)
    {
        public float waitTime { get; } = time;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Set by the host: Null on a dedicated server.
        /// </summary>
        public static GraphicsDeviceType graphicsDeviceType { get; set; } = GraphicsDeviceType.Vulkan;
    }

    public static class Application
    {
        public static bool isFocused { get; set; } = true;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined,
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    /// <summary>
    /// Members here are numbered in order from zero, unlike Unity's KeyCode, where keys such as
    /// Space and A carry their character codes.
    /// </summary>
    public enum KeyCode
    {
        None,
        Backspace, Tab, Return, Escape, Space, Delete, Insert, Home, End, PageUp, PageDown,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Mouse0, Mouse1, Mouse2,
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4,
        Vulkan = 21,
    }
}
