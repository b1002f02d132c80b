// The host's scenes: what the Unity editor would hold in the four scene files and the data assets.
// Each builder makes the scene's objects with every field the scripts read wired, as the scene
// files would, then activates them in order. Art and sound are blank placeholders named after
// what they stand for.
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Builds every scene's objects in code whenever EngineHost asks for a scene index. Register
/// installs Build as the builder. Build loads the shared data assets on its first call, creates the
/// managers every scene holds, then the objects of the title menu, the level or one of the two
/// chapter scenes. Root objects are kept inactive while their fields are wired, and Build switches
/// them to their intended state only at the end, in the order they were made. The data assets,
/// sprite cache and prefab holder outlive scene loads, while roots, achievements and leaderboard
/// are replaced on each build; Find lets commands reach any object by name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The four data assets, read from JSON on the first build and handed to scene scripts through
    /// the fields set below.
    /// </summary>
    public static AudioData audioData;
    public static AchievementData achievementData;
    public static ItemsData itemsData;
    public static ItemsLevelsData itemsLevelsData;

    /// <summary>
    /// Inactive holder for template objects such as item templates, effects and the duck; while it
    /// is non-null the assets count as loaded.
    /// </summary>
    static GameObject prefabs;
    /// <summary>
    /// One texture shared by the Wolf sprite and GrabHander.WolfTexture, so both refer to the same
    /// object.
    /// </summary>
    static Texture2D wolfTexture;
    /// <summary>
    /// Sprite cache by name, so repeated names such as Hand Open or Button share one Sprite within
    /// a run.
    /// </summary>
    static Dictionary<string, Sprite> sprites;
    /// <summary>
    /// Root objects of the scene being built, each paired with the active state it gets at the end
    /// of Build; Node fills it and Build consumes it.
    /// </summary>
    static List<(GameObject go, bool active)> roots;
    /// <summary>
    /// Set by Managers for the current build, so Title can give the to-do board readers to the
    /// achievement manager and move the leaderboard's score texts.
    /// </summary>
    static AchievementManager achievements;
    static LeaderboardManager leaderboard;

    public static void Register()
    {
        // Program.Start calls this before its first LoadScene.
        EngineHost.SceneBuilder = Build;
    }

    /// <summary>
    /// Index 0 is the title, 1 the level, and 2 and 3 the two chapter scenes; any other index gets
    /// the managers only. The managers are made first, so they head roots and are activated before
    /// the scene's own objects.
    /// </summary>
    static void Build(int index)
    {
        if (prefabs == null)
        {
            LoadAssets();
        }
        // A fresh list for each build; Node adds to it, so it has to exist before Managers runs.
        roots = new List<(GameObject, bool)>();
        Managers();
        Transitioner chapter = null;
        switch (index)
        {
            case 0: Title(); break;
            case 1: Level(); break;
            // Scene 2 is chapter 0 and leads on to the level (scene 1); scene 3 is chapter 1 and
            // leads back to the title (scene 0).
            case 2: chapter = Chapter(0, 1); break;
            case 3: chapter = Chapter(1, 0); break;
        }
        foreach (var (go, active) in roots)
        {
            // Activation happens only here, after every field is set, in creation order.
            go.SetActive(active);
        }
        if (chapter != null)
        {
            // The cutscene's closing animation event.
            chapter.Invoke("TransitionOut", 15f);
        }
    }

    #region Assets

    static void LoadAssets()
    {
        // The folder of the running program rather than the working directory, so the Data folder
        // is found whatever directory the command runs from.
        string dir = Path.Combine(System.AppContext.BaseDirectory, "Data");
        audioData = Load<AudioData>(dir, "AudioData");
        achievementData = Load<AchievementData>(dir, "AchievementData");
        itemsData = Load<ItemsData>(dir, "ItemsData");
        itemsLevelsData = Load<ItemsLevelsData>(dir, "ItemsLevelsData");
        sprites = new Dictionary<string, Sprite>();
        wolfTexture = new Texture2D { name = "Wolf" };

        // Every music entry gets a blank clip carrying its musicName, which Look later reports as
        // the playing music.
        foreach (AudioData.GameMusic m in audioData.gameMusic) m.music = Clip(m.musicName);
        foreach (AudioData.GameMusic m in audioData.remixMusic) m.music = Clip(m.musicName);
        foreach (AudioData.MenuMusic m in audioData.menuMusic) m.music = Clip(m.musicName);
        foreach (AudioData.CutsceneMusic m in audioData.cutsceneMusic) m.music = Clip(m.musicName);
        // SFX entries hold an array of clips, and each gets a one-element array.
        foreach (AudioData.SFX s in audioData.sfx) s.sound = new[] { Clip(s.sfxName) };

        // Prefabs live under an inactive root kept across scenes, so they never run themselves.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Object.DontDestroyOnLoad(prefabs);
        // Each template takes the data's itemRefNum as its itemIndex and sits at the origin under
        // the inactive holder.
        foreach (ItemsData.ItemInfo info in itemsData.items)
        {
            info.item = ItemObject(info.itemName, prefabs, 0f, 0f, info.itemRefNum).gameObject;
        }
        // Level entries are matched to the templates by itemName, so every level item name must
        // also appear in ItemsData; for a missing name Array.Find gives null and reading its item
        // throws.
        foreach (ItemsLevelsData.Level level in itemsLevelsData.levels)
        {
            foreach (ItemsData.ItemInfo info in level.items)
            {
                info.item = System.Array.Find(itemsData.items, i => i.itemName == info.itemName).item;
            }
        }
    }

    static T Load<T>(string dir, string name) where T : ScriptableObject
    {
        // Creates an empty instance and overwrites its serialized fields from Data/<name>.json, so
        // fields the JSON leaves out keep their defaults; a missing file throws from
        // File.ReadAllText.
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(dir, name + ".json")), asset);
        return asset;
    }

    static AudioClip Clip(string name)
    {
        // A clip that carries only a name.
        return new AudioClip { name = name };
    }

    static Sprite Spr(string name)
    {
        // Each name maps to one Sprite and one texture for the whole run; Wolf alone reuses
        // wolfTexture instead of getting a new texture.
        if (!sprites.TryGetValue(name, out Sprite sprite))
        {
            Texture2D texture = name == "Wolf" ? wolfTexture : new Texture2D { name = name };
            sprite = new Sprite { name = name, texture = texture };
            sprites[name] = sprite;
        }
        return sprite;
    }

    static Sprite[] Sprs(params string[] names)
    {
        // Keeps the order of the names, which scripts index into (e.g. hand animations and
        // backgrounds).
        return System.Array.ConvertAll(names, Spr);
    }

    /// <summary>
    /// Names are prefix plus index, so SprList("Number", 10) gives Number0 through Number9 and a
    /// list position matches its suffix.
    /// </summary>
    static List<Sprite> SprList(string prefix, int count)
    {
        List<Sprite> list = new List<Sprite>();
        for (int i = 0; i < count; i++) list.Add(Spr(prefix + i));
        return list;
    }

    static TMP_FontAsset Font(string name)
    {
        // A named, empty font asset; Look prints its name after the text of any label that uses
        // it.
        TMP_FontAsset font = ScriptableObject.CreateInstance<TMP_FontAsset>();
        font.name = name;
        return font;
    }

    /// <summary>
    /// Every profile carries both overrides that Look checks for: ChromaticAberration at the given
    /// intensity, and ColorAdjustments left at its defaults.
    /// </summary>
    static VolumeProfile Profile(string name, float chromatic)
    {
        VolumeProfile profile = ScriptableObject.CreateInstance<VolumeProfile>();
        profile.name = name;
        profile.Add<ChromaticAberration>().intensity.value = chromatic;
        profile.Add<ColorAdjustments>();
        return profile;
    }

    #endregion

    #region Building blocks

    /// <summary>
    /// Root objects start inactive and are queued in roots with their wanted state, while children
    /// get their state at once but stay inactive in the hierarchy until Build switches their root
    /// on. Position is set after parenting, so x and y are world coordinates, not offsets from the
    /// parent.
    /// </summary>
    static GameObject Node(string name, GameObject parent = null, float x = 0f, float y = 0f, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add((go, active));
        }
        else
        {
            go.SetActive(active);
            go.transform.SetParent(parent.transform);
        }
        go.transform.position = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// Adds a SpriteRenderer showing the cached sprite of that name, which is what Look then lists
    /// for the object.
    /// </summary>
    static SpriteRenderer Sr(GameObject go, string sprite)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Spr(sprite);
        return sr;
    }

    /// <summary>
    /// The object and its sprite share one name.
    /// </summary>
    static SpriteRenderer SrNode(string name, GameObject parent = null, float x = 0f, float y = 0f, bool active = true)
    {
        return Sr(Node(name, parent, x, y, active), name);
    }

    /// <summary>
    /// White, so the label's alpha starts at 1.
    /// </summary>
    static TextMeshProUGUI Text(string name, GameObject parent, string text, float x = 0f, float y = 0f, bool active = true)
    {
        TextMeshProUGUI tmp = Node(name, parent, x, y, active).AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        tmp.color = Color.white;
        return tmp;
    }

    /// <summary>
    /// trigger true gives an overlap-only collider, false a solid one.
    /// </summary>
    static BoxCollider2D Box(GameObject go, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = trigger;
        return box;
    }

    static CircleCollider2D Circle(GameObject go, bool trigger)
    {
        CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
        circle.isTrigger = trigger;
        return circle;
    }

    /// <summary>
    /// A node with a trigger box, the shape used for zones such as menu colliders, request hands
    /// and the pot.
    /// </summary>
    static GameObject Trigger(string name, GameObject parent, float x, float y, bool active = true)
    {
        GameObject go = Node(name, parent, x, y, active);
        Box(go, true);
        return go;
    }

    /// <summary>
    /// enabled false is used for the kettle layers, which start switched off.
    /// </summary>
    static AudioSource Audio(GameObject go, bool enabled = true)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.enabled = enabled;
        return source;
    }

    static ParticleSystem Particles(string name, GameObject parent, float x = 0f, float y = 0f)
    {
        return Node(name, parent, x, y).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// A grabbable thing: sprite, body, solid and trigger colliders, its no-touchy sign.
    /// </summary>
    static Item ItemObject(string name, GameObject parent, float x, float y, int index)
    {
        // Named without spaces so that commands can name it (e.g. GoldenBanana(Clone)).
        GameObject go = Node(name.Replace(" ", ""), parent, x, y);
        // Tag Grabbable and layer 10; the player hand is on layer 9, and the 9/10 pair is the one
        // noted in PlayerHand.
        go.tag = "Grabbable";
        go.layer = 10;
        Sr(go, name);
        go.AddComponent<Rigidbody2D>();
        Item item = go.AddComponent<Item>();
        // itemIndex is the data's ref number for real items; level-select items use 0 to 7, the
        // lava lamp 21, the orb 23, and sliders, ducks, the wolf and the dynamite -1.
        item.itemIndex = index;
        // The solid box and the trigger circle are separate colliders, kept in col and triggerCol.
        item.col = Box(go, false);
        item.triggerCol = Circle(go, true);
        // The sign is a hidden child 0.6 above the item in world space, named after the item.
        item.fb = SrNode(name + " NoTouchy", go, x, y + 0.6f, false).gameObject;
        return item;
    }

    static Camera Cam(string name, float x, float y, bool enabled = true)
    {
        Camera cam = Node(name, null, x, y).AddComponent<Camera>();
        // Position is set again after Node to move z to -10, in front of the sprites at z 0; every
        // camera is orthographic with half-height 5.
        cam.transform.position = new Vector3(x, y, -10f);
        cam.orthographic = true;
        cam.orthographicSize = 5f;
        cam.enabled = enabled;
        return cam;
    }

    /// <summary>
    /// The shake moves a rig that holds the camera, so whatever places the camera itself (the
    /// boss cameras) is not undone by the shake.
    /// </summary>
    static UpDownUIMovement Rig(Camera cam)
    {
        // The rig is a root at the origin, so reparenting leaves the camera's world position
        // unchanged.
        GameObject rig = Node(cam.name + " Rig");
        cam.transform.SetParent(rig.transform);
        return rig.AddComponent<UpDownUIMovement>();
    }

    static Fader MakeFader(bool dontFadeIn)
    {
        // The fader starts as fully transparent black; dontFadeIn is true on the title and false
        // in the level and chapter scenes.
        GameObject go = Node("Fader");
        Fader fader = go.AddComponent<Fader>();
        fader.sR = Sr(go, "Black");
        fader.sR.color = new Color(0f, 0f, 0f, 0f);
        fader.DontFadeIn = dontFadeIn;
        return fader;
    }

    static PostProcessingManager PostProcessing(bool mainMenu)
    {
        // The profiles are in fixed order: 0 default, 1 space, 2 boss with chromatic aberration
        // 0.2. The volume starts on profile 0, so Look first reports chromatic aberration 0.
        GameObject go = Node("PostProcessing");
        PostProcessingManager ppm = go.AddComponent<PostProcessingManager>();
        ppm.isMainMenu = mainMenu;
        ppm.pProfiles = new[] { Profile("Default Profile", 0f), Profile("Space Profile", 0f), Profile("Boss Profile", 0.2f) };
        ppm.pVolume = go.AddComponent<Volume>();
        ppm.pVolume.profile = ppm.pProfiles[0];
        return ppm;
    }

    static GameObject[] Buttons(GameObject parent, float x, params string[] names)
    {
        // Buttons go down one unit apart from y 2: three buttons sit at y 2, 1 and 0, and the ten
        // language buttons reach down to -7. Each has an Image, a hidden highlight child and a
        // label whose text is the button's name.
        GameObject[] buttons = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            buttons[i] = Node(names[i], parent, x, 2f - i);
            buttons[i].AddComponent<Image>().sprite = Spr("Button");
            SrNode(names[i] + " Highlight", buttons[i], x, 2f - i, false);
            Text(names[i] + " Label", buttons[i], names[i], x, 2f - i);
        }
        return buttons;
    }

    static MenuNavigator Navigator(GameObject screen, GameObject[] buttons)
    {
        // Adds the exit sign at (6, 3) and a hidden close prompt under the screen; callers then
        // set the flag that names the screen's role.
        MenuNavigator nav = screen.AddComponent<MenuNavigator>();
        nav.buttons = buttons;
        nav.exitButton = SrNode(screen.name + " Exit", screen, 6f, 3f).gameObject;
        nav.closePrompt = Text(screen.name + " ClosePrompt", screen, "(B) Close", 6f, -3f, false).gameObject;
        return nav;
    }

    /// <summary>
    /// The managers every scene holds; the persistent ones remove their duplicates themselves.
    /// AchievementManager and StatManager wake before SteamIntegration, which marks them connected.
    /// </summary>
    static void Managers()
    {
        // Every manager is a root node, so it is activated in the order made here.
        Node("GameSettings").AddComponent<GameSettings>();

        // AudioManager gets the audio data and two child sources: Music carries the low-pass and
        // high-pass filters, with high-pass off at start, and SFX is the other source.
        GameObject audio = Node("AudioManager");
        AudioManager am = audio.AddComponent<AudioManager>();
        am.AD = audioData;
        GameObject music = Node("Music", audio);
        am.music = Audio(music);
        am.lowPassFilter = music.AddComponent<AudioLowPassFilter>();
        am.highPassFilter = music.AddComponent<AudioHighPassFilter>();
        am.highPassFilter.enabled = false;
        am.sfx = Audio(Node("SFX", audio));

        // Kept in the achievements field, so Title can give it the to-do board readers.
        achievements = Node("AchievementManager").AddComponent<AchievementManager>();
        achievements.achievementData = achievementData;
        Node("StatManager").AddComponent<StatManager>();

        // The two score texts start hidden under LeaderboardManager; Title moves them onto its
        // leaderboard screen.
        GameObject boards = Node("LeaderboardManager");
        leaderboard = boards.AddComponent<LeaderboardManager>();
        leaderboard.globalHighScoreText = Text("GlobalScores", boards, "", 0f, 0f, false);
        leaderboard.friendHighScoreText = Text("FriendScores", boards, "", 0f, 0f, false);

        // Given the LeaderboardManager made just above.
        Node("SteamIntegration").AddComponent<SteamIntegration>().LBM = leaderboard;
        Node("LevelManager").AddComponent<LevelManager>();
        Node("GameTimeTracker").AddComponent<GameTimeTracker>();
    }

    /// <summary>
    /// Builds the hand inactive at height y (7 on the title, 12 in the level) with its grab
    /// trigger, its bounds and its slap hand, plus an active HandStartObject that holds a reference
    /// to it. The out parameter returns the hand object so callers can store it.
    /// </summary>
    static GrabHander PlayerHand(float y, float delayStart, out GameObject hand)
    {
        hand = Node("PlayerHand", null, 0f, y, false);
        hand.tag = "Player";
        hand.layer = 9;
        GrabHander gh = hand.AddComponent<GrabHander>();
        gh.delayStart = delayStart;
        gh.moveSpeed = 5f;
        gh.returnDelay = 1f;
        // Order is closed, open, goo closed, goo open; the renderer starts on Hand Open, the same
        // cached sprite as the second entry.
        gh.handAnimations = Sprs("Hand Closed", "Hand Open", "Hand Goo Closed", "Hand Goo Open");
        Sr(hand, "Hand Open");
        gh.rb = hand.AddComponent<Rigidbody2D>();
        gh.rb.gravityScale = 0f;
        // The body collider is on the hand's layer 9; the grab trigger is on a child on layer 0,
        // so grabbing still works while GrabHander has layers 9/10 and 9/14 ignored.
        gh.col = Circle(hand, false);
        Circle(Node("PlayerHandGrab", hand, 0f, y), true);
        // PlayerBounds is a separate inactive root at the origin, not a child of the hand.
        gh.playerBounds = Node("PlayerBounds", null, 0f, 0f, false);
        gh.WolfTexture = wolfTexture;

        // The slap hand is a child one unit above the hand, turned 90 degrees about z.
        GameObject slap = Node("SlapHand", hand, 0f, y + 1f);
        slap.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        SlapHand sh = slap.AddComponent<SlapHand>();
        sh.gh = gh;
        sh.slapForce = 300f;
        sh.slapSpeed = 600f;
        Sr(slap, "Slap Hand");
        gh.slapHand = sh;

        HandStartObject start = Node("HandStart").AddComponent<HandStartObject>();
        start.pHand = hand;
        start.HideMouse = true;
        return gh;
    }

    #endregion

    #region Scene 0: title and menu rooms

    static void Title()
    {
        // Builds the menu as a row of rooms 18 units apart, each with its own camera, then the
        // player hand, the room contents and the overlays. Only camera 3 starts enabled and tagged
        // MainCamera.
        GameObject menu = Node("MenuManager");
        MenuManager mm = menu.AddComponent<MenuManager>();
        ButtonManager bm = Node("ButtonManager").AddComponent<ButtonManager>();
        // The title's fader is made with dontFadeIn true.
        bm.fader = MakeFader(true);
        PostProcessing(true);

        // Rooms from left to right: settings 2, settings 1, the start room (camera 3), play, editor;
        // the title wall (camera 0) sits above the start room.
        mm.camera0 = Cam("Camera0", 0f, 12f, false);
        mm.camera1 = Cam("Camera1", -18f, 0f, false);
        mm.camera2 = Cam("Camera2", -36f, 0f, false);
        mm.camera3 = Cam("Camera3", 0f, 0f);
        mm.camera3.tag = "MainCamera";
        mm.camera4 = Cam("Camera4", 18f, 0f, false);
        mm.camera5 = Cam("Camera5", 36f, 0f, false);
        mm.camera3.gameObject.AddComponent<CameraAspectAdjuster>();
        mm.camera3.gameObject.AddComponent<ScreenScaler>();
        // The title shake sits on camera 3 itself, on both axes, with amplitude 0.2 and frequency
        // 8.
        mm.titleCameraShaker = mm.camera3.gameObject.AddComponent<UpDownUIMovement>();
        mm.titleCameraShaker.xAxis = true;
        mm.titleCameraShaker.yAxis = true;
        mm.titleCameraShaker.amplitude = 0.2f;
        mm.titleCameraShaker.frequency = 8f;
        mm.borderSides = SrNode("BorderSides", null, 0f, 0f, false).gameObject;
        mm.black = SrNode("Black", null, 0f, 0f, false).gameObject;
        mm.demoBounds = Node("DemoBounds");

        // The menu hand starts at y 7 with a 3-second delayStart, and PlayerHand writes the hand
        // object into mm.pHand.
        mm.grabHander = PlayerHand(7f, 3f, out mm.pHand);
        GameObject letters = Trigger("TitleLetters", null, 0f, 2f);
        letters.AddComponent<Letters>();
        Sr(letters, "Title");
        // Each trigger sits midway between two rooms and names the cameras on its left and right:
        // the one at -9 joins camera 1 at -18 and camera 3 at 0, and the one at 27 joins camera 4
        // at 18 and camera 5 at 36.
        MenuCollider(-27f, 2, 1, mm);
        MenuCollider(-9f, 1, 3, mm);
        MenuCollider(9f, 3, 4, mm);
        MenuCollider(27f, 4, 5, mm);
        // Menu hands stand at y -3.5 in the first settings room, the second settings room and the
        // play room.
        mm.settings1Hand = SrNode("Settings1Hand", null, -18f, -3.5f).gameObject.AddComponent<MenuHand>();
        mm.settings2Hand = SrNode("Settings2Hand", null, -36f, -3.5f).gameObject.AddComponent<MenuHand>();
        mm.playHand = SrNode("PlayHand", null, 18f, -3.5f).gameObject.AddComponent<MenuHand>();
        Box(Node("MenuItemRespawner", null, 0f, 0f), true).gameObject.AddComponent<MenuItemRespawner>();

        // Start room: prompt, signs, labels.
        GameObject ui = Node("MenuUI");
        // One font set of primary, secondary and zhCN fonts is shared by both FontChanger labels
        // below.
        TMP_FontAsset[] fonts = { Font("Primary Font"), Font("Secondary Font"), Font("zhCN Font") };
        mm.anyKeyPrompt = Text("AnyKeyPrompt", ui, "Press any key", 0f, -3f).gameObject;
        UpDownUIMovement bob = mm.anyKeyPrompt.AddComponent<UpDownUIMovement>();
        bob.Enabled = true;
        bob.yAxis = true;
        bob.amplitude = 0.01f;
        mm.versionLabel = Text("VersionLabel", ui, "", 7f, -4.5f);
        foreach (TextMeshProUGUI label in new[] { mm.anyKeyPrompt.GetComponent<TextMeshProUGUI>(), mm.versionLabel })
        {
            FontChanger fc = label.gameObject.AddComponent<FontChanger>();
            fc.font_Primary = fonts[0];
            fc.font_Secondary = fonts[1];
            fc.font_zhCN = fonts[2];
        }
        mm.settingSign = SrNode("SettingsSign", ui, -6f, 0f, false).gameObject;
        mm.playSign = SrNode("PlaySign", ui, 6f, 0f, false).gameObject;
        // The two signs share the spot (0, 4), with opposite tasks on their components.
        SrNode("EnglishSign", ui, 0f, 4f).gameObject.AddComponent<IfEnglishShowOrHide>().TaskToDo = IfEnglishShowOrHide.Task.Show;
        SrNode("TranslatedSign", ui, 0f, 4f).gameObject.AddComponent<IfEnglishHideOrShow>().TaskToDo = IfEnglishHideOrShow.Task.Hide;
        Text("ContinueSoonSign", ui, "See you tomorrow", 4f, -4f).gameObject.AddComponent<DestroyOnDayX>();
        TextMeshProUGUI debugText = Text("DebugText", ui, "", -8f, 4f);
        debugText.gameObject.AddComponent<Debuggerer>().debugText = debugText;
        // The showcase timer canvas is an active child of MenuUI, with its time text inside it.
        ShowcaseTimeOuter showcase = ui.AddComponent<ShowcaseTimeOuter>();
        showcase.timerCanvas = Node("ShowcaseTimer", ui);
        showcase.timeText = Text("ShowcaseTime", showcase.timerCanvas, "");
        ControlInputDetector detector = ui.AddComponent<ControlInputDetector>();
        // Only the any-key prompt adapts its text to the input device, with one string for mouse
        // and keyboard and one for gamepad.
        detector.textToAdapt = new[] { new TextToAdapt { tmp = mm.anyKeyPrompt.GetComponent<TextMeshProUGUI>(), textMouseKeyboard = "Press any key", textGamepad = "Press any button" } };

        // Settings rooms: sliders and toggles, grabbed as menu items.
        GameObject settings = Node("SettingsRoom");
        // Three vertical volume sliders stand two units apart at x -22, -20 and -18.
        VolumeSlider("MasterSlider", AudioVolume.ChannelType.Master, -22f, settings);
        VolumeSlider("MusicSlider", AudioVolume.ChannelType.Music, -20f, settings);
        VolumeSlider("SFXSlider", AudioVolume.ChannelType.SFX, -18f, settings);
        // Difficulty is a vertical slider with high, mid and low points at y 3, 0 and -3 and
        // disabled bounds at 3.5 and -3.5.
        Item difficulty = Slider("DifficultySlider", -14f, 0f, true, settings);
        Difficulty d = difficulty.gameObject.AddComponent<Difficulty>();
        d.highPoint = Node("DifficultyHigh", settings, -14f, 3f).transform;
        d.midPoint = Node("DifficultyMid", settings, -14f, 0f).transform;
        d.lowPoint = Node("DifficultyLow", settings, -14f, -3f).transform;
        d.upperBound = Bound("DifficultyUpper", settings, -14f, 3.5f);
        d.lowerBound = Bound("DifficultyLower", settings, -14f, -3.5f);

        // Toggles stack at y 2, 0.5, -1 and -2.5. Toggle hands back points and bounds through out
        // parameters because each toggle type has its own fields for them, which a generic
        // MonoBehaviour cannot set.
        VFXToggle vfx = Toggle<VFXToggle>("VFXToggle", 2f, settings, out Transform left, out Transform right, out Collider2D lb, out Collider2D rb);
        vfx.leftPoint = left; vfx.rightPoint = right; vfx.leftBound = lb; vfx.rightBound = rb;
        HoldToggle hold = Toggle<HoldToggle>("HoldToggle", 0.5f, settings, out left, out right, out lb, out rb);
        hold.leftPoint = left; hold.rightPoint = right; hold.leftBound = lb; hold.rightBound = rb;
        DarkModeToggle dark = Toggle<DarkModeToggle>("DarkModeToggle", -1f, settings, out left, out right, out lb, out rb);
        dark.leftPoint = left; dark.rightPoint = right; dark.leftBound = lb; dark.rightBound = rb;
        // Dark mode's darkness overlay sits hidden over the second settings room at x -36.
        dark.darkness = SrNode("MenuDarkness", settings, -36f, 0f, false).gameObject;
        AusModeToggle aus = Toggle<AusModeToggle>("AusModeToggle", -2.5f, settings, out left, out right, out lb, out rb);
        aus.leftPoint = left; aus.rightPoint = right; aus.leftBound = lb; aus.rightBound = rb;

        // Resolution buttons: on/off menu items whose look switches each time they are grabbed.
        foreach ((string name, float y) in new[] { ("ResSmall", 2f), ("ResMedium", 0.5f), ("ResLarge", -1f) })
        {
            // Index -1 and kinematic like the sliders; defaultSprite is the renderer's own sprite
            // and activeSprite is the "<name> Selected" one.
            Item res = ItemObject(name, settings, -11.5f, y, -1);
            res.menuItem = true;
            res.isOnOff = true;
            res.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            ItemStateSwitch look = res.gameObject.AddComponent<ItemStateSwitch>();
            look.sr = res.GetComponent<SpriteRenderer>();
            look.defaultSprite = look.sr.sprite;
            look.activeSprite = Spr(name + " Selected");
        }

        // Play room: level select items, mode boxes, labels, crowns.
        GameObject play = Node("PlayRoom");
        // Eight level items at x 12.5 to 23 in steps of 1.5, with itemIndex 0 to 7; above each is
        // a hidden crown for level 1 to 8.
        mm.levelItems = new GameObject[8];
        CheckForRemix remix = play.AddComponent<CheckForRemix>();
        List<GameObject> remixObjects = new List<GameObject>();
        for (int i = 0; i < 8; i++)
        {
            Item item = ItemObject("LevelItem" + (i + 1), play, 12.5f + i * 1.5f, -1f, i);
            item.menuItem = true;
            item.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            mm.levelItems[i] = item.gameObject;
            GameObject crown = Node("RemixCrown" + (i + 1), play, 12.5f + i * 1.5f, 0f, false);
            RemixCrown rc = crown.AddComponent<RemixCrown>();
            rc.level = i + 1;
            rc.spriteRenderer = Sr(crown, "Crown Empty");
            rc.emptyCrown = Spr("Crown Empty");
            rc.fullCrown = Spr("Crown Full");
            rc.doodleEffect = new Material { name = "Doodle" };
            rc.doodleEffectIntense = new Material { name = "Doodle Intense" };
            remixObjects.Add(crown);
        }
        // remixObjects holds the eight crowns and the remix sign, all hidden; storyObjects holds
        // only the visible story sign at the same spot.
        remixObjects.Add(SrNode("RemixSign", play, 18f, 4f, false).gameObject);
        remix.remixObjects = remixObjects.ToArray();
        remix.storyObjects = new[] { SrNode("StorySign", play, 18f, 4f).gameObject };
        mm.playBox = SrNode("PlayBox", play, 15f, 2f).gameObject;
        // Start and Continue labels share the play box's spot, with Start shown and Continue
        // hidden.
        mm.playButtonStartLabel = Text("StartLabel", mm.playBox, "Start", 15f, 2f).gameObject;
        mm.playButtonContinueLabel = Text("ContinueLabel", mm.playBox, "Continue", 15f, 2f, false).gameObject;
        mm.endlessModeBox = SrNode("EndlessModeBox", play, 15f, 2f, false).gameObject;
        mm.endlessLeaderboardBox = SrNode("EndlessLeaderboardBox", play, 18f, 2f, false).gameObject;
        // The menu high score text, flagged MenuHighScore, is a child of the hidden endless
        // leaderboard box.
        Text("MenuHighScore", mm.endlessLeaderboardBox, "", 18f, 1.5f).gameObject.AddComponent<AssignHighScoreToText>().MenuHighScore = true;
        mm.remixBox = SrNode("RemixBox", play, 21f, 2f, false).gameObject;
        mm.storyBox = SrNode("StoryBox", play, 21f, 2f, false).gameObject;

        // Editor room: the to-do board.
        GameObject board = Node("ToDoBoard");
        // Four entries from y 3 down in steps of 2, reading achievements 0 to 3, with the name at
        // x 37 and the description half a unit below it.
        AchievementReader[] readers = new AchievementReader[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject entry = Node("ToDo" + i, board, 36f, 3f - i * 2f);
            AchievementReader reader = entry.AddComponent<AchievementReader>();
            reader.index = i;
            reader.achievementIcon = entry.AddComponent<Image>();
            reader.achievementName = Text("ToDo" + i + " Name", entry, "", 37f, 3f - i * 2f);
            reader.achievementDescription = Text("ToDo" + i + " Description", entry, "", 37f, 2.5f - i * 2f);
            reader.placeholderSprite = Spr("Achievement Placeholder");
            readers[i] = reader;
        }
        // achievements is the manager that Managers made earlier in this same build.
        achievements.AchievementReaders = readers;

        // Overlays.
        mm.menuPauseScreen = Node("MenuPauseScreen", null, 0f, 0f, false);
        // Each overlay is an inactive root whose navigator flag names its role.
        Navigator(mm.menuPauseScreen, Buttons(mm.menuPauseScreen, 0f, "PauseResume", "PauseMainMenu", "PauseReportBug", "PauseQuit")).menuPauseScreen = true;
        mm.resetConfirmation = Node("ResetConfirmation", null, 0f, 0f, false);
        Navigator(mm.resetConfirmation, Buttons(mm.resetConfirmation, 0f, "ResetDeny", "ResetConfirm")).resetScreen = true;
        mm.languageScreen = Node("LanguageScreen", null, 0f, 0f, false);
        mm.selectedButton = Spr("Button Selected");
        mm.defaultButton = Spr("Button");
        // The language buttons stand on a board in the second settings room, so MenuManager finds
        // their labels at Start; the overlay only navigates them.
        GameObject[] languages = Buttons(Node("LanguageBoard", settings), -31f, "English", "Dutch", "PortuguesePT", "Russian", "ChineseSimplified",
            "French", "Italian", "Greek", "Japanese", "ChineseTraditional");
        Navigator(mm.languageScreen, languages).languageScreen = true;
        // These fields follow the order of the names given to Buttons, so both lists must change
        // together.
        mm.buttonEnglish = languages[0];
        mm.buttonDutch = languages[1];
        mm.buttonPortuguesePT = languages[2];
        mm.buttonRussian = languages[3];
        mm.buttonChineseSimp = languages[4];
        mm.buttonFrench = languages[5];
        mm.buttonItalian = languages[6];
        mm.buttonGreek = languages[7];
        mm.buttonJapanese = languages[8];
        mm.buttonChineseTrad = languages[9];
        mm.leaderboardScreen = Node("LeaderboardScreen", null, 0f, 0f, false);
        // The shared score texts are moved under the leaderboard screen and switched on, yet stay
        // hidden while that screen is inactive.
        foreach (TextMeshProUGUI scores in new[] { leaderboard.globalHighScoreText, leaderboard.friendHighScoreText })
        {
            scores.transform.SetParent(mm.leaderboardScreen.transform);
            scores.gameObject.SetActive(true);
        }
    }

    static void MenuCollider(float x, int left, int right, MenuManager mm)
    {
        // The trigger is named after its camera pair, e.g. MenuCollider13 for cameras 1 and 3 at x
        // -9.
        MenuCollider mc = Trigger("MenuCollider" + left + right, null, x, 0f).AddComponent<MenuCollider>();
        mc.leftCamNum = left;
        mc.rightCamNum = right;
        mc.menuManager = mm;
    }

    static Item Slider(string name, float x, float y, bool vertical, GameObject parent)
    {
        // vertical sets exactly one of vertOnly and horiOnly; the body is kinematic, so gravity
        // does not move the slider.
        Item item = ItemObject(name, parent, x, y, -1);
        item.menuItem = true;
        item.vertOnly = vertical;
        item.horiOnly = !vertical;
        item.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        return item;
    }

    static Collider2D Bound(string name, GameObject parent, float x, float y)
    {
        // A solid box that starts disabled.
        BoxCollider2D bound = Box(Node(name, parent, x, y), false);
        bound.enabled = false;
        return bound;
    }

    static void VolumeSlider(string name, AudioVolume.ChannelType channel, float x, GameObject parent)
    {
        // Heights -3 to 3, with the disabled bound boxes half a unit beyond at 3.5 and -3.5;
        // upDown starts as two zeros.
        AudioVolume volume = Slider(name, x, 0f, true, parent).gameObject.AddComponent<AudioVolume>();
        volume.channel = channel;
        volume.minHeight = -3f;
        volume.maxHeight = 3f;
        volume.upDown = new int[2];
        volume.upperBound = Bound(name + "Upper", parent, x, 3.5f);
        volume.lowerBound = Bound(name + "Lower", parent, x, -3.5f);
    }

    static T Toggle<T>(string name, float y, GameObject parent, out Transform left, out Transform right, out Collider2D leftBound, out Collider2D rightBound) where T : MonoBehaviour
    {
        // The off point is at x -38 and the on point at -34, where the slider itself is placed, so
        // every toggle starts at its On point; the bounds sit half a unit outside each point.
        T toggle = Slider(name, -34f, y, false, parent).gameObject.AddComponent<T>();
        left = Node(name + "Off", parent, -38f, y).transform;
        right = Node(name + "On", parent, -34f, y).transform;
        leftBound = Bound(name + "LeftBound", parent, -38.5f, y);
        rightBound = Bound(name + "RightBound", parent, -33.5f, y);
        return toggle;
    }

    #endregion

    #region Scene 1: the level

    static void Level()
    {
        // Builds the one gameplay scene that holds all eight levels: manager data, camera rig,
        // background, foreground boxes, HUD, player hand, request hands and timers, spawner, god
        // hand, menus, then the per-level objects left inactive.
        GameObject go = Node("GameManager");
        GameManager gm = go.AddComponent<GameManager>();
        gm.itemData = itemsData;
        gm.itemsLevelsData = itemsLevelsData;
        // Nine entries for the eight levels, the first being 0: entry 2 is 90 seconds and 5 items,
        // entry 8 is 90 seconds and 10 items.
        gm.levelTimes = new List<float> { 0f, 60f, 90f, 60f, 60f, 60f, 60f, 60f, 90f };
        gm.levelItemAmount = new List<int> { 0, 6, 5, 6, 6, 6, 6, 6, 10 };
        // Lives0 to Lives3, Number0 to Number9 and Grade0 to Grade3, in index order.
        gm.lives = SprList("Lives", 4);
        gm.numbers = SprList("Number", 10);
        gm.grades = SprList("Grade", 4);
        // Bounciness 1.5 sends a body back faster than it arrived.
        gm.megaBounce = new PhysicsMaterial2D { name = "Mega Bounce", bounciness = 1.5f };
        gm.orbLaunchSpeed = 12;
        gm.postProcessingManager = PostProcessing(false);

        ButtonManager bm = Node("ButtonManager").AddComponent<ButtonManager>();
        gm.bm = bm;
        Fader fader = MakeFader(false);
        bm.fader = fader;

        // Camera and its effects.
        Camera cam = Cam("Main Camera", 0f, 0f);
        cam.tag = "MainCamera";
        gm.mainCamera = cam.gameObject;
        // The shake moves the rig, not the camera: both axes, amplitude 0.05, frequency 6, enabled
        // from the start.
        gm.cameraShake = Rig(cam);
        gm.cameraShake.Enabled = true;
        gm.cameraShake.xAxis = true;
        gm.cameraShake.yAxis = true;
        gm.cameraShake.amplitude = 0.05f;
        gm.cameraShake.frequency = 6f;
        cam.gameObject.AddComponent<CameraAspectAdjuster>();
        // CameraShaker stays on the camera itself; Boss later gives it the boss camera controller.
        CameraShaker shaker = cam.gameObject.AddComponent<CameraShaker>();

        // Transitions, background and the faded-in foreground.
        GameObject bg = Node("Background", null, 0f, 0f);
        BGLoader bgl = bg.AddComponent<BGLoader>();
        bgl.loader = Sr(bg, "Background");
        bgl.remixOverlay = SrNode("RemixOverlay", bg);
        bgl.BGs = Sprs("Background 1", "Background 2", "Background 3", "Background 4", "Background 5", "Background 6", "Background 7", "Background 8");
        bgl.remixBGs = Sprs("Remix Background 1", "Remix Background 2", "Remix Background 3", "Remix Background 4", "Remix Background 5", "Remix Background 6", "Remix Background 7", "Remix Background 8");
        // The crash effect and embers start hidden under the background.
        bgl.CrashingFX = SrNode("CrashingFX", bg, 0f, 0f, false).gameObject;
        bgl.Embers = SrNode("Embers", bg, 0f, 0f, false).gameObject;
        SrNode("Cloud", null, 6f, 4f).gameObject.AddComponent<LerpToLeftOnce>();

        GameObject foreground = Node("Foreground");
        ObjectFade fade = foreground.AddComponent<ObjectFade>();
        fade.rate = 0.05f;
        fade.sort = foreground.AddComponent<SortingGroup>();
        // Six boxes along the bottom at x -7.5 to 7.5, three apart at y -4, each with an Unstucker
        // trigger half a unit above it.
        gm.box = new GameObject[6];
        gm.unstucker = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            gm.box[i] = SrNode("Box" + (i + 1), foreground, -7.5f + i * 3f, -4f).gameObject;
            Box(gm.box[i], false);
            gm.unstucker[i] = Trigger("Unstucker" + (i + 1), foreground, -7.5f + i * 3f, -3.5f);
            gm.unstucker[i].AddComponent<Unstucker>();
        }

        Transitioner tr = Node("Transitioner").AddComponent<Transitioner>();
        // Slots sized for the eight levels; the foreground fade is the only fade the Transitioner
        // triggers.
        tr.openings = new GameObject[8];
        tr.closings = new GameObject[8];
        tr.cameraFader = fader;
        tr.fadesToTrigger = new[] { fade };
        gm.transitioner = tr;
        bm.transitioner = tr;

        // HUD.
        GameObject hud = Node("HUD");
        gm.lifeCounter = SrNode("LifeCounter", hud, -7.5f, 4f);
        // The life counter starts on the last of the four life sprites, Lives3.
        gm.lifeCounter.sprite = gm.lives[3];
        // EndlessLogic's score texts sit on a panel that carries ShowIfEndless.
        EndlessLogic endless = Node("EndlessLogic", hud).AddComponent<EndlessLogic>();
        GameObject endlessPanel = Node("EndlessPanel", hud, 0f, 4.5f);
        endlessPanel.AddComponent<ShowIfEndless>();
        endless.ScoreLabel = Text("ScoreLabel", endlessPanel, "Score", -1f, 4.5f);
        endless.ScoreVal = Text("ScoreValue", endlessPanel, "0", 1f, 4.5f);

        // Player hand, its silhouette and the dark mode lighting.
        GameObject hand;
        // The level hand starts at y 12 with a 0.5-second delayStart; the silhouette follows it
        // with its own Hand Open renderer.
        gm.grabHander = PlayerHand(12f, 0.5f, out hand);
        gm.pHand = hand;
        gm.playerHandSilhouette = Node("PlayerHandSilhouette", null, 0f, 12f, false);
        gm.grabHander.silhouetteHand = Sr(gm.playerHandSilhouette, "Hand Open");
        gm.playerHandSilhouette.AddComponent<SimpleFollow>().target = hand.transform;
        gm.black = SrNode("Black", null, 0f, 0f, false).gameObject;
        gm.darkness = SrNode("Darkness", null, 0f, 0f, false).gameObject;
        // The lamp is an inactive root at y 3, with its anchor at y 5 and its bulb at y 3, plus a
        // line renderer and a body.
        gm.lampLight = Node("LampLight", null, 0f, 3f, false);
        SwingingLamp lamp = gm.lampLight.AddComponent<SwingingLamp>();
        lamp.anchorPoint = Node("LampAnchor", gm.lampLight, 0f, 5f).transform;
        lamp.anchorPoint2 = Node("LampBulb", gm.lampLight, 0f, 3f).transform;
        gm.lampLight.AddComponent<LineRenderer>();
        gm.lampLight.AddComponent<Rigidbody2D>();
        Sr(gm.lampLight, "Lamp Light");
        gm.lavaLamp = Node("LavaLamp", null, 0f, 0f, false);
        // The lava lamp item carries ref number 21 and isLamp.
        Item lavaLampItem = ItemObject("LavaLampItem", gm.lavaLamp, -6f, -2f, 21);
        lavaLampItem.isLamp = true;
        gm.lavaLampItem = lavaLampItem.gameObject;

        // Requests: three hands and their timers, the zone where they reach out.
        GameObject needs = Trigger("NeedLogic", null, 6f, 0f);
        // The request zone is a trigger at (6, 0) on NeedLogic's own object; the slots sit at x 8
        // and the hands at x 12.
        NeedLogic nl = needs.AddComponent<NeedLogic>();
        needs.AddComponent<NeedDeciderLogic>();
        nl.ItemData = itemsData;
        nl.itemNeedIndex1 = nl.itemNeedIndex2 = nl.itemNeedIndex3 = nl.potNeedIndex = -1;
        nl.FunSreamPS = Particles("FunStream", needs, 0f, -3f);
        GameObject[] handObjects = new GameObject[3];
        SpriteRenderer[] wants = new SpriteRenderer[3];
        nl.timers = new List<Timer>();
        // Three request hands at y 3, 0 and -3, numbered 1 to 3 in handIndex and in their timers'
        // handRef; the pot in Kitchen takes 4.
        for (int i = 0; i < 3; i++)
        {
            float y = 3f - i * 3f;
            GameObject slot = Node("HandSlot" + (i + 1), needs, 8f, y);
            GameObject requestHand = Trigger("RequestHand" + (i + 1), slot, 12f, y);
            Sr(requestHand, "Request Hand");
            NeedGrabberLogic ngl = requestHand.AddComponent<NeedGrabberLogic>();
            ngl.handIndex = i + 1;
            ngl.nL = nl;
            wants[i] = SrNode("WantSprite" + (i + 1), requestHand, 11.5f, y + 0.5f);
            nl.timers.Add(MakeTimer("Timer" + (i + 1), requestHand, nl, i + 1, 12.5f, y));
            handObjects[i] = requestHand;
        }
        // The speech bubble is a child of the first request hand.
        SrNode("SpeechBubble", handObjects[0], 11f, 4f).gameObject.AddComponent<LeftRightRotation>().DontEnablethisUnlessYourTheSpeechBubble = true;
        nl.Hand1OBJ = handObjects[0];
        nl.Hand2OBJ = handObjects[1];
        nl.Hand3OBJ = handObjects[2];
        nl.hand1ItemWantSprite = wants[0];
        nl.hand2ItemWantSprite = wants[1];
        nl.hand3ItemWantSprite = wants[2];
        gm.needLogic = nl;
        // GameManager's timer is the first hand's timer.
        gm.timer = nl.timers[0];

        // Items and the god hand that brings dropped ones back.
        GameObject spawner = Node("ObjectSpawner", null, -1f, 1f);
        // The spawner is centred at (-1, 1) and scaled 10 by 5.
        spawner.transform.localScale = new Vector3(10f, 5f, 1f);
        ObjectSpawner os = spawner.AddComponent<ObjectSpawner>();
        os.safeSpace = Node("SafeSpace");
        os.OverlapSize = 0.3f;

        // The god hand's solid body is at y -6, its moving part, tagged GodHand, at (-9, 2), and
        // its spawn point at (-6, 3).
        GameObject godHand = Node("GodHand", null, 0f, -6f);
        Box(godHand, false);
        GodHandLogic ghl = godHand.AddComponent<GodHandLogic>();
        ghl.needLogic = nl;
        ghl.godHandMovementObj = Trigger("GodHandMover", godHand, -9f, 2f);
        ghl.godHandMovementObj.tag = "GodHand";
        SrNode("GodHandSprite", ghl.godHandMovementObj, -9f, 2f);
        ghl.spawnNode = Node("GodHandSpawn", godHand, -6f, 3f);
        ghl.godRays = SrNode("GodRays", godHand, -6f, 3f, false).gameObject;
        ghl.handAnimations = Sprs("God Hand Open", "God Hand Closed");
        ghl.poofVFX = Effect("Poof", 1f);
        // The duck template lives under the prefab holder, not in the scene.
        Item duck = ItemObject("Duck", prefabs, 0f, 0f, -1);
        duck.isDuck = true;
        ghl.duck = duck.gameObject;

        // Pause menu and end popup.
        gm.pauseMenu = Node("PauseMenu", hud, 0f, 0f, false);
        // The pause menu is a hidden child of the HUD, with Resume, Retry and MainMenu at y 2, 1
        // and 0.
        Navigator(gm.pauseMenu, Buttons(gm.pauseMenu, 0f, "Resume", "Retry", "MainMenu")).gamePauseMenu = true;
        endless.PauseMenuHighScoreLabel = Text("PauseHighScoreLabel", gm.pauseMenu, "High score", -1f, -2f);
        endless.PauseMenuHighScoreVal = Text("PauseHighScoreValue", gm.pauseMenu, "0", 1f, -2f);

        // One end popup object is shared by GameManager, GrabHander and the Transitioner.
        gm.endGamePopup = Node("EndGamePopup", null, 0f, 0f, false);
        gm.endGamePopup.AddComponent<EndgameCollision>();
        gm.grabHander.endLevelScreen = gm.endGamePopup;
        tr.endScreen = gm.endGamePopup;
        gm.retryBox = SrNode("RetryBox", gm.endGamePopup, -3f, -2f).gameObject;
        // nextChoice holds the Next choice then the Retry choice, both hidden at the same spot.
        gm.nextChoice = new[] { SrNode("NextChoice", gm.endGamePopup, 3f, -2f, false).gameObject, SrNode("RetryChoice", gm.endGamePopup, 3f, -2f, false).gameObject };
        gm.thumbsUp = SrNode("ThumbsUp", null, 0f, 2f, false).gameObject;
        gm.thumbsDown = SrNode("ThumbsDown", null, 0f, 2f, false).gameObject;
        endless.EndScreenHighScoreLabel = Text("EndHighScoreLabel", gm.endGamePopup, "High score", -1f, 3f);
        endless.EndScreenHighScoreVal = Text("EndHighScoreValue", gm.endGamePopup, "0", 1f, 3f);
        Text("EndHighScore", gm.endGamePopup, "", 0f, 3.5f).gameObject.AddComponent<AssignHighScoreToText>();

        // The eight level roots, and what some levels switch on.
        gm.levels = new GameObject[8];
        // Eight inactive level roots, each with a props sprite child.
        for (int i = 0; i < 8; i++)
        {
            gm.levels[i] = Node("Level" + (i + 1), null, 0f, 0f, false);
            SrNode("Level" + (i + 1) + " Props", gm.levels[i]);
        }
        // The wolf is a static, unliftable item in level 1.
        Item wolf = ItemObject("Wolf", gm.levels[0], -6f, -3f, -1);
        wolf.staticItem = true;
        wolf.liftable = false;
        Kitchen(gm, nl);
        // Level 4's flinger at (7, -4) has up set.
        Flinger flinger = Trigger("Flinger", gm.levels[3], 7f, -4f).AddComponent<Flinger>();
        flinger.up = true;
        // Five rubber ducks two units apart, from x -4 to 4 at y 3, under an inactive root.
        gm.duckpocolypse = Node("Duckpocolypse", null, 0f, 0f, false);
        for (int i = 0; i < 5; i++)
        {
            ItemObject("RubberDuck", gm.duckpocolypse, -4f + i * 2f, 3f, -1).isDuck = true;
        }
        gm.water = Node("Water", null, 0f, -3f, false);
        // The water trigger has force 20, a splash zone one unit below it, a named splash clip and
        // its own audio source.
        Water water = Box(gm.water, true).gameObject.AddComponent<Water>();
        water.waterForce = 20f;
        water.splashZone = Node("SplashZone", gm.water, 0f, -1f).transform;
        water.splashSound = Clip("Splash");
        water.waterAudio = Audio(gm.water);
        // The splash effect template lasts half a second.
        Trigger("SplashSpawner", gm.water, 0f, -1f).AddComponent<SplashSpawner>().splashToSpawn = Effect("Splash", 0.5f);
        // Level 5's ship object becomes GameManager's tractorBeam.
        gm.tractorBeam = SpaceShip(gm.postProcessingManager);
        Boss(gm, cam, shaker);
    }

    static Timer MakeTimer(string name, GameObject parent, NeedLogic nl, int handRef, float x, float y)
    {
        // Face, hand and red overlay are children at the timer's own spot; clockFaces holds the
        // normal face first and the red one second, and flashTime is 5.
        GameObject go = Node(name, parent, x, y);
        Timer timer = go.AddComponent<Timer>();
        timer.NL = nl;
        timer.handRef = handRef;
        timer.flashTime = 5f;
        timer.clockFaces = new List<Sprite> { Spr("Clock Face"), Spr("Clock Face Red") };
        timer.clockFace = Sr(Node(name + " Face", go, x, y), "Clock Face");
        timer.hand = Sr(Node(name + " Hand", go, x, y), "Clock Hand").transform;
        timer.redOverlay = SrNode(name + " Red", go, x, y, false).gameObject;
        return timer;
    }

    static GameObject Effect(string name, float seconds)
    {
        // Effect templates sit under the inactive prefab holder, each with a DestroyAfterSeconds
        // lifetime.
        GameObject effect = Node(name, prefabs);
        Sr(effect, name);
        effect.AddComponent<DestroyAfterSeconds>().seconds = seconds;
        return effect;
    }

    /// <summary>
    /// Level 2: the pot asks for one item at a time while the kettle boils through its phases.
    /// </summary>
    static void Kitchen(GameManager gm, NeedLogic nl)
    {
        GameObject level = gm.levels[1];
        GameObject pot = Trigger("Pot", level, 5f, -3f);
        Sr(pot, "Pot");
        NeedGrabberLogic grabber = pot.AddComponent<NeedGrabberLogic>();
        // handIndex 4 marks the pot, after the three request hands 1 to 3; the pot timer's handRef
        // is 4 as well.
        grabber.handIndex = 4;
        grabber.nL = nl;
        nl.potObj = pot;
        nl.potWantSprite = SrNode("PotWant", pot, 5f, -1.5f);
        nl.potScaleEffect = nl.potWantSprite.gameObject.AddComponent<ScaleEffect>();
        Timer potTimer = MakeTimer("PotTimer", level, nl, 4, 7f, 3f);
        // Kettle0 to Kettle4 phase sprites, plus six audio layers that start disabled.
        potTimer.kettles = SprList("Kettle", 5);
        potTimer.kettleSteam = SrNode("KettleSteam", level, 7f, 4f).gameObject;
        potTimer.kettleLayers = new List<AudioSource>();
        for (int i = 0; i < 6; i++)
        {
            potTimer.kettleLayers.Add(Audio(Node("KettleLayer" + i, level), false));
        }
        // Kitchen runs after the request hands are built, so the pot timer is the fourth entry in
        // NeedLogic's timers.
        nl.timers.Add(potTimer);
        gm.potTimer = potTimer;
        GameObject kettle = Node("KettleClock", level, 7f, 3f);
        ClockPhaseLerp clock = kettle.AddComponent<ClockPhaseLerp>();
        clock.MainSprite = Sr(kettle, "Kettle0");
        clock.TransitionSprite = SrNode("KettleNext", kettle, 7f, 3f);
        clock.KettleTextTimer = Node("KettleCountdown", kettle, 7f, 2f).AddComponent<TextMeshPro>();
        gm.potSteam = Particles("PotSteam", level, 5f, -2f);
        // The goo zone is a trigger on layer 17 with no sprite.
        Trigger("Goo", level, -5f, -4f).layer = 17;
    }

    /// <summary>
    /// Level 5: the ship crosses the sky and beams items up.
    /// </summary>
    static GameObject SpaceShip(PostProcessingManager ppm)
    {
        // The ship starts hidden at x -12, matching startPos, with the tractor beam as a hidden
        // child.
        GameObject go = Node("SpaceShip", null, -12f, 4.33f, false);
        SpaceShip ship = go.AddComponent<SpaceShip>();
        ship.minSpeed = 1f;
        ship.startDelay = 8f;
        ship.tractorTime = 3f;
        ship.startPos = -12f;
        // laserPos 0 is the screen's centre line on x.
        ship.laserPos = 0f;
        ship.spaceShips = Sprs("Space Ship", "Space Ship Beaming");
        ship.ship = Sr(go, "Space Ship");
        ship.TB = Trigger("TractorBeam", go, -12f, 0f, false);
        TractorBeam beam = ship.TB.AddComponent<TractorBeam>();
        beam.postProcessingManager = ppm;
        beam.SFX = Audio(ship.TB);
        return go;
    }

    /// <summary>
    /// Level 8: the boss's belly, three cameras deep, with its wind, dynamite, acid and orb.
    /// </summary>
    static void Boss(GameManager gm, Camera cam, CameraShaker shaker)
    {
        GameObject level = gm.levels[7];
        // The controller's trigger sits on the border between the first two camera stops.
        GameObject bcc = Trigger("BossCameraController", level, 0f, -5.25f);
        BossCameraController controller = bcc.AddComponent<BossCameraController>();
        controller.mainCamera = cam;
        // Three camera stops 10.5 apart going down, at y 0, -10.5 and -21. The life counter moves
        // with them to y 4, -6.5 and -17, keeping it 4 above each camera centre.
        controller.camPosList = new[] { new Vector3(0f, 0f, -10f), new Vector3(0f, -10.5f, -10f), new Vector3(0f, -21f, -10f) };
        controller.lifeCounter = gm.lifeCounter.gameObject;
        controller.lifePosList = new[] { new Vector3(-7.5f, 4f, 0f), new Vector3(-7.5f, -6.5f, 0f), new Vector3(-7.5f, -17f, 0f) };
        gm.bossCameraController = bcc;
        shaker.bcc = controller;
        // The transitioners sit on the borders between stops, at -5.25 between 0 and -10.5 and at
        // -15.75 between -10.5 and -21, and name the stops above and below them.
        BossTransitioner upper = Trigger("BossTransitioner1", level, 4f, -5.25f).AddComponent<BossTransitioner>();
        upper.upCam = 0;
        upper.downCam = 1;
        BossTransitioner lower = Trigger("BossTransitioner2", level, 4f, -15.75f).AddComponent<BossTransitioner>();
        lower.upCam = 1;
        lower.downCam = 2;

        // Bubbles spawn in the lowest stop's area around y -20.
        GameObject bubbles = Node("BubbleSpawner", level, 0f, -20f);
        BubbleSpawner bs = bubbles.AddComponent<BubbleSpawner>();
        bs.bubbleToSpawn = Effect("Bubble", 2f);
        bs.spawnAreaCollider = Box(Node("BubbleArea", level, 0f, -20f), true);
        bs.bossCameraController = controller;

        gm.bossBox = SrNode("Boss", level, 0f, 3f).gameObject;
        gm.bossAnimator = gm.bossBox.AddComponent<Animator>();
        gm.bossBoxCollider = Box(gm.bossBox, false);
        gm.dazzedAnimation = SrNode("Dazed", level, 0f, 4f, false).gameObject;
        gm.hole = SrNode("Hole", level, 0f, -8f).gameObject;
        gm.holeBlocker = SrNode("HoleBlocker", level, 0f, -8f, false).gameObject;
        gm.bossUnstucker = Trigger("BossUnstucker", level, 0f, -9f);
        gm.bossUnstucker.AddComponent<Unstucker>();
        gm.breakableWall = SrNode("BreakableWall", level, 6f, -12f).gameObject;
        gm.splashLoc = Node("SplashLoc", level, 0f, -2f).transform;
        gm.acidSplash = Effect("AcidSplash", 1f);

        // The acid starts at y -30, below the lowest stop, with maxHeight 0.
        gm.stomachAcid = Trigger("StomachAcid", level, 0f, -30f);
        gm.stomachAcid.tag = "Acid";
        Sr(gm.stomachAcid, "Acid");
        Acid acid = gm.stomachAcid.AddComponent<Acid>();
        acid.risingRate = 2f;
        acid.maxHeight = 0f;
        acid.pushForce = 50f;
        acid.damageDelay = 1f;
        acid.difficulty = 0.5f;

        gm.windGusts = Trigger("WindGusts", level, 0f, -12f, false);
        WindGust wind = gm.windGusts.AddComponent<WindGust>();
        wind.flipTime = 4f;
        wind.windParticles = Particles("WindParticles", gm.windGusts, 0f, -12f);

        // The dynamite is a static bomb item held by the hidden dynamite hand; its explosion
        // template is a trigger circle that lasts half a second.
        gm.dynamiteHand = SrNode("DynamiteHand", level, -7f, -12f, false).gameObject;
        Item dynamite = ItemObject("Dynamite", gm.dynamiteHand, -6f, -12f, -1);
        dynamite.isBomb = true;
        dynamite.staticItem = true;
        Bomb bomb = dynamite.gameObject.AddComponent<Bomb>();
        bomb.bombHand = gm.dynamiteHand;
        bomb.bomb = dynamite.GetComponent<SpriteRenderer>();
        bomb.bombSprites = SprList("Dynamite", 3);
        GameObject explosion = Node("Explosion", prefabs);
        Sr(explosion, "Explosion");
        Circle(explosion, true);
        explosion.AddComponent<Explosion>();
        explosion.AddComponent<DestroyAfterSeconds>().seconds = 0.5f;
        bomb.explosion = explosion;
        gm.dynamitePlacementVis = SrNode("DynamitePlacement", level, 0f, -25f, false).gameObject;

        // The orb carries ref number 23 and is hidden by SetActive after creation instead of
        // through Node's flag.
        gm.hiddenOrb = ItemObject("HiddenOrb", level, 0f, 3f, 23).gameObject;
        gm.hiddenOrb.SetActive(false);

        // Two tentacles at x -8 and 8 under an inactive root, each with its own Animator for
        // RandomAniOffset.
        gm.remixTentacles = Node("RemixTentacles", null, 0f, 0f, false);
        for (int i = 0; i < 2; i++)
        {
            GameObject tentacle = Trigger("AttackTentacle" + (i + 1), gm.remixTentacles, i == 0 ? -8f : 8f, -10f);
            Sr(tentacle, "Tentacle");
            AttackTentacle attack = tentacle.AddComponent<AttackTentacle>();
            attack.SparkVFX = Particles("Sparks" + (i + 1), tentacle);
            tentacle.AddComponent<RandomAniOffset>().animator = tentacle.AddComponent<Animator>();
        }
    }

    #endregion

    #region Scenes 2 and 3: the intro and ending chapters

    static Transitioner Chapter(int chapterIndex, int sceneAfter)
    {
        // The chapter index picks the background sprite and the title text; the Transitioner is
        // marked as a chapter scene and told which scene follows.
        Camera cam = Cam("Main Camera", 0f, 0f);
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<CameraFlipper>().mainCamera = cam.gameObject;
        Fader fader = MakeFader(false);

        GameObject bg = Node("ChapterBackground");
        Sr(bg, chapterIndex == 0 ? "Intro" : "Ending");
        SimpleBackgroundScale scale = bg.AddComponent<SimpleBackgroundScale>();

        Transitioner tr = Node("Transitioner").AddComponent<Transitioner>();
        tr.isChapterScene = true;
        tr.sceneToLoadAfter = sceneAfter;
        tr.simpleBGScale = scale;
        // One opening and one closing slot here, against eight in the level.
        tr.openings = new GameObject[1];
        tr.closings = new GameObject[1];
        tr.cameraFader = fader;

        GameObject title = Node("ChapterTitle", null, 0f, 3f);
        Text("ChapterTitleText", title, chapterIndex == 0 ? "Chapter 1" : "The End", 0f, 3f);
        Sr(title, "Chapter Title Card");
        // The title starts fully visible, fades at rate 0.05, and LoadAfterSeconds is set to 4
        // seconds with that fade.
        ObjectFade fade = title.AddComponent<ObjectFade>();
        fade.startFadedOut = false;
        fade.rate = 0.05f;
        LoadAfterSeconds load = title.AddComponent<LoadAfterSeconds>();
        load.fadeOut = fade;
        load.seconds = 4f;

        SkipChapterScene skip = Node("SkipChapterScene").AddComponent<SkipChapterScene>();
        skip.skipKeyPrompt = Text("SkipPrompt", null, "Click to skip", 6f, -4f).gameObject;
        skip.transitioner = tr;
        skip.chapterIndex = chapterIndex;
        // The showcase text is a hidden root.
        skip.showcaseText = Node("ShowcaseText", null, 0f, 0f, false);
        return tr;
    }

    #endregion

    /// <summary>
    /// The object of that name, active ones first, in every loaded scene.
    /// </summary>
    public static GameObject Find(string name)
    {
        // Remembers only the first inactive match and returns at once on the first active one,
        // searching in the order roots and their children are listed; null if no object has the
        // name.
        GameObject inactive = null;
        foreach (GameObject root in EngineHost.Roots())
        {
            // true includes inactive objects, so hidden objects can still be named in commands.
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                if (t.gameObject.name == name)
                {
                    if (t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                    inactive = inactive ?? t.gameObject;
                }
            }
        }
        return inactive;
    }
}
