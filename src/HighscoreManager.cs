using System;
using UnityEngine;

/// <summary>
/// Keeps the best score of each mode in PlayerPrefs and posts scores to the mode's leaderboard.
/// </summary>
public static class HighscoreManager
{
    /// <summary>
    /// Returns true when the score beats the mode's best, which it then replaces. When signed in and
    /// posting is on, the score is reported and the callback gets the answer.
    /// </summary>
    public static bool HandleScore(int score, ModeType modeType, Action<bool> callback)
    {
        var isHighscore = score > GetHighScore(modeType);
        if (isHighscore)
        {
            PlayerPrefs.SetInt(GetKey(modeType), score);
        }

        if (Social.localUser.authenticated && AppSettings.PostScores)
        {
            Social.ReportScore(score, "leaderboard_" + modeType.ToString().ToLower(), callback);
        }
        return isHighscore;
    }

    /// <summary>
    /// The mode's best score with at least three digits, as the score panel shows scores.
    /// </summary>
    public static string GetFormattedHighScore(ModeType modeType)
    {
        return GetHighScore(modeType).ToString("000");
    }

    private static int GetHighScore(ModeType modeType)
    {
        return PlayerPrefs.GetInt(GetKey(modeType), 0);
    }

    private static string GetKey(ModeType modeType)
    {
        return "Highscore" + modeType;
    }
}
