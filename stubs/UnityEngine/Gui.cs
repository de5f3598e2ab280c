// Stand-in for the Unity engine's immediate-mode GUI: each control records how it was drawn, and
// the settings window marks the control that the player clicks.
namespace UnityEngine;

public static class GUI
{
    public static bool enabled { get; set; } = true;
}

public static class GUILayout
{
    /// <summary>
    /// Set by the window before it draws the entry whose control is clicked.
    /// </summary>
    public static bool ClickNext { get; set; }

    /// <summary>
    /// How the last control was drawn, such as "[x] Enabled" or "&lt;Undo&gt; (greyed out)".
    /// </summary>
    public static string LastDrawn { get; set; } = "";

    public static bool Toggle(bool value, string text)
    {
        Draw((value ? "[x] " : "[ ] ") + text);
        return TakeClick() ? !value : value;
    }

    public static bool Button(string text)
    {
        Draw("<" + text + ">");
        return TakeClick();
    }

    private static void Draw(string control) => LastDrawn = GUI.enabled ? control : control + " (greyed out)";

    private static bool TakeClick()
    {
        bool clicked = ClickNext && GUI.enabled;
        ClickNext = false;
        return clicked;
    }
}
