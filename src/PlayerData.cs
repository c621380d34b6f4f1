/*
 * Reads and writes balances, unlocks, scores and daily state directly through PlayerPrefs. Nothing
 * is cached, so each property read goes back to storage. The lazy Instance getter runs CheckNewDay
 * on every access, so the first access on a new local date starts the day. Lists are stored as
 * '|'-joined strings, and times as invariant-culture Unix seconds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

//the player's progress, kept in PlayerPrefs
public class PlayerData
{
    static PlayerData instance;

    public static PlayerData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayerData();
            }
            // Runs on every access, not just the first, so a date change is noticed while the game
            // is running.
            instance.CheckNewDay();
            return instance;
        }
    }

    /// <summary>
    /// Until a value is stored, lives default to the remote MaxLive.
    /// </summary>
    public int Live { get { return PlayerPrefs.GetInt("PlayerLive", RemoteCfg.GetInt(RemoteKey.MaxLive)); } }
    public int Gold { get { return PlayerPrefs.GetInt("PlayerGold", 0); } }
    public int Diamond { get { return PlayerPrefs.GetInt("PlayerDiamond", 0); } }
    public string LastSongId { get { return PlayerPrefs.GetString("LastSongId", string.Empty); } }
    public List<string> UnlockedLevel { get { return GetList("UnlockedLevel"); } }
    public List<string> UnlockedEventSong { get { return GetList("UnlockedEventSong"); } }
    /// <summary>
    /// Stored text entries parse as integers: "1|4" gives [1, 4].
    /// </summary>
    public List<int> UnlockedAchievement { get { return GetList("UnlockedAchievement").Select(int.Parse).ToList(); } }
    public List<int> ReceivedAchievement { get { return GetList("ReceivedAchievement").Select(int.Parse).ToList(); } }
    public List<SongScore> ListSongScore
    {
        // Each entry is "path:star": "songA:3" gives Path songA and Star 3.
        get { return GetList("SongScore").Select(s => s.Split(':')).Select(s => new SongScore { Path = s[0], Star = int.Parse(s[1]) }).ToList(); }
    }
    /// <summary>
    /// Returns null when the key is absent, which is distinct from a stored empty string.
    /// </summary>
    public string CurrChallenge { get { return PlayerPrefs.HasKey("CurrChallenge") ? PlayerPrefs.GetString("CurrChallenge") : null; } }
    public bool IsVIP { get { return PlayerPrefs.GetInt("IsVIP", 0) == 1; } }
    public double Infinite24hLive { get { return GetDouble("Infinite24hLive"); } }
    public double FirstLoginTimeInDay { get { return GetDouble("FirstLoginTimeInDay"); } }

    public int DailyGiftReceived
    {
        get { return PlayerPrefs.GetInt("DailyGiftReceived", 0); }
        set { PlayerPrefs.SetInt("DailyGiftReceived", value); }
    }

    public int DailyGiftUnlocked
    {
        get { return PlayerPrefs.GetInt("DailyGiftUnlocked", 0); }
        set { PlayerPrefs.SetInt("DailyGiftUnlocked", value); }
    }

    //the first use on a new calendar day starts the day
    void CheckNewDay()
    {
        // The local date is compared as text, so a change of day swaps one yyyy-MM-dd string for
        // another.
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        if (PlayerPrefs.GetString("LoginDate") == today)
        {
            return;
        }
        PlayerPrefs.SetString("LoginDate", today);
        PlayerPrefs.SetString("FirstLoginTimeInDay", DTimeToUTime(DateTime.Now).ToString(CultureInfo.InvariantCulture));
        // A new day increments the login-day achievement, resets the home-load count to 0 and
        // unlocks one more daily gift.
        AchievementData.SetInt(AchievementType.LOGIN_DAY, AchievementData.GetInt(AchievementType.LOGIN_DAY) + 1);
        AchievementData.SetInt(AchievementType.LOAD_HOME_IN_DAY, 0);
        DailyGiftUnlocked += 1;
    }

    public void SetIntValue(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public void SetLastSongId(string songPath)
    {
        PlayerPrefs.SetString("LastSongId", songPath);
    }

    public void UnlockLevel(string songPath)
    {
        AddToList("UnlockedLevel", songPath);
    }

    public void UnlockEventSong(string songPath)
    {
        AddToList("UnlockedEventSong", songPath);
        UnlockLevel(songPath);
    }

    public ChallengeItem GetCurrChallenge()
    {
        // Returns null when no challenge is stored. Cap and Earn default to 0.
        if (CurrChallenge == null)
        {
            return null;
        }
        return new ChallengeItem { Path = CurrChallenge, Cap = PlayerPrefs.GetInt("ChallengeCap", 0), Earn = PlayerPrefs.GetInt("ChallengeEarn", 0) };
    }

    //time left of the shown sale, "00 : 00 : 00" once past
    public string GetSaleTimeString(bool isShowDay)
    {
        // The remaining time is EndCheck minus now, clamped at 0. 3725 s gives "01 : 02 : 05", and
        // hours are not capped, so 30 hours shows as 30.
        TimeSpan left = TimeSpan.FromSeconds(Math.Max(0, GSetting.saleItem.EndCheck - DTimeToUTime(DateTime.Now)));
        return ((int)left.TotalHours).ToString("00") + " : " + left.Minutes.ToString("00") + " : " + left.Seconds.ToString("00");
    }

    public static double DTimeToUTime(DateTime time)
    {
        return (time.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
    }

    public static DateTime UTimeToDTime(double time)
    {
        // The inverse of DTimeToUTime, returned in local time.
        return DateTime.UnixEpoch.AddSeconds(time).ToLocalTime();
    }

    static List<string> GetList(string key)
    {
        // A missing or empty key reads as an empty string, which gives an empty list because empty
        // entries are dropped.
        return PlayerPrefs.GetString(key).Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    static void AddToList(string key, string value)
    {
        List<string> list = GetList(key);
        // A value already present leaves storage untouched, so each entry appears once.
        if (!list.Contains(value))
        {
            list.Add(value);
            PlayerPrefs.SetString(key, string.Join("|", list));
        }
    }

    static double GetDouble(string key)
    {
        // A missing key reads as "0", which gives 0.
        return double.Parse(PlayerPrefs.GetString(key, "0"), CultureInfo.InvariantCulture);
    }
}
