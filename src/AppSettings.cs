/*
 * Keeps each setting as an int in PlayerPrefs under its own key, with booleans stored as 1 or 0.
 * Every getter passes its default, so a key that was never written reads as that default. Setters
 * write at once.
 */
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs. On a first launch every switch is on but HasRated,
/// and the rate-nag counter is 0.
/// </summary>
public static class AppSettings
{
    public static bool PostScores
    {
        get { return GetBool("PostScores", true); }
        set { SetBool("PostScores", value); }
    }

    public static bool Sound
    {
        get { return GetBool("Sound", true); }
        set { SetBool("Sound", value); }
    }

    public static bool HasRated
    {
        get { return GetBool("HasRated", false); }
        set { SetBool("HasRated", value); }
    }

    public static int RateNagCounter
    {
        get { return PlayerPrefs.GetInt("RateNagCounter", 0); }
        set { PlayerPrefs.SetInt("RateNagCounter", value); }
    }

    public static bool ShowMessage12
    {
        get { return GetBool("ShowMessage12", true); }
        set { SetBool("ShowMessage12", value); }
    }

    public static bool ShowTutorial
    {
        get { return GetBool("ShowTutorial", true); }
        set { SetBool("ShowTutorial", value); }
    }

    public static bool ShowBonusTutorial
    {
        get { return GetBool("ShowBonusTutorial", true); }
        set { SetBool("ShowBonusTutorial", value); }
    }

    private static bool GetBool(string key, bool defaultValue)
    {
        // Only a stored 1 reads as true; a stored 2, for example, reads as false.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    private static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
