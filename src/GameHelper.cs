using System;

/// <summary>
/// State handed from one scene to the next, and small helpers.
/// </summary>
public static class GameHelper
{
    /// <summary>
    /// Set by the select-mode buttons and read by the game scene.
    /// </summary>
    public static ModeType SelectedModeType { get; set; }

    /// <summary>
    /// Escapes a text for a mailto URL: a space becomes %20, not "+", which mail apps leave as is.
    /// </summary>
    public static string MyEscapeURL(string text)
    {
        return Uri.EscapeDataString(text);
    }
}
