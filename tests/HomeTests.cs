/*
 * These tests drive the home screen end to end. Each one starts the game through GameTest, clicks
 * buttons by path, waits simulated time and reads the result from PlayerData, PlayerPrefs,
 * GSetting and the scene. A fresh game has 10 default songs, 5 of 5 lives, and the first three
 * songs unlocked. The tests cover song loading, tab moves, the treasure shop, list scrolling and
 * the Facebook entry. They also cover playing, unlocking and ad flows, the sale and special offer,
 * achievements, challenges and force update.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
    [Fact]
    public void GameStartLoadsTheSongsAndShowsHome()
    {
        HomeController home = StartGame();

        // With no file saved, the 10 default songs load and songconfig.csv is written. The ranking
        // button is absent because nobody is signed in.
        Assert.Equal(10, GSetting.ListSong.Count);
        Assert.True(File.Exists(UISupport.GetPersistentPath() + "songconfig.csv"));
        Assert.Equal("Jingle Bells", TextOf("song-2/SongName"));
        Assert.Null(Find("song-2/BtnRanking"));
        Assert.Equal("Tutorial", home.lastSongName.text);
        Assert.Equal("5/5", TextOf("Header/Live/Value"));
        Assert.Equal("btn_home_left_click", home.btnHome.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void GameStartReadsThePersistedSongsAfterTheEventSongs()
    {
        // The file holds a header and one song. The unlocked event song comes ahead of the saved
        // songs and carries the NoteEvent mark.
        File.WriteAllText(UISupport.GetPersistentPath() + "songconfig.csv", "header\n4,Only.mp3,Only Song,0,FREE,1,1,1,3,EASY,1,1,1,1,1,1,1,1,1,0,0.5\n");
        PlayerData.Instance.UnlockEventSong("Event_Song.mp3");

        StartGame();

        Assert.Equal(new[] { "Event_Song.mp3", "Only.mp3" }, GSetting.ListSong.Select(s => s.Path));
        Assert.Equal("Event Song", TextOf("song-0/SongName"));
        Assert.NotNull(Find("song-0/NoteEvent"));
    }

    [Fact]
    public void ABrokenPersistedSongFileIsReplacedByTheDefault()
    {
        // A row that does not read as a song makes both the list and the file fall back to the
        // defaults.
        File.WriteAllText(UISupport.GetPersistentPath() + "songconfig.csv", "header\nnot,a,song\n");

        StartGame();

        Assert.Equal(10, GSetting.ListSong.Count);
        Assert.Contains("Tutorial.mp3", File.ReadAllText(UISupport.GetPersistentPath() + "songconfig.csv"));
    }

    [Fact]
    public void TabsBringTheChosenScreenToTheCentre()
    {
        HomeController home = StartGame();

        // Each tab centres its screen at zero and moves the one before it aside. Shop pushes home
        // to RightPos, and settings pushes shop to LeftPos. Each tab also swaps the button and
        // line sprites.
        Click("BtnShop");
        Assert.Equal(Vector3.zero, home.shopTrans.localPosition);
        Assert.Equal(GSetting.RightPos, home.homeTrans.localPosition);
        Assert.Equal("btn_home_center_click", home.btnShop.GetComponent<Image>().sprite.name);
        Assert.Equal("line_4", home.sprLine2.sprite.name);

        Click("BtnSettings");
        Assert.Equal(Vector3.zero, home.settingTrans.localPosition);
        Assert.Equal(GSetting.LeftPos, home.shopTrans.localPosition);
        Assert.Equal("icon_setting_active", Find("BtnSettings/Icon").GetComponent<Image>().sprite.name);
        Assert.Equal("line_1", home.sprLine1.sprite.name);

        Click("BtnHome");
        Assert.Equal(Vector3.zero, home.homeTrans.localPosition);
        Assert.Equal(GSetting.RightPos, home.settingTrans.localPosition);
        Assert.Equal("line_2", home.sprLine2.sprite.name);
    }

    [Fact]
    public void TheTreasureShopOpensOnItsTabAndStaysTheCurrentShop()
    {
        HomeController home = StartGame();

        // The move takes time, hence the 0.4 s wait. Only the TREASURE tab is found, and the 3D
        // ball is shown.
        home.MoveToTreasureShop();
        Program.Wait(0.4f);
        Assert.Equal(Vector3.zero, home.shopTrans.localPosition);
        Assert.NotNull(Find("Shop/Tabs/TREASURE"));
        Assert.Null(Find("Shop/Tabs/FREE"));
        Assert.True(View3DBall.Instance.ball.activeSelf);

        // Leaving the shop hides the ball. Coming back still shows TREASURE, since the current
        // shop is kept.
        Click("BtnHome");
        Assert.False(View3DBall.Instance.ball.activeSelf);
        Click("BtnShop");
        Assert.NotNull(Find("Shop/Tabs/TREASURE"));
    }

    [Fact]
    public void HomeOpensOnTheShopWhenTheTreasureShopIsNeeded()
    {
        // Setting the flag before start makes home open already centred on the shop.
        GSetting.IsNeedShowTreasureShop = true;

        HomeController home = StartGame();

        Assert.Equal(Vector3.zero, home.shopTrans.localPosition);
    }

    [Fact]
    public void ScrollingRecyclesItemsAndBringsNewOnes()
    {
        StartGame();

        // Scrolling 600 takes song-0 out of the list and brings in song-9, which shows ComingSoon
        // instead of a play button.
        Program.Command("scroll 600");

        Assert.Null(Find("song-0"));
        Assert.Equal("Winter Wind", TextOf("song-9/SongName"));
        Assert.NotNull(Find("song-9/ComingSoon"));
        Assert.Null(Find("song-9/BtnPlay"));
    }

    [Fact]
    public void WithFacebookOnAndNobodySignedInTheFirstItemIsTheSignIn()
    {
        // The remote config stub reads this file, turning Facebook on. The sign-in item then comes
        // first and pushes the songs down one, so Tutorial is song-1. Clicking it leaves the user
        // null.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "remoteconfig.txt"), "ActiveFacebook=true\n");

        StartGame();

        Assert.Equal("+5", TextOf("facebook-login/BtnFacebookLogin/Achievement/Lb"));
        Assert.Equal("Tutorial", TextOf("song-1/SongName"));
        Click("facebook-login/BtnFacebookLogin");
        Assert.Null(CoreUser.instance.user);
    }

    [Fact]
    public void RankingOpensTheLeaderboardOfTheSongWhenSignedIn()
    {
        // Once signed in, songs get a ranking button. The leaderboard title shows the song name
        // with spaces.
        FB.IsLoggedIn = true;
        StartGame();

        Click("song-2/BtnRanking");

        Assert.Equal("Jingle Bells", TextOf("LeaderboardUI/Window/Title"));
    }

    [Fact]
    public void PlayingASongSpendsALifeAndLoadsTheGame()
    {
        StartGame();

        // Playing takes a life (5 to 4), stores the path as the last song, loads the game with
        // list index 2, and refreshes the header.
        Click("song-2/BtnPlay");

        Assert.Equal(4, PlayerData.Instance.Live);
        Assert.Equal("Jingle_Bells.mp3", PlayerData.Instance.LastSongId);
        Assert.True(GameController.Instance);
        Assert.Equal(2, GSetting.SelectedId);
        Assert.Equal("4/5", TextOf("Header/Live/Value"));
    }

    [Fact]
    public void PlayingASongWithoutSpendingALifeKeepsTheLives()
    {
        HomeController home = StartGame();

        // The false argument skips the life cost. The single frame step lets the game load.
        home.PlaySong("Jingle_Bells.mp3", false);
        Engine.Step(Program.FrameTime);

        Assert.Equal(5, PlayerData.Instance.Live);
        Assert.True(GameController.Instance);
    }

    [Fact]
    public void LetsGoPlaysTheLastSong()
    {
        // The last song's path sets the "Canon In D" label. Let's go plays it at index 3 and takes
        // a life.
        PlayerData.Instance.SetLastSongId("Canon_In_D.mp3");
        HomeController home = StartGame();
        Assert.Equal("Canon In D", home.lastSongName.text);

        Click("BtnLetgo");

        Assert.Equal(4, PlayerData.Instance.Live);
        Assert.True(GameController.Instance);
        Assert.Equal(3, GSetting.SelectedId);
    }

    [Theory]
    [InlineData("song-2/BtnPlay")]
    [InlineData("BtnLetgo")]
    public void WithNoLifeThePremiumShopOpensOnLives(string button)
    {
        // With no lives, both play routes stay on Home and open PremiumShop on its LIVE tab only.
        PlayerData.Instance.SetIntValue("PlayerLive", 0);
        StartGame();

        Click(button);

        Assert.True(HomeController.Instance);
        Assert.NotNull(Find("PremiumShop/Window/Tabs/LIVE"));
        Assert.Null(Find("PremiumShop/Window/Tabs/GOLD"));
    }

    [Fact]
    public void PlaySelectsTheLevelZeroSong()
    {
        // This play button picks the index-0 song regardless of the last song, and keeps all 5
        // lives.
        PlayerData.Instance.SetLastSongId("Canon_In_D.mp3");
        StartGame();

        Click("HomeScreen/BtnPlay");

        Assert.True(GameController.Instance);
        Assert.Equal(0, GSetting.SelectedId);
        Assert.Equal(5, PlayerData.Instance.Live);
    }

    [Theory]
    [InlineData("song-3", "PlayerGold", 600, 100)]
    [InlineData("song-4", "PlayerDiamond", 25, 5)]
    [InlineData("song-5", "PlayerLive", 5, 1)]
    public void UnlockingPaysThePriceUnlocksAndPlays(string item, string key, int before, int after)
    {
        // Each row sets one currency and expects its PlayerPrefs value to drop from before to
        // after, for example 600 gold to 100. The song must then be unlocked and playing. The
        // digit after "song-" is the list index.
        PlayerData.Instance.SetIntValue(key, before);
        StartGame();
        string path = GSetting.ListSong[int.Parse(item.Substring(5))].Path;

        Click(item + "/BtnUnlock");

        Assert.Equal(after, PlayerPrefs.GetInt(key));
        Assert.Contains(path, PlayerData.Instance.UnlockedLevel);
        Assert.True(GameController.Instance);
        Assert.Equal(path, GSetting.ListSong[GSetting.SelectedId].Path);
    }

    [Theory]
    [InlineData("song-3", "GOLD")]
    [InlineData("song-4", "DIAMOND")]
    [InlineData("song-5", "LIVE")]
    public void UnlockingWithTooLittleOpensThePremiumShopOnThatCurrency(string item, string tab)
    {
        // With 2 lives and the default gold and diamonds, each unlock falls short. The premium
        // shop opens on that currency, and nothing is spent or unlocked beyond the three defaults.
        PlayerData.Instance.SetIntValue("PlayerLive", 2);
        StartGame();

        Click(item + "/BtnUnlock");

        Assert.NotNull(Find("PremiumShop/Window/Tabs/" + tab));
        Assert.Equal(2, PlayerData.Instance.Live);
        Assert.Equal(new[] { "Tutorial.mp3", "Happy_Birthday.mp3", "Jingle_Bells.mp3" }, PlayerData.Instance.UnlockedLevel);
    }

    [Theory]
    [InlineData("song-3/BtnTry")]
    [InlineData("song-6/BtnUnlockAds")]
    public void WithNoVideoTheNoticeSaysSoAndCloses(string button)
    {
        // Both buttons ask the ad stub for a video, which always fails and shows the notice.
        // Closing the notice leaves Home with Turkish_March still locked.
        StartGame();

        Click(button);
        Assert.Equal(LocalizationManager.instance.GetString("REWARD_VIDEO_UNAVAILABLE"), TextOf("NoticeMessage/Window/2.Message"));
        Click("NoticeMessage/Window/0.BtnClose");

        Assert.Null(Find("NoticeMessage"));
        Assert.True(HomeController.Instance);
        Assert.DoesNotContain("Turkish_March.mp3", PlayerData.Instance.UnlockedLevel);
    }

    [Fact]
    public void TheSpecialOfferOfTheLoginDayShowsWithItsCountdownAndOpensTheSaleShop()
    {
        StartGame();
        // The 0.6 s wait lets the day-1 offer load. Its countdown has only just begun from 24
        // hours, hence "23 : 59 : 5".
        Program.Wait(0.6f);

        Assert.StartsWith("23 : 59 : 5", TextOf("BtnSale/Time"));
        Click("BtnSale");

        Assert.Equal(SaleType.SPECIAL_OFFER, GSetting.saleType);
        Assert.Equal("Starter Pack", TextOf("SaleShop/Window/PackName"));
        Assert.Equal("-50%", TextOf("SaleShop/Window/Percent"));
    }

    [Fact]
    public void TheSaleButtonHidesOnceTheCountdownIsOver()
    {
        StartGame();
        Program.Wait(0.6f);

        // Once EndCheck is a second in the past, the countdown hides the sale button within the
        // 1.1 s wait.
        GSetting.saleItem.EndCheck = PlayerData.DTimeToUTime(DateTime.Now) - 1;
        Program.Wait(1.1f);

        Assert.Null(Find("BtnSale"));
    }

    [Fact]
    public void TheSaleIsTheGlobalSaleInItsWindowElseTheOfferOfTheDayWithinItsHours()
    {
        double now = PlayerData.DTimeToUTime(DateTime.Now);
        string sale = "{\"PackName\": \"Global\", \"SalePercent\": 30, \"PriceOld\": 3, \"PriceIdOld\": \"o\", \"PriceNew\": 2, \"PriceIdNew\": \"n\", \"EarnType\": \"GOLD\", \"Earn\": 10, \"BonusType\": \"LIVE\", \"Bonus\": 1, \"Hours\": 1, ";
        // The first global sale opens in an hour, and the second is open now and ends in an hour.
        // LoadSale takes the open one, with EndCheck near its end. Removing it falls back to the
        // day-1 "Starter Pack" offer.
        RemoteCfg.Defaults[RemoteKey.GlobalSale] = "[" + sale + Window(now + 3600, now + 7200) + ", " + sale + Window(now - 3600, now + 3600) + "]";
        HomeController home = StartGame();

        home.LoadSale();
        Assert.Equal(SaleType.GLOBAL_SALE, GSetting.saleType);
        Assert.Equal(now + 3600, GSetting.saleItem.EndCheck, tolerance: 300.0);

        GSetting.ListGlobalSale.RemoveAt(1);
        home.LoadSale();
        Assert.Equal("Starter Pack", GSetting.saleItem.PackName);

        // Each case gives no sale: day 2 while an Infinite24hLive time is still ahead, day 3 with
        // IsVIP set, and day 1 with the first login 25 hours back. The last case also hides the
        // sale button.
        AchievementData.SetInt(AchievementType.LOGIN_DAY, 2);
        PlayerPrefs.SetString("Infinite24hLive", (now + 3600).ToString(CultureInfo.InvariantCulture));
        home.LoadSale();
        Assert.Null(GSetting.saleItem);

        AchievementData.SetInt(AchievementType.LOGIN_DAY, 3);
        PlayerPrefs.SetInt("IsVIP", 1);
        home.LoadSale();
        Assert.Null(GSetting.saleItem);

        AchievementData.SetInt(AchievementType.LOGIN_DAY, 1);
        PlayerPrefs.SetString("FirstLoginTimeInDay", (now - 25 * 3600).ToString(CultureInfo.InvariantCulture));
        home.LoadSale();
        Assert.Null(GSetting.saleItem);
        Assert.False(home.btnSale.gameObject.activeSelf);
    }

    static string Window(double start, double end)
    {
        // This writes the two window fields and the closing brace of the object that the sale
        // string opens.
        return "\"StartTime\": " + start.ToString(CultureInfo.InvariantCulture) + ", \"EndTime\": " + end.ToString(CultureInfo.InvariantCulture) + "}";
    }

    [Fact]
    public void TheSaleShopShowsItselfOnTheSecondHomeOfTheSetDay()
    {
        PlayerData.Instance.SetIntValue("PlayerGold", 0);
        // A home count of 1 before start makes this the second home of the day. The sale shop
        // opens by itself instead of the daily reward.
        AchievementData.SetInt(AchievementType.LOAD_HOME_IN_DAY, 1);
        StartGame();

        Program.Wait(0.6f);

        Assert.Equal("Starter Pack", TextOf("SaleShop/Window/PackName"));
        Assert.Null(Find("DailyReward/Window"));
    }

    [Fact]
    public void AWaitingAchievementShowsADotWithTheCountAndOpensTheList()
    {
        PlayerPrefs.SetString("UnlockedAchievement", "1|2");
        PlayerPrefs.SetString("ReceivedAchievement", "1");
        HomeController home = StartGame();

        // With achievements 1 and 2 unlocked and only 1 received, the dot shows with count "1".
        // The list it opens shows "2" waiting.
        Assert.True(home.achievementClaimDot.activeSelf);
        Assert.Equal("1", home.achievementCount.text);
        Click("BtnAchievement");

        Assert.Equal("2", TextOf("AchievementUI/Window/Waiting"));
    }

    [Fact]
    public void FreeItemsOpenThePremiumShopOnFree()
    {
        StartGame();

        Click("BtnFreeItem");

        // Only the FREE tab of the premium shop is found.
        Assert.NotNull(Find("PremiumShop/Window/Tabs/FREE"));
        Assert.Null(Find("PremiumShop/Window/Tabs/LIVE"));
    }

    [Theory]
    [InlineData("Canon_In_D.mp3", 1, true)]
    [InlineData("Canon_In_D.mp3", 3, false)]
    [InlineData(null, 0, false)]
    public void TheChallengeButtonShowsWhileTheChallengeIsNotAllEarned(string challenge, int earn, bool shown)
    {
        // Event notes are turned off, and the note-event button stays hidden in every case. With a
        // cap of 3, earning 1 shows the challenge button, while earning 3 or having no challenge
        // hides it.
        GSetting.isEventNote = false;
        AchievementData.SetInt(AchievementType.ACTIVE_CHALLENGE, 1);
        if (challenge != null)
            PlayerPrefs.SetString("CurrChallenge", challenge);
        PlayerPrefs.SetInt("ChallengeCap", 3);
        PlayerPrefs.SetInt("ChallengeEarn", earn);
        HomeController home = StartGame();
        Program.Wait(0.6f);

        Assert.Equal(shown, home.btnChallenge.gameObject.activeSelf);
        Assert.False(home.btnNoteEvent.gameObject.activeSelf);
        if (shown)
        {
            // The challenge song, Canon_In_D, is song-3. Its challenge UI shows the earned count
            // against the cap.
            Assert.NotNull(Find("song-3/Challenge"));
            Click("BtnChallenge");
            Assert.Equal("Canon In D", TextOf("ChallengeUI/Window/SongName"));
            Assert.Equal("1/3", TextOf("ChallengeUI/Window/Earn"));
        }
    }

    [Fact]
    public void ANewerVersionShowsForceUpdateOnce()
    {
        // A LastVersion of 2.0 with ForceUpdate=1 opens one ForceUpdate popup. Reloading Home does
        // not add a second one under UISupport.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "remoteconfig.txt"), "LastVersion=2.0\nForceUpdate=1\n");
        StartGame();
        Assert.Equal(1, CountUnderUISupport("ForceUpdate"));

        UISupport.Instance.LoadLevel("1.Home");
        Program.Wait(0.1f);

        Assert.Equal(1, CountUnderUISupport("ForceUpdate"));
    }
}
