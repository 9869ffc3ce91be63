using UnityEngine;

/// <summary>
/// Sizes the launcher's window, which is the main camera's pixel area.
/// </summary>
public class WindowController
{
    /// <summary>
    /// Smallest size the window keeps; Unhook lifts it.
    /// </summary>
    public static Vector2 MinimumWindowSize = Vector2.zero;

    public static void ClearSplashScreen(int width, int height)
    {
        Camera.main.pixelWidth = width;
        Camera.main.pixelHeight = height;
    }

    public static void Unhook()
    {
        MinimumWindowSize = Vector2.zero;
    }
}
