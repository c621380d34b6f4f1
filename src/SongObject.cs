/*
 * Drives one card in the song list UI. Init is called after songInfor and isFacebookLogin are set:
 * it finds child objects by fixed names, wires the button handlers once, and builds either a song
 * card or a Facebook-login card. For a song, the lock state in PlayerData, the PriceType and a
 * remote config flag decide which of the play, try, unlock, unlock-by-ads or ranking buttons
 * appear. The click handlers pass the song's Path or its list index to shared managers such as
 * HomeController, AdsManager, PremiumShop and LeaderboardUI, and spend currency through
 * PlayerData.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SongObject : MonoBehaviour
{
    /// <summary>
    /// Song shown by this card; it must be set before Init unless isFacebookLogin is true.
    /// </summary>
    public Song songInfor;
    /// <summary>
    /// When true, Init builds the Facebook-login card and never reads songInfor.
    /// </summary>
    public bool isFacebookLogin;

    /// <summary>
    /// Copy of songInfor.Level taken in Init and used to find the song again by Level; the Facebook
    /// card does not update it.
    /// </summary>
    private int songId;
    private Image songImg;
    private Text songIdCount;
    private Image border;
    private Text songName;
    private Text songLevel;
    private Transform starsTransform;
    private Image[] stars;
    private Button btnPlay;
    private Button btnTry;
    private Button btnUnlock;
    private Button btnUnlockAds;
    private Button btnRanking;
    private Button btnFacebookLogin;
    private GameObject objComingSoon;
    private Text lbEarnLogin;
    private GameObject objChallenge;
    private GameObject objEventSong;

    /// <summary>
    /// Guards listener registration so that repeated Init calls on the same card do not add
    /// duplicate click handlers.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// Re-entry guard for BtnPlay_Click.
    /// </summary>
    private bool isPlayClick;

    public void Init()
    {
        if (!isFacebookLogin)
        {
            songId = songInfor.Level;
        }

        songImg = this.gameObject.GetComponent<Image>();
        // The tint is reset because the Facebook branch may have set alpha 0.5 on an earlier Init
        // of this card.
        songImg.color = Color.white;
        if (!isFacebookLogin)
        {
            songImg.sprite = HomeController.Instance.uiAtlas.GetSprite("song_" + songInfor.Theme.ToString());
        }
        else
        {
            songImg.sprite = HomeController.Instance.uiAtlas.GetSprite("facebook_loggedin");
        }

        // Every child below must exist under these exact names; otherwise Find returns null and
        // Init throws.
        border = this.transform.Find("Border").gameObject.GetComponent<Image>();
        songName = this.transform.Find("SongName").gameObject.GetComponent<Text>();
        songLevel = this.transform.Find("Level").gameObject.GetComponent<Text>();
        starsTransform = this.transform.Find("Stars");
        // Exactly three star images, taken from the first three children of Stars.
        stars = new Image[3];
        stars[0] = starsTransform.GetChild(0).gameObject.GetComponent<Image>();
        stars[1] = starsTransform.GetChild(1).gameObject.GetComponent<Image>();
        stars[2] = starsTransform.GetChild(2).gameObject.GetComponent<Image>();
        btnPlay = this.transform.Find("BtnPlay").gameObject.GetComponent<Button>();
        btnTry = this.transform.Find("BtnTry").gameObject.GetComponent<Button>();
        btnUnlock = this.transform.Find("BtnUnlock").gameObject.GetComponent<Button>();
        btnUnlockAds = this.transform.Find("BtnUnlockAds").gameObject.GetComponent<Button>();
        btnRanking = this.transform.Find("BtnRanking").gameObject.GetComponent<Button>();
        btnFacebookLogin = this.transform.Find("BtnFacebookLogin").gameObject.GetComponent<Button>();
        lbEarnLogin = btnFacebookLogin.transform.Find("Achievement").Find("Lb").gameObject.GetComponent<Text>();
        songIdCount = this.transform.Find("Id").gameObject.GetComponent<Text>();


        // Reset to a default state before the branches below, since the card may be initialised
        // again with a different song.
        btnPlay.gameObject.SetActive(true);
        objComingSoon = this.transform.Find("ComingSoon").gameObject;
        objComingSoon.SetActive(false);

        objChallenge = this.transform.Find("Challenge").gameObject;
        objChallenge.SetActive(false);

        objEventSong = this.transform.Find("NoteEvent").gameObject;
        objEventSong.SetActive(false);

        if (!isLoaded)
        {
            btnPlay.onClick.AddListener(BtnPlay_Click);
            btnTry.onClick.AddListener(BtnTry_Click);
            btnUnlock.onClick.AddListener(BtnUnlock_Click);
            btnUnlockAds.onClick.AddListener(BtnUnlockAds_Click);
            btnRanking.onClick.AddListener(BtnRanking_Click);
            btnFacebookLogin.onClick.AddListener(BtnFacebookLogin_Click);
            isLoaded = true;
        }

        // Hidden here first, so the later branches only need to turn it on.
        btnTry.gameObject.SetActive(false);

        if (!isFacebookLogin)
        {
            // A free song is unlocked in PlayerData the first time its card is initialised, so it
            // takes the unlocked branch below.
            if (songInfor.PriceType == Currency.FREE && !PlayerData.Instance.UnlockedLevel.Contains(songInfor.Path))
            {
                PlayerData.Instance.UnlockLevel(songInfor.Path);
            }

            songName.gameObject.SetActive(true);
            btnFacebookLogin.gameObject.SetActive(false);

            // Shows the 1-based position in GSetting.ListSong; a song missing from the list gives
            // -1 + 1 = 0.
            songIdCount.text = (GSetting.ListSong.IndexOf(songInfor) + 1).ToString();
            border.gameObject.SetActive(true);

            if (PlayerData.Instance.UnlockedEventSong.Contains(songInfor.Path))
            {
                objEventSong.SetActive(true);
            }

            // objChallenge was hidden above, so CheckChallenge only has to turn it on.
            CheckChallenge();

            // GSetting.IsUseContentTool shows every song as unlocked, whatever PlayerData holds.
            if (PlayerData.Instance.UnlockedLevel.Contains(songInfor.Path) || GSetting.IsUseContentTool)
            {
                songName.color = Color.white;
                border.sprite = HomeController.Instance.uiAtlas.GetSprite("song_unlock");
                songLevel.gameObject.SetActive(false);
                starsTransform.gameObject.SetActive(true);
                // All stars start gray, and the first song.Star of them are brightened below.
                stars[0].sprite = UISupport.Instance.uiAtlas.GetSprite("star_home_gray");
                stars[1].sprite = UISupport.Instance.uiAtlas.GetSprite("star_home_gray");
                stars[2].sprite = UISupport.Instance.uiAtlas.GetSprite("star_home_gray");
                btnPlay.gameObject.SetActive(true);
                btnTry.gameObject.SetActive(false);
                btnUnlock.gameObject.SetActive(false);
                btnUnlockAds.gameObject.SetActive(false);

                if (FB.IsLoggedIn)
                {
                    btnRanking.gameObject.SetActive(true);
                }
                else
                {
                    btnRanking.gameObject.SetActive(false);
                }

                starsTransform.gameObject.SetActive(true);
                SongScore song = null;
                // Takes the first score whose Path matches; with no score, all three stars stay
                // gray.
                foreach (SongScore s in PlayerData.Instance.ListSongScore)
                {
                    if (s.Path == songInfor.Path)
                    {
                        song = s;
                        break;
                    }
                }

                if (song != null)
                {
                    // song.Star counts into the three-element stars array, so it must be between 0
                    // and 3.
                    for (int i = 0; i < song.Star; i++)
                    {
                        stars[i].sprite = UISupport.Instance.uiAtlas.GetSprite("star_home_bright");
                    }
                }
                else
                {
                }
            }
            else
            {
                // A locked card dims the name to half opacity and the difficulty text to 0.3.
                Color c = Color.white;
                c.a = 0.5f;
                songName.color = c;
                c.a = 0.3f;
                songLevel.color = c;

                border.sprite = HomeController.Instance.uiAtlas.GetSprite("song_lock");
                songLevel.gameObject.SetActive(true);
                // Difficulty is used as a localization key, not as display text.
                songLevel.text = LocalizationManager.instance.GetString(songInfor.Difficulty);
                starsTransform.gameObject.SetActive(false);

                if (songInfor.PriceType == Currency.COMING_SOON)
                {
                    btnPlay.gameObject.SetActive(false);
                    btnTry.gameObject.SetActive(false);
                    btnUnlock.gameObject.SetActive(false);
                    btnUnlockAds.gameObject.SetActive(false);
                    btnRanking.gameObject.SetActive(false);
                    objComingSoon.SetActive(true);
                }
                else if (songInfor.PriceType != Currency.ADS)
                {
                    btnPlay.gameObject.SetActive(false);
                    // The try button appears only when the remote flag is on and the song allows
                    // TryPlay; otherwise it stays hidden from the reset above.
                    if (RemoteCfg.GetBool(RemoteKey.ActiveTryPlay))
                    {
                        if (songInfor.TryPlay)
                        {
                            btnTry.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        btnTry.gameObject.SetActive(false);
                    }

                    btnUnlock.gameObject.SetActive(true);
                    btnUnlockAds.gameObject.SetActive(false);
                    btnRanking.gameObject.SetActive(false);
                    btnUnlock.transform.Find("value").gameObject.GetComponent<Text>().text = songInfor.Price.ToString();
                    if (songInfor.PriceType == Currency.DIAMOND)
                    {
                        btnUnlock.transform.Find("icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_diamond");
                    }
                    else if (songInfor.PriceType == Currency.GOLD)
                    {
                        btnUnlock.transform.Find("icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_gold");
                    }
                    else if (songInfor.PriceType == Currency.LIVE)
                    {
                        btnUnlock.transform.Find("icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_live");
                    }
                }
                else
                {
                    btnPlay.gameObject.SetActive(false);
                    btnTry.gameObject.SetActive(false);
                    btnUnlock.gameObject.SetActive(false);
                    btnUnlockAds.gameObject.SetActive(true);
                    btnRanking.gameObject.SetActive(false);
                }

                starsTransform.gameObject.SetActive(false);
            }

            songName.text = songInfor.Name;
        }
        else
        {
            // Facebook card: the image is dimmed to half opacity once the player is already logged
            // in.
            Color c = Color.white;
            if (FB.IsLoggedIn)
            {
                c.a = 0.5f;
                songImg.color = c;
            }

            songName.gameObject.SetActive(false);
            border.gameObject.SetActive(false);
            songLevel.gameObject.SetActive(false);
            starsTransform.gameObject.SetActive(false);
            btnPlay.gameObject.SetActive(false);
            btnTry.gameObject.SetActive(false);
            btnUnlock.gameObject.SetActive(false);
            btnUnlockAds.gameObject.SetActive(false);
            btnRanking.gameObject.SetActive(false);
            btnFacebookLogin.gameObject.SetActive(true);
            songIdCount.text = string.Empty;

            // The reward label uses the first achievement's Earn and falls back to +5 when no
            // achievements are loaded.
            if (GSetting.ListAchievement == null || GSetting.ListAchievement.Count == 0)
            {
                lbEarnLogin.text = "+5";
            }
            else
            {
                lbEarnLogin.text = "+" + GSetting.ListAchievement[0].Earn.ToString();
            }
        }
    }


    /// <summary>
    /// Shows the challenge marker when challenges are active, both the player's and the global
    /// current challenge are set, and this card's Path is the player's current challenge. It only
    /// ever shows or hides the marker, so a card that is not the challenge relies on Init having
    /// hidden it first.
    /// </summary>
    public void CheckChallenge()
    {
        if (!isFacebookLogin && AchievementData.GetInt(AchievementType.ACTIVE_CHALLENGE) == 1
            && PlayerData.Instance.CurrChallenge != null
            && GSetting.CurrentChallenge != null)
        {
            if (songInfor.Path == PlayerData.Instance.CurrChallenge)
            {
                objChallenge.SetActive(true);
                objChallenge.GetComponent<Image>().sprite = HomeController.Instance.uiAtlas.GetSprite("song_challenge");
                objChallenge.transform.Find("Challenge").gameObject.GetComponent<Image>().sprite = HomeController.Instance.uiAtlas.GetSprite("song_challenge_title");
            }

            // A current challenge with Cap and Earn both equal to 3 hides the marker on any card.
            if (GSetting.CurrentChallenge.Cap == 3 && GSetting.CurrentChallenge.Earn == 3)
            {
                objChallenge.SetActive(false);
            }
        }
    }

    void BtnFacebookLogin_Click()
    {
        AnalyticHelper.Button_Click("song_facebook_login");
        CoreUser.instance.FacebookLogin();
    }

    void BtnPlay_Click()
    {
        // The flag is cleared as soon as PlaySong returns, so it only blocks calls made while
        // PlaySong is still running.
        if (isPlayClick)
        {
            return;
        }

        isPlayClick = true;
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("song_play");
        HomeController.Instance.PlaySong(songInfor.Path, true);
        isPlayClick = false;
    }

    void BtnTry_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Song_Try(songInfor);
        AnalyticHelper.Button_Click("song_try");
        // The shared reward type and the selected index, found by Level, are set before the
        // rewarded ad is requested.
        UISupport.Instance.videoReward = VIDEOREWARD.TRYPLAY;
        GSetting.SelectedId = SongItemData.Instance.GetIndexByLevel(songId);
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.TRYPLAY, null, true, null);
    }

    void BtnUnlock_Click()
    {
        SoundManager.instance.Play(SoundKey.BUY);
        AnalyticHelper.Button_Click("song_unlock");
        // Each currency follows the same steps: check the balance, store the reduced balance under
        // its PlayerData key, unlock by Path, count the unlock for gold or diamond achievements,
        // log the purchase, then start playing at once. Example: 120 gold and a price of 100
        // stores 20 and plays. Too small a balance opens the shop for that currency; other
        // PriceTypes get only the sound and analytics.
        if (songInfor.PriceType == Currency.GOLD)
        {
            if (PlayerData.Instance.Gold >= songInfor.Price)
            {
                PlayerData.Instance.SetIntValue("PlayerGold", PlayerData.Instance.Gold - songInfor.Price);
                PlayerData.Instance.UnlockLevel(songInfor.Path);
                AchievementData.SetInt(AchievementType.UNLOCK_SONG_BY_GOLD, AchievementData.GetInt(AchievementType.UNLOCK_SONG_BY_GOLD) + 1);
                AnalyticHelper.Item_Buy(songInfor.Name, Currency.SONG.ToString(), songInfor.Price, songInfor.PriceType);
                BtnPlay_Click();
            }
            else
            {
                PremiumShop.Instance.Init(ShopType.NONE, Currency.GOLD);
            }
        }
        else if (songInfor.PriceType == Currency.DIAMOND)
        {
            if (PlayerData.Instance.Diamond >= songInfor.Price)
            {
                PlayerData.Instance.SetIntValue("PlayerDiamond", PlayerData.Instance.Diamond - songInfor.Price);
                PlayerData.Instance.UnlockLevel(songInfor.Path);
                AchievementData.SetInt(AchievementType.UNLOCK_SONG_BY_DIAMOND, AchievementData.GetInt(AchievementType.UNLOCK_SONG_BY_DIAMOND) + 1);
                AnalyticHelper.Item_Buy(songInfor.Name, Currency.SONG.ToString(), songInfor.Price, songInfor.PriceType);
                BtnPlay_Click();
            }
            else
            {
                PremiumShop.Instance.Init(ShopType.NONE, Currency.DIAMOND);
            }
        }
        else if (songInfor.PriceType == Currency.LIVE)
        {
            // Unlocking with lives updates no achievement counter.
            if (PlayerData.Instance.Live >= songInfor.Price)
            {
                PlayerData.Instance.SetIntValue("PlayerLive", PlayerData.Instance.Live - songInfor.Price);
                PlayerData.Instance.UnlockLevel(songInfor.Path);
                AnalyticHelper.Item_Buy(songInfor.Name, Currency.SONG.ToString(), songInfor.Price, songInfor.PriceType);
                BtnPlay_Click();
            }
            else
            {
                PremiumShop.Instance.Init(ShopType.NONE, Currency.LIVE);
            }
        }
    }

    void BtnUnlockAds_Click()
    {
        SoundManager.instance.Play(SoundKey.BUY);
        AnalyticHelper.Button_Click("song_unlock_ads");
        // The Path is stored before the ad request, so the unlock target is already set when
        // ShowRewardAds runs.
        UISupport.Instance.videoUnlockLevel = songInfor.Path;
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.UNLOCK_SONG, null, true, null);
    }

    void BtnRanking_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("song_ranking");
        // The leaderboard is keyed by the Path without ".mp3", e.g. "song_a.mp3" becomes "song_a".
        LeaderboardUI.Instance.Init(songInfor.Path.Replace(".mp3", string.Empty));
    }

    /// <summary>
    /// Stores the index of this card's song, found by Level, then opens the DeleteSong popup.
    /// </summary>
    void BtnDeleteSong_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        GSetting.SelectedId = SongItemData.Instance.GetIndexByLevel(songId);
        UISupport.Instance.ShowPopup("DeleteSong", 0f);
    }
}
