/*
 * Stores achievement counters in PlayerPrefs under "Achievement_" plus the type name, defaulting
 * to 0. The shared Instance holds only the show flag.
 */
using UnityEngine;

public class AchievementData
{
    public static readonly AchievementData Instance = new AchievementData();
    bool canShow;

    public static int GetInt(AchievementType type)
    {
        return PlayerPrefs.GetInt("Achievement_" + type, 0);
    }

    public static void SetInt(AchievementType type, int value)
    {
        PlayerPrefs.SetInt("Achievement_" + type, value);
    }

    //achievement popups wait while a song is played
    public void SetCanShow(bool value)
    {
        canShow = value;
    }
}
