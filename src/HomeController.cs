/*
 * Drives the main menu scene of a song game: it sizes the background, wires the buttons, and
 * slides between three panels (home, shop and settings). It shows a scrolling song list that keeps
 * only a small window of pooled song rows alive as the list scrolls. Start runs the setup in order
 * and starts a delayed coroutine that opens the daily reward, picks a sale or special offer, and
 * shows or hides the challenge and note-event buttons. Update drives the timers for the
 * achievement shake and the sale countdown. Play and let's-go buttons store state in GSetting,
 * return pooled objects through BackupItem, and load the "2.Game" scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.U2D;

public class HomeController : MonoBehaviour
{
    /// <summary>
    /// Set by Awake on the first instance only. PlaySong and BtnLetgo_Click call BackupItem through
    /// it rather than through this.
    /// </summary>
    public static HomeController Instance;

    /// <summary>
    /// Atlas for the bottom tab backgrounds and divider lines used by SetButton; the tab icons come
    /// from UISupport's atlas instead.
    /// </summary>
    [SerializeField]
    public SpriteAtlas uiAtlas;

    //main interface
    public Image Background;
    public Button btnPlay;
    public GameObject objHead;
    public GameObject objHeadLoggedIn;
    public Button btnFreeItem;
    public Button btnAchievement;
    public Button btnFreeItemLoggedIn;
    public Button btnAchievementLoggedIn;
    public Button btnLetgo;
    public Button btnChallenge;
    public Button btnNoteEvent;
    /// <summary>
    /// Path of the song shown as "last played"; LoadLastSong fills it from PlayerData, or from the
    /// first song when none is stored.
    /// </summary>
    string lastSongId;
    public Text lastSongName;

    //bot menu
    public Button btnHome;
    public Button btnShop;
    public Button btnSettings;
    public Image sprLine1;
    public Image sprLine2;

    //level list
    public ScrollRect levelScroll;
    /// <summary>
    /// Found by name under levelScroll in Start; its height is the minimum height LoadSong gives
    /// the list content.
    /// </summary>
    RectTransform viewPort;
    /// <summary>
    /// Scroll content that parents every song row; its local y is what ScrollMoved reads to decide
    /// which rows must exist.
    /// </summary>
    RectTransform contents;
    public Transform headItem;
    public SongObject songPrefab;
    /// <summary>
    /// Song rows that are spawned right now, each named "song-&lt;id&gt;" (or "facebook-login");
    /// ScrollMoved matches rows by these names.
    /// </summary>
    public List<SongObject> allSongItem;
    /// <summary>
    /// True only while LoadSongById is spawning and placing a row, so a scroll callback in that
    /// span does nothing.
    /// </summary>
    bool isLoadingItem;
    bool isLoadListSongDone;
    /// <summary>
    /// Together with songItemDistance, one row takes 275 + 15 = 290 units of vertical space; that
    /// stride sets each row's y and the list height.
    /// </summary>
    const float songItemHeight = 275;
    const float songItemDistance = 15;
    /// <summary>
    /// Total content height set by LoadSong: 290 per row plus 380 for the header area, never less
    /// than the viewport height.
    /// </summary>
    float levelListHeight;
    /// <summary>
    /// Local y of row 0 inside the content; row n sits at startY - n * 290.
    /// </summary>
    float startY;
    float itemScale;

    /// <summary>
    /// Set while the _AniBtnLetgo coroutine runs; Update starts a new run whenever it is false, so
    /// the coroutine restarts about every 0.5 s.
    /// </summary>
    bool isAniLetgoRun;

    //move
    bool isMoving;
    /// <summary>
    /// The three panels share one spot: the one at local zero is visible and currentCenter points
    /// to it, while the others are parked at GSetting.LeftPos or RightPos.
    /// </summary>
    public Transform homeTrans;
    public Transform shopTrans;
    public Transform settingTrans;
    [HideInInspector]
    public Transform currentCenter;
    /// <summary>
    /// Duration passed to MoveToPos and SetMoveTime; at 0 the slide and the isMoving lock last no
    /// time.
    /// </summary>
    public const float switchScreenTimer = 0.0f;

    //achievement
    public GameObject achievementClaimDot;
    bool hasAchievementClaim;
    /// <summary>
    /// Starts at the maximum so the first Update after a claim is found shakes the button at once
    /// instead of after 3 s.
    /// </summary>
    float achievementClaimTimer = achievementClaimMaxTimer;
    const float achievementClaimMaxTimer = 3.0f;
    public Text achievementCount;

    public Camera uiCamera;

    public Button btnLeaderboard;
    public RawImage sprAvatar;
    public Text lbRank;

    public Button btnSale;
    public Text lbSaleTime;
    float saleTimer;

    /// <summary>
    /// A second HomeController leaves Instance pointing at the first one.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    void Start()
    {
        // Caps rendering at 45 fps and allows only single touch for the whole app, not just this
        // scene.
        Application.targetFrameRate = 45;
        Input.multiTouchEnabled = false;
        Resources.UnloadUnusedAssets();
        // Counts home loads in AchievementData; LoadDailyReward and LoadSale compare this count to
        // 1, 2 and 3 to decide which popup opens on which load.
        AchievementData.SetInt(AchievementType.LOAD_HOME_IN_DAY, AchievementData.GetInt(AchievementType.LOAD_HOME_IN_DAY) + 1);
        Debug.Log("LOAD_HOME_IN_DAY " + AchievementData.GetInt(AchievementType.LOAD_HOME_IN_DAY));

        // 1.7777778 is 16:9. At or under it the background stretches across the width and gets its
        // height from ratio times screen height; above it, it stretches across the height and gets
        // its width.
        if (GSetting.ScreenRatio <= 1.7777778f) // reset home background
        {
            Background.rectTransform.SetAnchor(AnchorPresets.HorStretchMiddle);
            Background.rectTransform.sizeDelta = new Vector2(0.0f, GSetting.ScreenRatio * GSetting.ScreenHeight);
        }
        else
        {
            Background.rectTransform.SetAnchor(AnchorPresets.VertStretchCenter);
            Background.rectTransform.sizeDelta = new Vector2(GSetting.ScreenRatio * GSetting.ScreenWidth, 0.0f);            
        }

        UISupport.Instance.header.gameObject.SetActive(true);
        UISupport.Instance.LoadLevelDone();

        btnPlay.onClick.AddListener(BtnPlay_Click);

        btnFreeItem.onClick.AddListener(BtnFreeItem_Click);
        btnAchievement.onClick.AddListener(BtnAchievement_Click);

        btnFreeItemLoggedIn.onClick.AddListener(BtnFreeItem_Click);
        btnAchievementLoggedIn.onClick.AddListener(BtnAchievement_Click);

        btnLetgo.onClick.AddListener(BtnLetgo_Click);
        btnChallenge.onClick.AddListener(BtnChallenge_Click);
        btnNoteEvent.onClick.AddListener(BtnNoteEvent_Click);

        //-------------------------------------
        btnHome.onClick.AddListener(BtnHome_Click);
        btnShop.onClick.AddListener(BtnShop_Click);
        btnSettings.onClick.AddListener(BtnSettings_Click);
        // Starts the let's-go timer once here; after that Update restarts it whenever it ends.
        AniBtnLetgo();
        SetButton(btnHome);
        // Home starts centered and both other panels start parked on the right, which the slide
        // code in the tab handlers expects.
        currentCenter = homeTrans;
        homeTrans.SetLocalPosition(Vector3.zero);
        shopTrans.SetLocalPosition(GSetting.RightPos);
        settingTrans.SetLocalPosition(GSetting.RightPos);
        //-------------------------------------
        viewPort = levelScroll.transform.Find("Viewport").gameObject.GetComponent<RectTransform>();
        // The content and its "Head" child are looked up by name, so the prefab must keep the
        // Viewport/Content/Head hierarchy.
        contents = viewPort.transform.Find("Content").gameObject.GetComponent<RectTransform>();
        headItem = contents.transform.Find("Head");
        allSongItem = new List<SongObject>();
        // Prepares 6 pooled rows before LoadSong spawns the first seven.
        songPrefab.CreatePool(6);

        // The coroutine waits 0.5 s before it runs, so by the time it calls CheckChallenge on
        // allSongItem, LoadSong below has already filled that list.
        StartCoroutine(LoadDailyReward());

        // LoadLastSong must come after LoadSong here only for display; it indexes
        // GSetting.ListSong[0], so the song list must not be empty.
        LoadSong(true);
        levelScroll.onValueChanged.AddListener(ScrollMoved);
        LoadLastSong();

        UISupport.Instance.ShowCurrency();

        // Set elsewhere to reopen the home scene straight onto the shop panel.
        if (GSetting.IsNeedShowTreasureShop)
        {
            BtnShop_Click();
        }

        CheckHasAchivementClaim();

        // Music left playing from a previous scene is paused when the menu opens.
        if (SuperpoweredSDK.Instance.IsPlaying())
        {
            SuperpoweredSDK.Instance.PauseMusic();
        }

        AchievementData.Instance.SetCanShow(true);

        RateUs.CheckAndOpenRate();

        CheckLoggedIn();
        if(GSetting.IsActiveFacebook)
        {
            if (FB.IsLoggedIn && CoreUser.instance.user != null)
            {
                ShowLoggedInPlayerInfor(CoreUser.instance.user);
            }
        }

        btnSale.onClick.AddListener(BtnSale_Click);

        // Shows the force-update popup when the app version differs from the remote LastVersion
        // and ForceUpdate is nonzero; clearing IsCanShowForceUpdate keeps it to once until that
        // flag is set again.
        if (Application.version != RemoteCfg.GetString(RemoteKey.LastVersion) && RemoteCfg.GetInt(RemoteKey.ForceUpdate) != 0 && GSetting.IsCanShowForceUpdate)
        {
            GSetting.IsCanShowForceUpdate = false;
            UISupport.Instance.ShowPopup("ForceUpdate");
        }

        Debug.Log("ActiveDirectContinue " + RemoteCfg.GetBool(RemoteKey.ActiveDirectContinue));
    }
   
    void Update()
    {
        if (!isAniLetgoRun)
            AniBtnLetgo();
        // While a reward is unclaimed, every 3 s the achievement button shakes and its count is
        // refreshed.
        if (hasAchievementClaim)
        {
            achievementClaimTimer += Time.deltaTime;
            if (achievementClaimTimer >= achievementClaimMaxTimer)
            {
                achievementClaimTimer = 0;
                ShowHasAchievementClaim();
            }
        }

        // Once a second while the sale button is visible, the countdown label is refreshed; when
        // the string reads "00 : 00 : 00" the button is hidden, which also ends this check.
        if (btnSale.gameObject.activeSelf && GSetting.saleItem != null)
        {
            saleTimer += Time.deltaTime;
            if (saleTimer >= 1)
            {
                saleTimer = 0;
                string timeString = PlayerData.Instance.GetSaleTimeString(false);
                if (timeString == "00 : 00 : 00")
                {
                    btnSale.gameObject.SetActive(false);
                }
                else
                {
                    lbSaleTime.text = timeString;
                }
            }
        }
    }

    public void CheckLoggedIn()
    {
        if (FB.IsLoggedIn)
        {
            objHead.SetActive(true);
            objHeadLoggedIn.SetActive(false);
        }
        else
        {
            objHead.SetActive(true);
            objHeadLoggedIn.SetActive(false);
        }
    }

    /// <summary>
    /// Only the avatar is loaded; the call is skipped when no avatar image is assigned.
    /// </summary>
    public void ShowLoggedInPlayerInfor(UserEntry user)
    {
        if (sprAvatar != null)
        {
            StartCoroutine(LoadAvatar(user.photoUrl));
        }
    }
    /// <summary>
    /// On a download error the message is logged and the avatar keeps its current texture.
    /// </summary>
    IEnumerator LoadAvatar(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
            Debug.Log(www.error);
        else
        {
            Debug.Log("LoadAvatar");
            sprAvatar.texture = www.texture;
        }
    }

    /// <summary>
    /// With isWasteLive, one live is spent before the song starts; with no lives left, the premium
    /// shop opens on lives and no song starts.
    /// </summary>
    public void PlaySong(string songPath, bool isWasteLive)
    {
        if (isWasteLive)
        {
            if (PlayerData.Instance.Live >= 1)
            {
                AchievementData.Instance.SetCanShow(false);
                PlayerData.Instance.SetIntValue("PlayerLive", PlayerData.Instance.Live - 1);
                PlaySong(songPath);
            }
            else
            {
                PremiumShop.Instance.Init(ShopType.NONE, Currency.LIVE);
            }
        }
        else
        {
            AchievementData.Instance.SetCanShow(false);
            PlaySong(songPath);
        }
    }

    /// <summary>
    /// Resolves songPath to an index in GSetting.ListSong, falling back to index 0 when no path
    /// matches, then loads the game scene. If the list is empty it is loaded first, because the
    /// lookup and the game need it.
    /// </summary>
    void PlaySong(string songPath)
    {
        if (GSetting.ListSong == null || GSetting.ListSong.Count == 0)
        {
            SongItemData.Instance.LoadData();
        }
        GSetting.GameMode = GameMode.NORMAL;
        GSetting.LineMode = LineMode.THREE;
        int id = -1;
        for (int i = 0; i < GSetting.ListSong.Count; ++i)
        {
            if (GSetting.ListSong[i].Path == songPath)
            {
                id = i;
                break;
            }
        }
        if (id == -1)
        {
            id = 0;
        }
        GSetting.SelectedId = id;
        // Objects in GSetting.AllFileObject go back to their pools before the scene change, and
        // the list is emptied so the game scene starts with none.
        for (int i = 0; i < GSetting.AllFileObject.Count; i++)
        {
            GSetting.AllFileObject[i].Recycle();
        }
        GSetting.AllFileObject.Clear();
        // Fades the menu music out over 0.5 s instead of cutting it off.
        SuperpoweredSDK.Instance.SmoothStop(0.5f);
        PlayerData.Instance.SetLastSongId(songPath);
        ShopManager.Instance.BackupItem();
        // Recycles this scene's song rows as well as the shop's items so neither set is left
        // spawned when the scene unloads.
        Instance.BackupItem();
        AchievementData.SetInt(AchievementType.SONG_START, AchievementData.GetInt(AchievementType.SONG_START) + 1);
        UISupport.Instance.LoadLevel("2.Game");
    }

    /// <summary>
    /// A claim is pending when any unlocked achievement id is missing from the received list. The
    /// result drives both the red dot and the shake timer in Update.
    /// </summary>
    public void CheckHasAchivementClaim()
    {
        bool hasClaim = false;
        foreach (int achievementID in PlayerData.Instance.UnlockedAchievement)
        {
            if (!PlayerData.Instance.ReceivedAchievement.Contains(achievementID))
            {
                hasClaim = true;
                break;
            }
        }
        hasAchievementClaim = hasClaim;
        achievementClaimDot.SetActive(hasClaim);
    }
    void ShowHasAchievementClaim()
    {
        // Shows unlocked minus received, e.g. 5 unlocked and 3 received gives "2".
        int showCount = PlayerData.Instance.UnlockedAchievement.Count - PlayerData.Instance.ReceivedAchievement.Count;
        achievementCount.text = showCount.ToString();
        Shake(btnAchievement.transform, 0.5f);
    }

    /// <summary>
    /// Sets GSetting.SelectedId to the stored last song, or the first song when nothing is stored.
    /// If the stored path is not in the list, SelectedId keeps its earlier value, and the label
    /// shows that song.
    /// </summary>
    void LoadLastSong()
    {
        if (PlayerData.Instance.LastSongId == string.Empty)
        {
            lastSongId = GSetting.ListSong[0].Path;
        }
        else
            lastSongId = PlayerData.Instance.LastSongId;

        for (int i = 0; i < GSetting.ListSong.Count; ++i)
        {
            if (GSetting.ListSong[i].Path == lastSongId)
            {
                GSetting.SelectedId = i;
                break;
            }
        }
        lastSongName.text = GSetting.ListSong[GSetting.SelectedId].Name;
    }

    IEnumerator LoadDailyReward()
    {
        // The 0.5 s delay lets Start finish building the song list before this code reads
        // allSongItem.
        yield return new WaitForSeconds(0.5f);
        Debug.Log("Received: " + PlayerData.Instance.DailyGiftReceived + " Unlocked: "+ PlayerData.Instance.DailyGiftUnlocked);
        if (PlayerData.Instance.DailyGiftReceived < PlayerData.Instance.DailyGiftUnlocked)
        {
            // The daily reward opens only on the first home load counted for the day, and only
            // when fewer gifts were received than unlocked.
            if (AchievementData.GetInt(AchievementType.LOAD_HOME_IN_DAY) == 1)
            {
                DailyReward.Instance.Init();
            }
        }
        //--- active sale 
        LoadSale();
        // Challenge handling runs only when the ACTIVE_CHALLENGE flag is 1 and no note event is
        // on; otherwise the challenge button keeps its scene state.
        if (AchievementData.GetInt(AchievementType.ACTIVE_CHALLENGE) == 1 && !GSetting.isEventNote)
        {
            GSetting.CurrentChallenge = PlayerData.Instance.GetCurrChallenge();
            if (GSetting.CurrentChallenge != null)
            {
                // The challenge popup opens by itself only on the third home load and only when
                // the remote flag allows it.
                if (RemoteCfg.GetBool(RemoteKey.ChallengeAutoShow) && AchievementData.GetInt(AchievementType.LOAD_HOME_IN_DAY) == 3)
                {
                    Debug.Log(GSetting.CurrentChallenge.Path);
                    ChallengeUI.Instance.Init();
                }
            }
            if (GSetting.CurrentChallenge == null)
            {
                btnChallenge.gameObject.SetActive(false);
            }
            else if (GSetting.CurrentChallenge.Cap == 3 && GSetting.CurrentChallenge.Earn == 3)
            {
                btnChallenge.gameObject.SetActive(false);
            }
            else
                btnChallenge.gameObject.SetActive(true);
            // Each spawned row updates its own challenge mark now that GSetting.CurrentChallenge
            // is set.
            for (int i = 0; i < allSongItem.Count; ++i)
            {
                allSongItem[i].CheckChallenge();
            }
        }
        // The note-event button shows only during an event and while fewer than 3 note-event
        // rewards were earned.
        if(GSetting.isEventNote && AchievementData.GetInt(AchievementType.NOTE_EVENT_EARN) < 3)
        {
            btnNoteEvent.gameObject.SetActive(true);
        }
        else
            btnNoteEvent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Picks at most one offer into GSetting.saleItem. It tries the first global sale whose start
    /// and end times bracket now (both strict), then the special offer whose LoginDay equals the
    /// current login day. It drops an offer that gives 24-hour lives while infinite lives are still
    /// running, or VIP to a player who is already VIP.
    /// </summary>
    public void LoadSale()
    {
        GSetting.saleItem = null;
        Debug.Log("GlobalSale: " + GSetting.ListGlobalSale.Count);
        Debug.Log("SpecialOffer: " + GSetting.ListSpecialOffer.Count);
        double currentTime = PlayerData.DTimeToUTime(System.DateTime.Now);
        foreach (GlobalSaleItem gsi in GSetting.ListGlobalSale)
        {
            if(currentTime > gsi.StartTime && currentTime < gsi.EndTime)
            {
                Debug.Log("GlobalSaleItem");
                GSetting.saleType = SaleType.GLOBAL_SALE;
                GSetting.saleItem = new SaleItem(gsi);
                // A global sale counts down to its own end time.
                GSetting.saleItem.EndCheck = gsi.EndTime;
                break;
            }    
        }
        // Filters the global pick here, before the special-offer step, so that a dropped global
        // sale lets a special offer take its place.
        if(GSetting.saleItem != null)
        {
            if(GSetting.saleItem.EarnType == Currency.LIVE24H)
            {
                if(PlayerData.DTimeToUTime(System.DateTime.Now) < PlayerData.Instance.Infinite24hLive)
                {
                    GSetting.saleItem = null;
                }
            }
            if (GSetting.saleItem != null && GSetting.saleItem.EarnType == Currency.VIP)
            {
                if (PlayerData.Instance.IsVIP)
                {
                    GSetting.saleItem = null;
                }
            }
        }
        if (GSetting.saleItem == null)
        {
            int currLoginDay = AchievementData.GetInt(AchievementType.LOGIN_DAY);
            Debug.Log("currLoginDay " + currLoginDay);
            foreach (SpecialOfferItem spItem in GSetting.ListSpecialOffer)
            {
                if(spItem.LoginDay == currLoginDay)
                {
                    Debug.Log("SpecialOfferItem");
                    GSetting.saleType = SaleType.SPECIAL_OFFER;
                    GSetting.saleItem = new SaleItem(spItem);
                    // A special offer ends Hours after the first login of the day, e.g. first
                    // login at 08:00 with Hours = 6 gives an end at 14:00.
                    GSetting.saleItem.EndCheck = PlayerData.Instance.FirstLoginTimeInDay + GSetting.saleItem.Hours * 3600;
                    break;
                }
            }

            double currTime = PlayerData.DTimeToUTime(System.DateTime.Now);
            // Hours elapsed since the first login today; with Hours = 6, a check at 15:00 after an
            // 08:00 login gives 7 > 6 and drops the offer.
            float checkHours = (float)(currTime - PlayerData.Instance.FirstLoginTimeInDay) / 3600;
            Debug.Log(PlayerData.UTimeToDTime(PlayerData.Instance.FirstLoginTimeInDay));
            if (GSetting.saleItem != null && checkHours > GSetting.saleItem.Hours)
            {
                GSetting.saleItem = null;
                Debug.Log("Set Null");
            }
        }
        // Runs the same LIVE24H and VIP filters again so a special offer picked just above is
        // filtered too.
        if (GSetting.saleItem != null)
        {
            if (GSetting.saleItem.EarnType == Currency.LIVE24H)
            {
                if (PlayerData.DTimeToUTime(System.DateTime.Now) < PlayerData.Instance.Infinite24hLive)
                {
                    GSetting.saleItem = null;
                }
            }
            if (GSetting.saleItem != null && GSetting.saleItem.EarnType == Currency.VIP)
            {
                if (PlayerData.Instance.IsVIP)
                {
                    GSetting.saleItem = null;
                }
            }
        }
        if (GSetting.saleItem != null)
        {
            Debug.Log(GSetting.saleItem.PackName);
            lbSaleTime.text = PlayerData.Instance.GetSaleTimeString(false);
            btnSale.gameObject.SetActive(true);            
            // The sale shop opens by itself only on the second home load of the day, once the
            // login-day count reaches the remote SaleAutoShowDay and the remote flag is on.
            if (RemoteCfg.GetBool(RemoteKey.SaleAutoShow) && AchievementData.GetInt(AchievementType.LOGIN_DAY) >= RemoteCfg.GetInt(RemoteKey.SaleAutoShowDay) && AchievementData.GetInt(AchievementType.LOAD_HOME_IN_DAY) == 2)
            {
                SaleShop.Instance.Init();
            }
        }
        else
            btnSale.gameObject.SetActive(false);
    }

    void BtnFreeItem_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("home_free_item");
        PremiumShop.Instance.Init(ShopType.FREE, Currency.NONE);
    }
    void BtnAchievement_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("home_achievement");
        AchievementUI.Instance.Init();
    }
    /// <summary>
    /// Starts the first song whose Level is 0 (SelectedId is unchanged if none has it). Unlike
    /// BtnLetgo_Click, it does not spend a live or recycle pooled objects.
    /// </summary>
    void BtnPlay_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        for (int i = 0; i < GSetting.ListSong.Count; ++i)
        {
            if(GSetting.ListSong[i].Level == 0)
            {
                GSetting.SelectedId = i;
                break;
            }
        }

        GSetting.GameMode = GameMode.NORMAL;
        GSetting.LineMode = LineMode.THREE;
        UISupport.Instance.LoadLevel("2.Game");
    }

    void BtnChallenge_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.ChallengeClick();
        AnalyticHelper.Button_Click("home_challenge");
        ChallengeUI.Instance.Init();
    }

    /// <summary>
    /// isMoving blocks a second tab switch while a slide is running. Clicking the tab that is
    /// already centered still plays the sound, logs the click and refreshes the tab art, then
    /// clears the lock.
    /// </summary>
    public void BtnHome_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("home_home");

        if (isMoving)
            return;
        isMoving = true;

        SetButton(btnHome);

        if (currentCenter == homeTrans)
        {
            isMoving = false;
            return;
        }
        if (currentCenter == shopTrans)
        {
            // Before the slide, the panels that are not involved are parked on the sides, so the
            // outgoing panel leaves one way and home is placed on the opposite side.
            homeTrans.SetLocalPosition(GSetting.RightPos);
            settingTrans.SetLocalPosition(GSetting.RightPos);

            UISupport.Instance.MoveToPos(shopTrans, GSetting.LeftPos, switchScreenTimer);
            UISupport.Instance.MoveToPos(homeTrans, Vector3.zero, switchScreenTimer);
            StartCoroutine(SetMoveTime(switchScreenTimer));
        }
        else if (currentCenter == settingTrans)
        {
            homeTrans.SetLocalPosition(GSetting.LeftPos);
            shopTrans.SetLocalPosition(GSetting.RightPos);

            UISupport.Instance.MoveToPos(settingTrans, GSetting.RightPos, switchScreenTimer);
            UISupport.Instance.MoveToPos(homeTrans, Vector3.zero, switchScreenTimer);
            StartCoroutine(SetMoveTime(switchScreenTimer));
        }

        // currentCenter changes at once, not when the slide ends, so the next click compares
        // against the target panel.
        currentCenter = homeTrans;
        View3DBall.Instance.Hide3DBall();
    }

    public void BtnShop_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("home_shop");

        if (isMoving)
            return;
        isMoving = true;

        SetButton(btnShop);

        if (currentCenter == shopTrans)
        {
            isMoving = false;
            return;
        }

        // ShopManager reloads its current shop each time the shop panel is entered, from either
        // other panel.
        if (currentCenter == homeTrans)
        {
            ShopManager.Instance.ReloadCurrShop();
            shopTrans.SetLocalPosition(GSetting.LeftPos);
            settingTrans.SetLocalPosition(GSetting.RightPos);
            UISupport.Instance.MoveToPos(homeTrans, GSetting.RightPos, switchScreenTimer);
            UISupport.Instance.MoveToPos(shopTrans, Vector3.zero, switchScreenTimer);
            StartCoroutine(SetMoveTime(switchScreenTimer));
        }
        else if (currentCenter == settingTrans)
        {
            ShopManager.Instance.ReloadCurrShop();
            shopTrans.SetLocalPosition(GSetting.LeftPos);
            homeTrans.SetLocalPosition(GSetting.RightPos);

            UISupport.Instance.MoveToPos(settingTrans, GSetting.RightPos, switchScreenTimer);
            UISupport.Instance.MoveToPos(shopTrans, Vector3.zero, switchScreenTimer);
            StartCoroutine(SetMoveTime(switchScreenTimer));
        }
        currentCenter = shopTrans;
        // Only the shop decides whether the 3D ball shows; the home and settings handlers always
        // hide it.
        ShopManager.Instance.CheckShow3DBall();
    }

    public void BtnSettings_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("home_setting");

        if (isMoving)
            return;
        isMoving = true;
        
        SetButton(btnSettings);
        if (currentCenter == settingTrans)
        {
            isMoving = false;
            return;
        }
        if (currentCenter == homeTrans)
        {
            settingTrans.SetLocalPosition(GSetting.RightPos);
            shopTrans.SetLocalPosition(GSetting.RightPos);

            UISupport.Instance.MoveToPos(homeTrans, GSetting.LeftPos, switchScreenTimer);
            UISupport.Instance.MoveToPos(settingTrans, Vector3.zero, switchScreenTimer);
            StartCoroutine(SetMoveTime(switchScreenTimer));
        }
        else if (currentCenter == shopTrans)
        {
            settingTrans.SetLocalPosition(GSetting.RightPos);
            homeTrans.SetLocalPosition(GSetting.LeftPos);

            UISupport.Instance.MoveToPos(shopTrans, GSetting.LeftPos, switchScreenTimer);
            UISupport.Instance.MoveToPos(settingTrans, Vector3.zero, switchScreenTimer);
            StartCoroutine(SetMoveTime(switchScreenTimer));
        }
            
        currentCenter = settingTrans;
        View3DBall.Instance.Hide3DBall();
    }

    /// <summary>
    /// Gives the chosen tab its "click" background and "active" icon and the other two their normal
    /// art. It also swaps the two divider lines; SetNativeSize resizes each line because the line
    /// sprites differ in size.
    /// </summary>
    void SetButton(Button button)
    {
        if (button == btnHome)
        {
            btnHome.GetComponent<Image>().sprite = uiAtlas.GetSprite("btn_home_left_click");
            btnShop.GetComponent<Image>().sprite = uiAtlas.GetSprite("btn_home_center");
            btnSettings.GetComponent<Image>().sprite = uiAtlas.GetSprite("btn_home_right");

            btnHome.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_music_active");
            btnShop.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_shop_deactive");
            btnSettings.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_setting_deactive");

            sprLine1.sprite = uiAtlas.GetSprite("line_3");
            sprLine2.sprite = uiAtlas.GetSprite("line_2");

            sprLine1.SetNativeSize();
            sprLine2.SetNativeSize();
        }
        else if (button == btnShop)
        {
            btnHome.GetComponent<Image>().sprite = uiAtlas.GetSprite("btn_home_left");
            btnShop.GetComponent<Image>().sprite = uiAtlas.GetSprite("btn_home_center_click");
            btnSettings.GetComponent<Image>().sprite = uiAtlas.GetSprite("btn_home_right");

            btnHome.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_music_deactive");
            btnShop.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_shop_active");
            btnSettings.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_setting_deactive");

            sprLine1.sprite = uiAtlas.GetSprite("line_3");
            sprLine2.sprite = uiAtlas.GetSprite("line_4");

            sprLine1.SetNativeSize();
            sprLine2.SetNativeSize();
        }
        else if (button == btnSettings)
        {
            btnHome.GetComponent<Image>().sprite = uiAtlas.GetSprite("btn_home_left");
            btnShop.GetComponent<Image>().sprite = uiAtlas.GetSprite("btn_home_center");
            btnSettings.GetComponent<Image>().sprite = uiAtlas.GetSprite("btn_home_right_click");

            btnHome.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_music_deactive");
            btnShop.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_shop_deactive");
            btnSettings.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_setting_active");

            sprLine1.sprite = uiAtlas.GetSprite("line_1");
            sprLine2.sprite = uiAtlas.GetSprite("line_4");

            sprLine1.SetNativeSize();
            sprLine2.SetNativeSize();
        }
    }

    /// <summary>
    /// Releases the tab-switch lock after the slide time has passed.
    /// </summary>
    IEnumerator SetMoveTime(float timer)
    {
        yield return new WaitForSeconds(timer);
        isMoving = false;
    }

    /// <summary>
    /// Starts GSetting.SelectedId, which LoadLastSong set at scene start, spending one live. With
    /// no lives, it opens the premium shop on lives instead.
    /// </summary>
    void BtnLetgo_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        AnalyticHelper.Button_Click("home_lets_go");
        if (PlayerData.Instance.Live >= 1)
        {
            AchievementData.Instance.SetCanShow(false);
            PlayerData.Instance.SetIntValue("PlayerLive", PlayerData.Instance.Live - 1);
            for (int i = 0; i < GSetting.AllFileObject.Count; i++)
            {
                GSetting.AllFileObject[i].Recycle();
            }
            GSetting.AllFileObject.Clear();
            ShopManager.Instance.BackupItem();
            Instance.BackupItem();
            GSetting.GameMode = GameMode.NORMAL;
            GSetting.LineMode = LineMode.THREE;

            AchievementData.SetInt(AchievementType.SONG_START, AchievementData.GetInt(AchievementType.SONG_START) + 1);
            UISupport.Instance.LoadLevel("2.Game");
        }
        else
        {
            PremiumShop.Instance.Init(ShopType.NONE, Currency.LIVE);
        }
    }

    void BtnLeaderboard_Click()
    {

    }

    public void MoveToTreasureShop()
    {
        StartCoroutine(_MoveToTreasureShop());
    }
   
    /// <summary>
    /// Switches to the shop panel, then after 0.3 s opens the treasure tab; the tab opens even when
    /// the switch was blocked by isMoving.
    /// </summary>
    IEnumerator _MoveToTreasureShop()
    {
        BtnShop_Click();
        yield return new WaitForSeconds(0.3f);
        ShopManager.Instance.ShowShop(ShopType.TREASURE);
    }

    void BtnSale_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        // Logs the click under the kind of offer LoadSale picked.
        if (GSetting.saleType == SaleType.GLOBAL_SALE)
        {
            AnalyticHelper.BtnGlobalSale();
        }
        else
            AnalyticHelper.BtnSpecialOffer();
        SaleShop.Instance.Init();
    }
    void BtnNoteEvent_Click()
    {
        SoundManager.instance.Play(SoundKey.CLICK);
        UISupport.Instance.ShowPopup("NoteEventUI");
    }
    #region Level List
    /// <summary>
    /// Keeps rows for eight ids around the visible spot, from min-2 to min+5. For example, with 20
    /// songs and no login row, the list is 6180 high; the first content y of -2280 gives min =
    /// (int)(-(-3090 + 900 + 2280) / 290) = (int)(-0.31) = 0, so ids -2 to 5 are kept and negative
    /// ids are never spawned.
    /// </summary>
    void ScrollMoved(Vector2 delta)
    {
        if (isLoadingItem)
            return;
        float y = contents.localPosition.y;
        int min = (int)(-(-levelListHeight / 2 + 900 - y) / (songItemHeight + songItemDistance));
        int[] pos = new int[] { min - 2, min - 1, min, min + 1, min + 2, min + 3, min + 4, min + 5 };
        // Rows whose names are not in the window go back to the pool and leave allSongItem.
        for (int i = 0; i < allSongItem.Count; ++i)
        {
            bool hasRec = true;
            for (int j = 0; j < pos.Length; ++j)
            {
                if (allSongItem[i].name == "song-" + pos[j].ToString())
                {
                    hasRec = false;
                    break;
                }
            }            
            if (hasRec)
            {
                SongObject songObj = allSongItem[i];
                allSongItem.Remove(songObj);
                songObj.Recycle();
            }
        }
        for (int i = 0; i < pos.Length; ++i)
        {
            bool hasPos = true;
            for (int j = 0; j < allSongItem.Count; ++j)
            {
                if (allSongItem[j].name == "song-" + pos[i].ToString())
                {
                    hasPos = false;
                    break;
                }
            }
            // Highest valid id: ListSong.Count - 1, or ListSong.Count when the login row holds id
            // 0 (Facebook active and not logged in) and songs shift down by one.
            int songCount = GSetting.ListSong.Count;
            if (GSetting.IsActiveFacebook)// only active facebook if remote config
            {
                if (FB.IsLoggedIn)
                {
                    songCount -= 1;
                }
            }
            else
            {
                songCount -= 1;
            }
            // Only ids in the window that have no row yet, and that are in range, are spawned.
            if (hasPos && pos[i] >= 0 && pos[i] <= songCount)
            {
                LoadSongById(pos[i]);
            }
        }
    }

    /// <summary>
    /// Sets the content height, positions the header and first rows, and respawns rows 0 to 6. The
    /// row count is the song count plus one when the Facebook login row is shown. With isFirst the
    /// content scrolls to the top; otherwise the scroll position is kept.
    /// </summary>
    public void LoadSong(bool isFirst)
    {
        isLoadListSongDone = false;
        int songCount = GSetting.ListSong.Count + 1;
        if (GSetting.IsActiveFacebook)// only active facebook if remote config
        {
            if (FB.IsLoggedIn)
            {
                songCount -= 1;
            }
        }
        else
        {
            songCount -= 1;
        }
        // For example, 20 songs and no login row give 290 * 20 + 380 = 6180.
        levelListHeight = (songItemHeight + songItemDistance) * songCount + 380.0f;
            
        Debug.Log("levelListHeight " + levelListHeight + " - " + viewPort.sizeDelta.y);
        if (levelListHeight < viewPort.sizeDelta.y)
        {
            levelListHeight = viewPort.sizeDelta.y;
            Debug.Log("levelListHeight " + levelListHeight);
        }
        contents.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, levelListHeight);
        if (isFirst)
        {
            headItem.SetLocalPosition(new Vector3(0, levelListHeight / 2 - 190.0f));
            // For 6180 the header sits at 3090 - 190 = 2900 and the content starts at -3090 + 960
            // - 150 = -2280, which shows the top of the list.
            contents.SetLocalPosition(new Vector3(0, -levelListHeight / 2 + 960 - 150f, 0));
        }
        // For 6180 this gives (6180 - 275) / 2 - 380 = 2572.5, so row 3 sits at 2572.5 - 870 =
        // 1702.5.
        startY = (levelListHeight - songItemHeight) / 2 - 380;

        for (int i = 0; i < allSongItem.Count; ++i)
        {
            allSongItem[i].Recycle();
        }
        allSongItem.Clear();

        // Ids past the last row return null from LoadSongById, so short lists spawn fewer than
        // seven rows.
        for (int i = 0; i < 7; ++i)
        {
            LoadSongById(i);
        }
        isLoadListSongDone = true;
    }

    /// <summary>
    /// Spawns one pooled row for list position id and adds it to allSongItem. It returns null for
    /// an id past the last row. When the Facebook login row is shown, id 0 becomes that row and id
    /// n shows song n - 1; otherwise id n shows song n.
    /// </summary>
    public SongObject LoadSongById(int id)
    {
        int songCount = GSetting.ListSong.Count ;
        if (GSetting.IsActiveFacebook)// only active facebook if remote config
        {
            if (FB.IsLoggedIn)
            {
                songCount -= 1;
            }
        }
        else
        {
            songCount -= 1;
        }
        if (id > songCount)
            return null;
        isLoadingItem = true;
        SongObject songI = songPrefab.Spawn();
        if(!GSetting.IsActiveFacebook)//not active
        {
            songI.isFacebookLogin = false;
            songI.name = "song-" + id.ToString();
            songI.transform.SetParent(contents);
            songI.transform.SetScale(Vector3.one);
            songI.transform.SetLocalPosition(new Vector3(0, (startY - id * (songItemHeight + songItemDistance))));
            songI.songInfor = GSetting.ListSong[id];
            songI.Init();
        }
        else// active
        {
            if(FB.IsLoggedIn)// Logged In
            {
                songI.isFacebookLogin = false;
                songI.name = "song-" + id.ToString();
                songI.transform.SetParent(contents);
                songI.transform.SetScale(Vector3.one);
                songI.transform.SetLocalPosition(new Vector3(0, (startY - id * (songItemHeight + songItemDistance))));
                songI.songInfor = GSetting.ListSong[id];
                songI.Init();
            }
            else// not Login yet
            {
                // The login row has no song data; it is flagged with isFacebookLogin and sits at
                // startY.
                if(id == 0)
                {
                    songI.name = "facebook-login";
                    songI.transform.SetParent(contents);
                    songI.transform.SetScale(Vector3.one);
                    songI.transform.SetLocalPosition(new Vector3(0, startY));
                    songI.isFacebookLogin = true;
                    songI.Init();
                }
                else
                {
                    songI.isFacebookLogin = false;
                    int index = id - 1;
                    songI.name = "song-" + id.ToString();

                    songI.transform.SetParent(contents);
                    songI.transform.SetScale(Vector3.one);
                    songI.transform.SetLocalPosition(new Vector3(0, (startY - id * (songItemHeight + songItemDistance))));
                    songI.songInfor = GSetting.ListSong[index];
                    songI.Init();
                }
            }
        }       
        allSongItem.Add(songI);
        isLoadingItem = false;
        return songI;
    }

    /// <summary>
    /// Returns every spawned song row to the pool before a scene change; an error during recycling
    /// is logged and does not stop the caller.
    /// </summary>
    public void BackupItem()
    {
        try
        {
            for (int i = 0; i < allSongItem.Count; ++i)
            {
                allSongItem[i].Recycle();
            }
            allSongItem.Clear();
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }
    #endregion

    void AniBtnLetgo()
    {
        isAniLetgoRun = true;
        StartCoroutine(_AniBtnLetgo(0.5f));
    }

    /// <summary>
    /// Only counts off timer seconds of frames and then clears isAniLetgoRun, which lets Update
    /// start the next run.
    /// </summary>
    IEnumerator _AniBtnLetgo(float timer)
    {
        if (timer > 0.0f)
        {
            float t = 0f;
            while (t < 1.0f)
            {
                t += Time.deltaTime / timer;
                yield return null;
            }
        }
        isAniLetgoRun = false;
    }

    public void Shake(Transform transform, float timer)
    {
        StartCoroutine(_Shake(transform, timer));
    }

    /// <summary>
    /// Each frame sets a random z angle of up to ±10 degrees for timer seconds, then restores the
    /// starting rotation.
    /// </summary>
    IEnumerator _Shake(Transform transform, float timer)
    {
        float shakeRange = 20.0f;
        Quaternion originalRotation = transform.rotation;
        if (timer > 0.0f)
        {
            float t = 0f;
            while (t < 1.0f)
            {
                t += Time.deltaTime / timer;
                float z = UnityEngine.Random.value * shakeRange - shakeRange / 2;
                transform.eulerAngles = new Vector3(originalRotation.x, originalRotation.y, originalRotation.z + z);
                yield return null;
            }
        }
        transform.rotation = originalRotation;
    }

    /// <summary>
    /// Frees assets left unused once the home scene is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }
}
