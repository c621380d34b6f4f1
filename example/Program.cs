// The host's part, which Unity's editor and player do in the real game: it builds the scenes
// "0.Init", "1.Home" and "2.Game" with every field wired as the editor would, runs the frame
// loop, and reads the player's commands on standard input, printing after each what it changed:
//   show [name]   the active objects (texts in quotes, sprite names in brackets, @x,y when moved)
//   click <name or a/b path>   presses that button
//   scroll <y>    drags the song list to y
//   back          presses the back key (Escape)
//   wait <seconds>   lets time pass
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One simulated frame lasts 1/45 s, about 0.022 s. Wait(0.1f) therefore steps five frames, and
    /// t is about 0.111 after the fifth.
    /// </summary>
    public const float FrameTime = 1f / 45;
    /// <summary>
    /// The same atlas object goes to both UISupport and HomeController, so sprite lookups in either
    /// scene read one atlas.
    /// </summary>
    static readonly SpriteAtlas uiAtlas = new SpriteAtlas { name = "UIAtlas" };

    /// <summary>
    /// Runs the session. It loads the init scene and lets five frames pass. Then, for each input
    /// line, it echoes the line, snapshots the active tree, runs the command and prints the
    /// difference. The loop ends at end of input or when Engine.quitRequested is set.
    /// </summary>
    public static void Main()
    {
        RegisterScenes();
        SceneManager.LoadScene("0.Init");
        // These frames run before the first command, so the init scene has had frames to start in.
        Wait(0.1f);
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Dictionary<string, string> before = Snapshot();
            Command(line.Trim());
            PrintChanges(before);
        }
    }

    public static void Command(string line)
    {
        // Only the first space splits the line. "click Shop/Tabs" gives the word click and the
        // argument Shop/Tabs, and an argument may itself hold spaces. With no space, the argument
        // is null.
        string[] words = line.Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "show":
                // With no argument, every active root is printed. With one, only the result of
                // Find is printed, and a null result prints nothing because Show returns on null.
                foreach (Transform t in arg == null ? Engine.Roots.Where(r => r.activeSelf).Select(r => r.transform) : new[] { Find(arg) })
                    Show(t, 0);
                return;
            case "click":
                // The null-conditional handles a name that matches no active object. An object
                // without a Button also gives null and the same message.
                Button button = Find(arg)?.GetComponent<Button>();
                if (button == null)
                    Console.WriteLine("No active button " + arg);
                else
                    button.onClick.Invoke();
                break;
            case "scroll":
                // Takes the first ScrollRect met in the pre-order walk of active objects. In the
                // Home scene that is LevelScroll.
                ScrollRect scroll = Active().Select(t => t.GetComponent<ScrollRect>()).FirstOrDefault(s => s != null);
                if (scroll == null)
                {
                    Console.WriteLine("No song list here");
                    break;
                }
                // The argument is parsed with the invariant culture, so a decimal point is
                // expected, as in "scroll -350.5". x is kept and only y moves.
                scroll.content.localPosition = new Vector3(scroll.content.localPosition.x, float.Parse(arg, CultureInfo.InvariantCulture));
                // The change event is raised by hand, passing x as 0 and the content's new y.
                scroll.onValueChanged.Invoke(new Vector2(0, scroll.content.localPosition.y));
                break;
            case "back":
                Engine.PressKey(KeyCode.Escape);
                break;
            case "wait":
                Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                return;
            default:
                Console.WriteLine("Commands: show [name], click <name or a/b path>, scroll <y>, back, wait <seconds>");
                return;
        }
        // Click, scroll and back break out of the switch and get one frame here before the diff.
        // Show, wait and unknown words return earlier, and wait steps its own frames.
        Engine.Step(FrameTime);
    }

    public static void Wait(float seconds)
    {
        // A zero or negative time steps nothing. Otherwise frames run until their total reaches
        // seconds, rounding up: 0.05 s gives three frames. A quit request stops the loop early.
        for (float t = 0; t < seconds && !Engine.quitRequested; t += FrameTime)
            Engine.Step(FrameTime);
    }

    /// <summary>
    /// Walks each active root in depth-first pre-order. Tree skips inactive children together with
    /// their subtrees, so this yields just the objects active in the hierarchy.
    /// </summary>
    static IEnumerable<Transform> Active()
    {
        return Engine.Roots.Where(r => r.activeSelf).SelectMany(r => Tree(r.transform));
    }

    static IEnumerable<Transform> Tree(Transform t)
    {
        // The node itself is yielded unchecked. Callers pass only active roots or children already
        // checked below.
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf)
                foreach (Transform d in Tree(t.GetChild(i)))
                    yield return d;
    }

    // The first active object of that name, or at the end of that path.
    public static Transform Find(string path)
    {
        // Splits at the first slash only. For "Shop/Tabs/FREE", active objects named Shop are
        // matched first, then Tabs/FREE is resolved beneath each one with Transform.Find, in walk
        // order.
        string[] parts = path.Split('/', 2);
        foreach (Transform t in Active().Where(t => t.name == parts[0]))
        {
            Transform found = parts.Length == 1 ? t : t.Find(parts[1]);
            // Transform.Find can also reach inactive objects, so the result must be active in the
            // hierarchy. If it is not, the next candidate with that name is tried.
            if (found && found.gameObject.activeInHierarchy)
                return found;
        }
        return null;
    }

    static void Show(Transform t, int depth)
    {
        if (t == null)
            return;
        // Indents two spaces per level, then prints the name and its Describe suffix.
        Console.WriteLine(new string(' ', depth * 2) + t.name + Describe(t));
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf)
                Show(t.GetChild(i), depth + 1);
    }

    static string Describe(Transform t)
    {
        Text text = t.GetComponent<Text>();
        Image image = t.GetComponent<Image>();
        // The suffix has up to three parts: quoted text, the sprite name in brackets, and the
        // position when x or y is nonzero (z is ignored). A Text "Day 1" at (0, 200) gives "Day 1"
        // @0,200.
        return (text != null ? " \"" + text.text + "\"" : "") + (image != null && image.sprite != null ? " [" + image.sprite.name + "]" : "")
            + (t.localPosition.x != 0 || t.localPosition.y != 0 ? " @" + t.localPosition.x + "," + t.localPosition.y : "");
    }

    static string PathOf(Transform t)
    {
        // Builds the full path from the root, such as UISupport/Header/Gold/Value. This path is
        // the snapshot key.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static Dictionary<string, string> Snapshot()
    {
        Dictionary<string, string> lines = new Dictionary<string, string>();
        foreach (Transform t in Active())
            lines[PathOf(t)] = Describe(t);
        return lines;
    }

    // What a command changed: "+" what came or changed, "-" what went.
    static void PrintChanges(Dictionary<string, string> before)
    {
        // A path that is new, or whose suffix differs, prints with +. A moved object or changed
        // text therefore shows as + with its new suffix.
        Dictionary<string, string> after = Snapshot();
        foreach (KeyValuePair<string, string> line in after)
            if (!before.TryGetValue(line.Key, out string old) || old != line.Value)
                Console.WriteLine("+ " + line.Key + line.Value);
        foreach (string path in before.Keys)
            if (!after.ContainsKey(path) && (!path.Contains('/') || after.ContainsKey(path.Substring(0, path.LastIndexOf('/')))))
                Console.WriteLine("- " + path);
    }

    public static void RegisterScenes()
    {
        // Maps each scene name to the method that builds it, so SceneManager.LoadScene can find
        // the scene by name.
        Engine.RegisterScene("0.Init", BuildInit);
        Engine.RegisterScene("1.Home", BuildHome);
        Engine.RegisterScene("2.Game", BuildGame);
    }

    static GameObject Add(Transform parent, string name, bool active = true)
    {
        // A null parent leaves the object at the root. The active flag is set after parenting.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(Transform parent, string name, bool active = true) where T : Component, new()
    {
        // Creates the object, adds one component of type T and returns the component, not the
        // object.
        return Add(parent, name, active).AddComponent<T>();
    }

    static Button Btn(Transform parent, string name, bool active = true)
    {
        // A button is an Image and a Button on the same object. The Button is returned, and the
        // Image is reached through its gameObject.
        Image image = Add<Image>(parent, name, active);
        return image.gameObject.AddComponent<Button>();
    }

    static void Texts(Transform parent, params string[] names)
    {
        foreach (string name in names)
            Add<Text>(parent, name);
    }

    static void Btns(Transform parent, params string[] names)
    {
        foreach (string name in names)
            Btn(parent, name);
    }

    // A popup as the editor lays it out: Background and Window (shown or hidden).
    static T Popup<T>(Transform parent, string name, bool shown) where T : PopupUI, new()
    {
        // The popup's own object is always active. Only Background and Window take the shown flag,
        // and Window gets an Image.
        T popup = Add<T>(parent, name);
        popup.background = Add(popup.transform, "Background", shown);
        popup.background.AddComponent<Image>();
        popup.window = Add<Image>(popup.transform, "Window", shown).transform;
        return popup;
    }

    // Each with "Icon" and "Value".
    static Transform Bar(Transform parent, string name)
    {
        // Used for the header bars, the ReceiveCurrency rows and the daily gift. DailyReward looks
        // up Icon and Value by these names.
        Transform bar = Add(parent, name).transform;
        Add<Image>(bar, "Icon");
        Add<Text>(bar, "Value");
        return bar;
    }

    static void BuildInit()
    {
        // The root starts inactive and is switched on only at the end, after every field is wired.
        // In Unity, Awake waits until an object becomes active, so these components wake with
        // their fields already set.
        GameObject root = Add(null, "UISupport", false);
        UISupport ui = root.AddComponent<UISupport>();
        ui.uiAtlas = uiAtlas;
        ui.uiCamera = Add<Camera>(root.transform, "UICamera");
        ui.header = Add(root.transform, "Header").transform;
        ui.liveBar = Bar(ui.header, "Live");
        ui.goldBar = Bar(ui.header, "Gold");
        ui.diamondBar = Bar(ui.header, "Diamond");
        ui.loading = Add(root.transform, "Loading", false);
        ui.TutorialBackground = Add(root.transform, "TutorialBackground", false).transform;
        Add<SongItemData>(root.transform, "SongItemData");
        SoundManager sound = Add<SoundManager>(root.transform, "SoundManager");
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.clips = new[] { new AudioClip { name = "click" }, new AudioClip { name = "buy" } };
        Add<FlatEffect>(root.transform, "FlatEffect");

        // Prefabs is inactive, so the popups under it stay out of the active tree even though
        // their Background and Window are built shown.
        Transform prefabs = Add(root.transform, "Prefabs", false).transform;
        NoteEventUI noteEvent = Popup<NoteEventUI>(prefabs, "NoteEventUI", true);
        Transform progress = Add(noteEvent.window, "Progress").transform;
        // The progress fill starts empty.
        Add<Image>(progress, "Fill").fillAmount = 0;
        Transform steps = Add(progress, "Step").transform;
        // Builds three steps named 1, 2 and 3. Each has Notes, a hidden Pin and a Gift of four
        // images.
        for (int i = 1; i <= 3; i++)
        {
            Transform step = Add(steps, i.ToString()).transform;
            Add<Text>(step, "Notes");
            Add<Image>(step, "Pin", false);
            Transform gift = Add(step, "Gift").transform;
            Add<Image>(gift, "Border");
            Add<Image>(gift, "Highlight");
            Add<Image>(gift, "Finish");
            Add<Image>(gift, "Box");
        }
        Btns(noteEvent.window, "BtnClaim", "BtnDoubleRewards");

        NoticeMessage notice = Popup<NoticeMessage>(prefabs, "NoticeMessage", true);
        Texts(notice.window, "2.Message");
        Btn(notice.window, "0.BtnClose");

        PauseGame pause = Popup<PauseGame>(prefabs, "PauseGame", true);
        Btns(pause.window, "BtnResume", "BtnExit");

        RateUs rate = Popup<RateUs>(prefabs, "RateUs", true);
        Texts(rate.window, "Message");
        Btns(rate.window, "BtnYes", "BtnNo", "DontAsk");

        ReceiveCurrency receive = Popup<ReceiveCurrency>(prefabs, "ReceiveCurrency", true);
        Bar(receive.window, "Live");
        Bar(receive.window, "Gold");
        Bar(receive.window, "Diamond");
        Bar(receive.window, "Earn1");
        Bar(receive.window, "Earn2");
        Add<Image>(receive.window, "Effect");
        Btn(receive.window, "BtnClaim");

        PopupUI forceUpdate = Popup<PopupUI>(prefabs, "ForceUpdate", true);
        Add<Text>(forceUpdate.window, "Message").text = "A new version is out: please update the game.";
        PopupUI unlockEventSong = Popup<PopupUI>(prefabs, "UnlockEventSong", true);
        Add<Text>(unlockEventSong.window, "Message").text = "You unlocked the event song!";

        // QuitGame is created inline with an empty Window. ForceUpdate and UnlockEventSong are
        // plain PopupUI objects with fixed messages.
        ui.popups = new PopupUI[] { noteEvent, notice, pause, Popup<QuitGame>(prefabs, "QuitGame", true), rate, receive, forceUpdate, unlockEventSong };
        root.SetActive(true);

        // InitController is a separate root, added after UISupport has been switched on.
        Add<InitController>(null, "InitController");
    }

    static void BuildHome()
    {
        GameObject root = Add(null, "Home", false);
        HomeController home = root.AddComponent<HomeController>();
        home.uiAtlas = uiAtlas;
        home.uiCamera = Add<Camera>(root.transform, "Camera");

        // HomeScreen holds the main page. The Shop and Settings pages are its siblings under the
        // root.
        home.homeTrans = Add(root.transform, "HomeScreen").transform;
        Transform screen = home.homeTrans;
        home.Background = Add<Image>(screen, "Background");
        home.objHead = Add(screen, "Head");
        home.btnFreeItem = Btn(home.objHead.transform, "BtnFreeItem");
        home.btnAchievement = Btn(home.objHead.transform, "BtnAchievement");
        home.achievementClaimDot = Add(home.btnAchievement.transform, "Dot", false);
        home.achievementCount = Add<Text>(home.achievementClaimDot.transform, "Count");
        home.objHeadLoggedIn = Add(screen, "HeadLoggedIn", false);
        home.btnFreeItemLoggedIn = Btn(home.objHeadLoggedIn.transform, "BtnFreeItem");
        home.btnAchievementLoggedIn = Btn(home.objHeadLoggedIn.transform, "BtnAchievement");
        home.sprAvatar = Add<RawImage>(home.objHeadLoggedIn.transform, "Avatar");
        home.lbRank = Add<Text>(home.objHeadLoggedIn.transform, "Rank");
        home.btnLeaderboard = Btn(home.objHeadLoggedIn.transform, "BtnLeaderboard");
        home.btnPlay = Btn(screen, "BtnPlay");
        home.btnLetgo = Btn(screen, "BtnLetgo");
        home.lastSongName = Add<Text>(screen, "LastSongName");
        // The challenge, note event and sale buttons start hidden. The Time child of the sale
        // button is wired as lbSaleTime.
        home.btnChallenge = Btn(screen, "BtnChallenge", false);
        home.btnNoteEvent = Btn(screen, "BtnNoteEvent", false);
        home.btnSale = Btn(screen, "BtnSale", false);
        home.lbSaleTime = Add<Text>(home.btnSale.transform, "Time");
        home.levelScroll = Add<ScrollRect>(screen, "LevelScroll");
        RectTransform viewport = (RectTransform)Add(home.levelScroll.transform, "Viewport").transform;
        // The viewport is one design screen wide (1080) and 1400 high.
        viewport.sizeDelta = new Vector2(GSetting.ScreenWidth, 1400);
        home.levelScroll.content = (RectTransform)Add(viewport, "Content").transform;
        Add(home.levelScroll.content, "Head");

        home.shopTrans = Add(root.transform, "Shop").transform;
        ShopManager shop = home.shopTrans.gameObject.AddComponent<ShopManager>();
        shop.tabs = Add(home.shopTrans, "Tabs").transform;
        Add(shop.tabs, "FREE");
        Add(shop.tabs, "TREASURE", false);
        View3DBall ball = Add<View3DBall>(home.shopTrans, "View3DBall");
        ball.ball = Add(ball.transform, "Ball", false);
        home.settingTrans = Add(root.transform, "Settings").transform;

        Transform menu = Add(root.transform, "BotMenu").transform;
        home.btnHome = Btn(menu, "BtnHome");
        home.btnShop = Btn(menu, "BtnShop");
        home.btnSettings = Btn(menu, "BtnSettings");
        foreach (Button b in new[] { home.btnHome, home.btnShop, home.btnSettings })
            Add<Image>(b.transform, "Icon");
        home.sprLine1 = Add<Image>(menu, "Line1");
        home.sprLine2 = Add<Image>(menu, "Line2");

        // The Home popups start hidden. PremiumShop gets four tabs named like Currency members.
        Transform premiumTabs = Add(Popup<PremiumShop>(root.transform, "PremiumShop", false).window, "Tabs").transform;
        foreach (string tab in new[] { "FREE", "GOLD", "DIAMOND", "LIVE" })
            Add(premiumTabs, tab);
        Texts(Popup<SaleShop>(root.transform, "SaleShop", false).window, "PackName", "PriceOld", "PriceNew", "Percent", "Time");
        DailyReward daily = Popup<DailyReward>(root.transform, "DailyReward", false);
        Texts(daily.window, "Day");
        Bar(daily.window, "Gift");
        Btn(daily.window, "BtnClaim");
        Texts(Popup<ChallengeUI>(root.transform, "ChallengeUI", false).window, "SongName", "Earn");
        Texts(Popup<AchievementUI>(root.transform, "AchievementUI", false).window, "Waiting");
        Texts(Popup<LeaderboardUI>(root.transform, "LeaderboardUI", false).window, "Title");
        Popup<FileSelector>(root.transform, "FileSelector", false);

        Transform prefabs = Add(root.transform, "Prefabs", false).transform;
        // The song row template sits under the inactive Prefabs, and its SongObject component is
        // songPrefab.
        Image song = Add<Image>(prefabs, "Song");
        home.songPrefab = song.gameObject.AddComponent<SongObject>();
        Add<Image>(song.transform, "Border");
        Texts(song.transform, "SongName", "Level", "Id");
        Transform stars = Add(song.transform, "Stars").transform;
        for (int i = 0; i < 3; i++)
            Add<Image>(stars, "Star" + i);
        Btns(song.transform, "BtnPlay", "BtnTry", "BtnUnlock", "BtnUnlockAds", "BtnRanking", "BtnFacebookLogin");
        // Find reaches the buttons just added by Btns, so BtnUnlock can get a value text and an
        // icon.
        Transform unlock = song.transform.Find("BtnUnlock");
        Add<Text>(unlock, "value");
        Add<Image>(unlock, "icon");
        Add<Text>(Add(song.transform.Find("BtnFacebookLogin"), "Achievement").transform, "Lb");
        Add(song.transform, "ComingSoon");
        // Challenge holds an image also named Challenge. A path lookup from the song takes the
        // outer one first.
        Add<Image>(Add<Image>(song.transform, "Challenge").transform, "Challenge");
        Add(song.transform, "NoteEvent");

        root.SetActive(true);
    }

    static void BuildGame()
    {
        // The game scene holds only GameController and two hidden popups.
        GameObject root = Add(null, "Game", false);
        root.AddComponent<GameController>();
        Popup<ContinuePlay>(root.transform, "ContinuePlay", false);
        Popup<MisteryBoxReward>(root.transform, "MisteryBoxReward", false);
        root.SetActive(true);
    }
}
