/*
 * These tests check how song and player data are stored and read back. Songs go through
 * SongItemData's save and load, its JSON reading, and its lookups and sort. Special offers are
 * read from JSON, and PlayerData values are read back through a fresh PlayerData. A backdated
 * login date starts a new day, and the sale countdown string is checked. Each test relies on
 * GameTest for a clean PlayerPrefs, persistentDataPath and GSetting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    static string AllFields(List<Song> songs)
    {
        // IncludeFields makes public fields count, so two equal strings mean every field of every
        // song matched, in the same order.
        return JsonSerializer.Serialize(songs, new JsonSerializerOptions { IncludeFields = true });
    }

    [Fact]
    public void SavedSongsLoadBackTheSame()
    {
        StartGame();
        // An unlocked event song is put at the front, and two songs get non-default Volume and
        // TryPlay. This way the round trip covers an event entry and edited values, not just the
        // defaults.
        PlayerData.Instance.UnlockEventSong("Event_Song.mp3");
        GSetting.ListSong.Insert(0, new Song { Path = "Event_Song.mp3", Name = "Event Song" });
        GSetting.ListSong[3].Volume = 0.75f;
        GSetting.ListSong[4].TryPlay = false;
        string saved = AllFields(GSetting.ListSong);

        // Saving then loading must rebuild ListSong exactly, order included.
        SongItemData.Instance.SaveData();
        SongItemData.Instance.LoadData();

        Assert.Equal(saved, AllFields(GSetting.ListSong));
    }

    [Fact]
    public void JsonSavedSongsLoadBackTheirJsonFields()
    {
        StartGame();
        GSetting.ListSong[1].Velocity = 1.5f;

        // The songconfig.csv file that _SaveData writes is parsed here as JSON. Only the level,
        // name, path, velocity, price type, price and version fields are compared.
        SongItemData.Instance._SaveData();
        List<Song> loaded = SongItemData.Instance.LoadDataFromJson(new JSONObject(File.ReadAllText(UISupport.GetPersistentPath() + "songconfig.csv")));

        Assert.Equal(GSetting.ListSong.Select(s => (s.Level, s.Name, s.Path, s.Velocity, s.PriceType, s.Price, s.Version)),
            loaded.Select(s => (s.Level, s.Name, s.Path, s.Velocity, s.PriceType, s.Price, s.Version)));
        // An entry with no "path" field must load with an empty Path rather than null.
        Song noPath = SongItemData.Instance.LoadDataFromJson(new JSONObject("[{\"level\": 1, \"name\": \"A\", \"velocity\": 1, \"price_type\": \"GOLD\", \"price\": 5, \"version\": 2}]"))[0];
        Assert.Equal(string.Empty, noPath.Path);
    }

    [Fact]
    public void SongsAreFoundByLevelPathAndOnlineLevelAndSortedByLevel()
    {
        SongItemData data = new GameObject("SongItemData").AddComponent<SongItemData>();
        // The levels are 5, 1000 and 2. The expected new id 6 is one past 5, so the 1000 entry
        // does not raise it.
        GSetting.ListSong = new List<Song> { new Song { Level = 5, Path = "a" }, new Song { Level = 1000, Path = "b" }, new Song { Level = 2, Path = "c" } };
        GSetting.ListSongOnline = new List<Song> { new Song { Level = 7 } };

        Assert.Equal(6, data.GetNewAddId());
        // Lookups return positions in ListSong, not levels: level 2 sits at index 2, and a missing
        // level or path gives -1.
        Assert.Equal(2, data.GetIndexByLevel(2));
        Assert.Equal(-1, data.GetIndexByLevel(9));
        Assert.Equal(1, data.GetIndexByPath("b"));
        Assert.Equal(-1, data.GetIndexByPath("z"));
        Assert.Same(GSetting.ListSong[2], data.GetSongByPath("c"));
        Assert.Null(data.GetSongByPath("z"));
        // Online levels are looked up in ListSongOnline only, at its own indexes.
        Assert.Equal(0, data.GetIndexOnlineByLevel(7));
        Assert.Equal(-1, data.GetIndexOnlineByLevel(8));
        // Sort reorders ListSong in place by ascending level: 5, 1000, 2 becomes 2, 5, 1000.
        data.Sort();
        Assert.Equal(new[] { 2, 5, 1000 }, GSetting.ListSong.Select(s => s.Level));
    }

    [Fact]
    public void ASpecialOfferReadsEveryField()
    {
        // Whole numbers, float prices and currency names (read as Currency values) all come from
        // one JSON object.
        SpecialOfferItem item = new SpecialOfferItem(new JSONObject("{\"LoginDay\": 2, \"PackName\": \"P\", \"SalePercent\": 40, \"PriceOld\": 2.5, \"PriceIdOld\": \"o\", \"PriceNew\": 1.5, \"PriceIdNew\": \"n\", \"EarnType\": \"GOLD\", \"Earn\": 300, \"BonusType\": \"LIVE\", \"Bonus\": 2, \"Hours\": 6}"));

        Assert.Equal((2, "P", 40, 2.5f, "o", 1.5f, "n"), (item.LoginDay, item.PackName, item.SalePercent, item.PriceOld, item.PriceIdOld, item.PriceNew, item.PriceIdNew));
        Assert.Equal((Currency.GOLD, 300, Currency.LIVE, 2, 6), (item.EarnType, item.Earn, item.BonusType, item.Bonus, item.Hours));
    }

    [Fact]
    public void PlayerDataSurvivesANewPlayerData()
    {
        // A new PlayerData must read back what the singleton set, so these values live in
        // PlayerPrefs, not only in fields. Lives come back as 5 without having been set.
        PlayerData.Instance.SetIntValue("PlayerGold", 42);
        PlayerData.Instance.SetLastSongId("a.mp3");
        PlayerData.Instance.UnlockLevel("a.mp3");
        PlayerData.Instance.UnlockEventSong("e.mp3");
        PlayerData.Instance.DailyGiftReceived = 2;

        PlayerData again = new PlayerData();

        Assert.Equal(42, again.Gold);
        Assert.Equal(5, again.Live);
        Assert.Equal("a.mp3", again.LastSongId);
        // Unlocking an event song is expected to add it to UnlockedLevel as well, after "a.mp3".
        Assert.Equal(new[] { "a.mp3", "e.mp3" }, again.UnlockedLevel);
        Assert.Equal(new[] { "e.mp3" }, again.UnlockedEventSong);
        Assert.Equal(2, again.DailyGiftReceived);
    }

    [Fact]
    public void ANewCalendarDayStartsTheDay()
    {
        // On the first day the gift count is 1. Raising LOAD_HOME_IN_DAY alone does not move it.
        Assert.Equal(1, PlayerData.Instance.DailyGiftUnlocked);
        AchievementData.SetInt(AchievementType.LOAD_HOME_IN_DAY, 3);
        Assert.Equal(1, PlayerData.Instance.DailyGiftUnlocked);
        Assert.Equal(3, AchievementData.GetInt(AchievementType.LOAD_HOME_IN_DAY));

        // Backdating LoginDate makes the next read a new day. The gift count goes to 2, LOGIN_DAY
        // to 2, the per-day home count back to 0, and FirstLoginTimeInDay to now, within 5
        // seconds.
        PlayerPrefs.SetString("LoginDate", "2000-01-01");
        PlayerPrefs.SetString("FirstLoginTimeInDay", "0");

        Assert.Equal(2, PlayerData.Instance.DailyGiftUnlocked);
        Assert.Equal(2, AchievementData.GetInt(AchievementType.LOGIN_DAY));
        Assert.Equal(0, AchievementData.GetInt(AchievementType.LOAD_HOME_IN_DAY));
        Assert.Equal(PlayerData.DTimeToUTime(DateTime.Now), PlayerData.Instance.FirstLoginTimeInDay, tolerance: 5.0);
    }

    [Fact]
    public void TheSaleTimeCountsDownToZero()
    {
        // 3 hours plus 125.5 s ahead prints "03 : 02 : 05": 125.5 s is 2 minutes and 5 seconds,
        // and the fraction does not show.
        GSetting.saleItem = new SaleItem { EndCheck = PlayerData.DTimeToUTime(DateTime.Now) + 3 * 3600 + 125.5 };
        Assert.Equal("03 : 02 : 05", PlayerData.Instance.GetSaleTimeString(false));

        // Moving the end 4 hours back puts it about 55 minutes in the past. The string stops at
        // zero instead of going negative.
        GSetting.saleItem.EndCheck -= 4 * 3600;
        Assert.Equal("00 : 00 : 00", PlayerData.Instance.GetSaleTimeString(false));
    }
}
