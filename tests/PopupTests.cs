/*
 * Runs xUnit tests that drive the game's popups through their UI, covering the daily gift, reward
 * display, the note event, notices, pause, quit and the rating prompt. Each test calls StartGame,
 * then clicks elements by hierarchy path and checks shown texts, player data, achievements or
 * scene state. Data set before StartGame, such as remote defaults, achievement counters and
 * PlayerPrefs, shapes which popups the started game shows. Program.Wait advances time so that
 * closing and flying animations can finish before the checks.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Inherits StartGame, Click, Find, TextOf, CountUnderUISupport and Shipped from GameTest.
/// </summary>
public class PopupTests : GameTest
{
    [Fact]
    public void TheDailyGiftIsClaimedThroughReceiveCurrencyWhichClosesBoth()
    {
        StartGame();
        // Waits 0.6 seconds before reading the daily reward window, which the assertions expect to
        // be showing by then.
        Program.Wait(0.6f);
        Assert.Equal("Day 1", TextOf("DailyReward/Window/Day"));
        Assert.Equal("100", TextOf("DailyReward/Window/Gift/Value"));

        Click("DailyReward/Window/BtnClaim");
        Assert.Equal(100, PlayerData.Instance.Gold);
        Assert.Equal(1, PlayerData.Instance.DailyGiftReceived);
        // Gold is already 100 while the Gold field reads 0, so the field shows the balance from
        // before this reward.
        Assert.Equal("0", TextOf("ReceiveCurrency/Window/Gold/Value"));
        Assert.Equal("100", TextOf("ReceiveCurrency/Window/Earn1/Value"));

        Click("ReceiveCurrency/Window/BtnClaim");
        Program.Wait(1);
        Assert.Null(Find("ReceiveCurrency"));
        Assert.Null(Find("DailyReward/Window"));
        Assert.Equal("100", TextOf("Header/Gold/Value"));

        // Reloading home after the claim checks that the daily reward window is not offered again.
        UISupport.Instance.LoadLevel("1.Home");
        Program.Wait(0.6f);
        Assert.Null(Find("DailyReward/Window"));
    }

    [Fact]
    public void TwoRewardsShowTheAmountsBeforeAndFlyToTheHeader()
    {
        StartGame();
        PlayerData.Instance.SetIntValue("PlayerGold", 150);
        PlayerData.Instance.SetIntValue("PlayerDiamond", 7);

        ReceiveCurrency receive = (ReceiveCurrency)UISupport.Instance.ShowPopup("ReceiveCurrency");
        receive.Init(Currency.GOLD, 100, 2, Currency.DIAMOND, 5, 1);
        // Balances of 150 gold and 7 diamonds minus the earned 100 and 5 give the shown 50 and 2.
        Assert.Equal("50", TextOf("ReceiveCurrency/Window/Gold/Value"));
        Assert.Equal("2", TextOf("ReceiveCurrency/Window/Diamond/Value"));
        Assert.Equal("5", TextOf("ReceiveCurrency/Window/Earn2/Value"));

        Click("ReceiveCurrency/Window/BtnClaim");
        Program.Wait(1);
        Assert.Null(Find("ReceiveCurrency"));
        // After the fly animation the header shows the full balances, 150 and 7.
        Assert.Equal("150", TextOf("Header/Gold/Value"));
        Assert.Equal("7", TextOf("Header/Diamond/Value"));
    }

    [Theory]
    [InlineData("BtnClaim", 1)]
    [InlineData("BtnDoubleRewards", 2)]
    public void ClaimingTheNoteEventPaysEveryStepReachedOnceAndCloses(string button, int times)
    {
        StartGame();
        Program.Wait(0.6f);
        Click("BtnNoteEvent");
        Assert.Equal("20", TextOf("NoteEventUI/Window/Progress/Step/2/Notes"));

        Click("NoteEventUI/Window/" + button);

        Assert.Equal(100 * times, PlayerData.Instance.Gold);
        Assert.Equal(5 * times, PlayerData.Instance.Diamond);
        Assert.Equal(5 + 2 * times, PlayerData.Instance.Live);
        // The achievement counts two steps for either button, because doubling multiplies only the
        // currencies.
        Assert.Equal(2, AchievementData.GetInt(AchievementType.NOTE_EVENT_EARN));
        Assert.Equal("Note_Event_Song.mp3", GSetting.ListSong[0].Path);
        Assert.Contains("Note_Event_Song.mp3", PlayerData.Instance.UnlockedLevel);
        Assert.Equal("Note Event Song", TextOf("song-0/SongName"));
        Assert.NotNull(Find("song-0/BtnPlay"));
        Assert.Equal(1, CountUnderUISupport("UnlockEventSong"));
        // Waits 1.1 seconds for the note event window to close on its own.
        Program.Wait(1.1f);
        Assert.Null(Find("NoteEventUI"));
        Assert.Equal((100 * times).ToString(), TextOf("Header/Gold/Value"));

        // A second claim after closing must pay nothing and must not add the event song again.
        Click("BtnNoteEvent");
        Click("NoteEventUI/Window/BtnClaim");
        Assert.Equal(100 * times, PlayerData.Instance.Gold);
        Assert.Equal(1, GSetting.ListSong.Count(s => s.Path == "Note_Event_Song.mp3"));
    }

    [Theory]
    [InlineData(5, 10, 20, 600, 3)]
    [InlineData(30, 40, 50, 0, 0)]
    public void TheNoteEventPaysTheStepsThe22NotesReach(int count1, int count2, int count3, int gold, int earned)
    {
        int[] counts = { count1, count2, count3 };
        int k = 0;
        // Replaces each "count" number in the shipped note event config, in match order, with the
        // next value from counts. With 5, 10 and 20 the claim is expected to pay 600 gold for 3
        // steps; with 30, 40 and 50 it pays nothing. The defaults are set before StartGame because
        // the game the test starts is expected to use them.
        RemoteCfg.Defaults[RemoteKey.NoteEvent] = Regex.Replace(Shipped[RemoteKey.NoteEvent], "\"count\": \\d+", m => "\"count\": " + counts[k++]);
        StartGame();
        UISupport.Instance.ShowPopup("NoteEventUI");

        Click("NoteEventUI/Window/BtnClaim");

        Assert.Equal(gold, PlayerData.Instance.Gold);
        Assert.Equal(earned, AchievementData.GetInt(AchievementType.NOTE_EVENT_EARN));
    }

    [Fact]
    public void ANoticeShowsTheTextOfItsIdAndClosing()
    {
        StartGame();
        NoticeMessage notice = (NoticeMessage)UISupport.Instance.ShowPopup("NoticeMessage");

        notice.ShowMessage(NoticeMessageId.NOT_ENOUGH_LIVE);
        Assert.Equal("You do not have enough lives.", TextOf("NoticeMessage/Window/2.Message"));
        Click("NoticeMessage/Window/0.BtnClose");

        Assert.Null(Find("NoticeMessage"));
        // Closing the notice also leaves the loading overlay inactive.
        Assert.False(UISupport.Instance.loading.activeSelf);
    }

    [Fact]
    public void ClosingTheNoLifeNoticeGoesHomeWhenTheTreasureShopIsNeeded()
    {
        HomeController home = StartGame();
        // The flag is set before the notice, so that closing it is expected to load a new home
        // with the shop in view.
        GSetting.IsNeedShowTreasureShop = true;
        ((NoticeMessage)UISupport.Instance.ShowPopup("NoticeMessage")).ShowMessage(NoticeMessageId.NOT_ENOUGH_LIVE);

        Click("NoticeMessage/Window/0.BtnClose");

        // The earlier HomeController is destroyed, so Unity's bool conversion gives false.
        Assert.False(home);
        Assert.Equal(Vector3.zero, HomeController.Instance.shopTrans.localPosition);
    }

    [Fact]
    public void ClosingAnErrorNoticeReloadsHome()
    {
        HomeController home = StartGame();
        // Turns the tutorial background on so the test can check that closing the error notice
        // hides it again.
        UISupport.Instance.TutorialBackground.gameObject.SetActive(true);
        ((NoticeMessage)UISupport.Instance.ShowPopup("NoticeMessage")).ShowMessage(LocalizationManager.instance.GetString("DOWNLOAD_ERROR"));

        Click("NoticeMessage/Window/0.BtnClose");

        Assert.False(home);
        Assert.True(HomeController.Instance);
        Assert.False(UISupport.Instance.TutorialBackground.gameObject.activeSelf);
    }

    [Fact]
    public void ClosingTheImportNoticeClosesTheFileSelectorAndGoesToTheHomeTab()
    {
        HomeController home = StartGame();
        // Opens the shop tab first, so that moving back to the home tab can be seen.
        Click("BtnShop");
        ((NoticeMessage)UISupport.Instance.ShowPopup("NoticeMessage")).ShowMessage("IMPORT FILE DONE!");

        Click("NoticeMessage/Window/0.BtnClose");

        Assert.Null(Find("NoticeMessage"));
        Assert.False(FileSelector.Instance.window.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, home.homeTrans.localPosition);
    }

    [Fact]
    public void ClosingTheNoDiamondNoticeInTheGameShowsContinuePlayOverItsBackground()
    {
        StartGame();
        Click("song-2/BtnPlay");
        ((NoticeMessage)UISupport.Instance.ShowPopup("NoticeMessage")).ShowMessage(NoticeMessageId.NOT_ENOUGH_DIAMON);

        Click("NoticeMessage/Window/0.BtnClose");
        // The notice window goes while its background stays behind the ContinuePlay window.
        Program.Wait(0.4f);

        Assert.Null(Find("NoticeMessage/Window"));
        Assert.NotNull(Find("NoticeMessage/Background"));
        Assert.NotNull(Find("ContinuePlay/Window"));
        Assert.False(ContinuePlay.instance.isShowNotice);
    }

    [Fact]
    public void TheBackKeyPausesOnceResumeClosesAndExitOnHomeQuits()
    {
        StartGame();

        // Two back presses must still leave only one PauseGame popup.
        Program.Command("back");
        Program.Command("back");
        Assert.Equal(1, CountUnderUISupport("PauseGame"));
        Assert.True(UISupport.Instance.isPausePopupShow);

        Click("PauseGame/Window/BtnResume");
        Assert.Null(Find("PauseGame"));
        Assert.False(UISupport.Instance.isPausePopupShow);

        // On the home screen, Exit asks the engine to quit.
        Program.Command("back");
        Click("PauseGame/Window/BtnExit");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void LoadingTheStartAgainKeepsOneUISupportSoTheBackKeyPausesOnce()
    {
        StartGame();
        // Loading the init scene again must not leave a second UISupport root.
        SceneManager.LoadScene("0.Init");

        Program.Command("back");

        Assert.Single(Engine.Roots, r => r.name == "UISupport");
        Assert.Equal(1, CountUnderUISupport("PauseGame"));
    }

    [Fact]
    public void InTheGamePauseStopsTimeResumeRestartsItAndExitGoesHome()
    {
        StartGame();
        Click("song-2/BtnPlay");

        Program.Command("back");
        Assert.Equal(0, Time.timeScale);
        Click("PauseGame/Window/BtnResume");
        Assert.Equal(1, Time.timeScale);

        Program.Command("back");
        // In a song, Exit returns home, restores a time scale of 1 and does not quit.
        Click("PauseGame/Window/BtnExit");
        Assert.True(HomeController.Instance);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Engine.quitRequested);
    }

    [Fact]
    public void QuitGameRegistersItsInstance()
    {
        StartGame();

        PopupUI quit = UISupport.Instance.ShowPopup("QuitGame");

        // Compares with Unity's == so that the registered instance and the shown popup must be the
        // same object.
        Assert.True(QuitGame.instance == quit);
    }

    [Fact]
    public void RateNowOpensTheStorePageAndNeverAsksAgain()
    {
        // Three plays and a score of 101 are enough for the prompt to appear at start.
        AchievementData.SetInt(AchievementType.PLAY_COUNT, 3);
        AchievementData.SetInt(AchievementType.GET_SCORE, 101);
        StartGame();
        // The header is hidden while the prompt shows and comes back after the answer.
        Assert.False(UISupport.Instance.header.gameObject.activeSelf);
        Assert.Equal("Do you enjoy the game?\nPlease rate us 5 stars!", TextOf("RateUs/Window/Message"));

        Click("RateUs/Window/BtnYes");

        Assert.True(UISupport.Instance.header.gameObject.activeSelf);
        Assert.Equal(1, AchievementData.GetInt(AchievementType.RATE_FIVE_STAR));
        // The store page address is built from the application identifier.
        Assert.Equal("http://play.google.com/store/apps/details?id=" + Application.identifier, RateUs.GetAppUrl());
        // After the rating the check must not show the prompt again.
        RateUs.CheckAndOpenRate();
        Assert.Null(Find("RateUs"));
    }

    [Theory]
    [InlineData("BtnNo", 1)]
    [InlineData("DontAsk", 99)]
    public void RateLaterCountsAndDontAskStops(string button, int rateLater)
    {
        AchievementData.SetInt(AchievementType.PLAY_COUNT, 3);
        AchievementData.SetInt(AchievementType.GET_SCORE, 101);
        StartGame();

        Click("RateUs/Window/" + button);

        // BtnNo stores RateLater as 1, while DontAsk stores 99.
        Assert.Equal(rateLater, PlayerPrefs.GetInt("RateLater"));
        Assert.Null(Find("RateUs"));
    }

    [Theory]
    [InlineData(2, 500, 0, false)]
    [InlineData(3, 100, 0, false)]
    [InlineData(3, 101, 0, true)]
    [InlineData(3, 300, 1, false)]
    [InlineData(3, 301, 1, true)]
    [InlineData(3, 1000, 2, false)]
    public void RateUsAsksAfterEnoughPlaysAndScore(int plays, int score, int rateLater, bool asks)
    {
        AchievementData.SetInt(AchievementType.PLAY_COUNT, plays);
        AchievementData.SetInt(AchievementType.GET_SCORE, score);
        PlayerPrefs.SetInt("RateLater", rateLater);

        StartGame();

        Assert.Equal(asks, Find("RateUs") != null);
    }
}
