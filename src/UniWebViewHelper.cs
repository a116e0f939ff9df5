using UnityEngine;

/// <summary>
/// <para>UniWebViewHelper provides static helper methods for UniWebView.</para>
/// <para>Including checking device compatibility and screen size.</para>
/// </summary>
public class UniWebViewHelper
{
    /// <summary>
    /// <para>Get the current screen height in pixels.</para>
    /// </summary>
    public static int screenHeight {
        get {
            // Read on every access, so size changes are picked up.
            return Screen.height;
        }
    }

    /// <summary>
    /// <para>Get the current screen width in pixels.</para>
    /// </summary>
    public static int screenWidth {
        get {
            return Screen.width;
        }
    }

    /// <summary>
    /// <para>The factor between the logic pixels in your game and the device pixels</para>
    /// </summary>
    public static int screenScale {
        get {
            // Fixed at 1: logic pixels and device pixels are treated as equal.
            return 1;
        }
    }
}
