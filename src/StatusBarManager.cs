using UnityEngine;

/// <summary>
/// Status bar shows/hides
/// these calls do nothing
/// </summary>
public static class StatusBarManager
{
    /// <summary>
    /// Arguments are ignored.
    /// </summary>
    public static void Show(bool isShow) {}

    public static void BarStyle(int style) {}

	public static void BarAnim(int anim) {}
}
