// The host's part of scene loading: Unity would read these two scenes from the project's scene files;
// here each is built in code when SceneManager raises sceneLoaded, with its objects wired as the
// scripts' fields and comments describe. Sprites, clips and the mixer are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Build compares the loaded scene's name with these; the menu's levelScenes list and the
    /// level's door and exit use the same names.
    /// </summary>
    public const string MainMenu = "Scene0_MainMenu";
    public const string Level = "Scene1_Inside";

    /// <summary>The scene's root objects, switched on together once all are wired, as a loaded scene wakes.</summary>
    private static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// Must run before the first LoadScene, as Program does, or that scene loads with nothing
    /// built; each load prints [scene] and its name, then builds.
    /// </summary>
    public static void Register()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine($"[scene] {scene.name}");
            Build(scene.name);
        };
    }

    private static void Build(string scene)
    {
        // Clearing keeps roots listed by an earlier build from being switched on again; a scene
        // name other than these two builds nothing.
        roots.Clear();
        if (scene == MainMenu) BuildMainMenu();
        else if (scene == Level) BuildLevel();
        // Roots wake in the order they were created, and only after every field is wired, so each
        // script's Awake and OnEnable already see their references.
        foreach (GameObject root in roots) root.SetActive(true);
    }

    private static void BuildMainMenu()
    {
        GameObject camera = Root("UI Camera", 0, 0, typeof(Camera), typeof(MainMenuIntro));
        camera.tag = "MainCamera";
        var intro = camera.GetComponent<MainMenuIntro>();
        intro.advanceOnAnyKey = false;
        intro.overlayToScale = Root("Overlay", 0, 0, typeof(SpriteRenderer)).transform;
        intro.overlaySpriteCover = Root("Cover", 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        intro.coverFadeDelay = 0.5f;
        // The event is created here, as the Inspector would, so the listener below has an event to
        // join.
        intro.onIntroComplete = new UnityEvent();

        // The save slot screen appears once the intro completes.
        GameObject view = Hidden(Root("SlotMenuView", 0, 0, typeof(SaveSlotMenu)));
        // Hidden holds the slot view off, so SaveSlotMenu's Awake and OnEnable wait until this
        // listener switches it on.
        intro.onIntroComplete.AddListener(() => view.SetActive(true));
        var menu = view.GetComponent<SaveSlotMenu>();
        GameObject list = Child(view, "SlotList", 0, 0);
        menu.slotListRoot = list;
        menu.slots = new SaveSlotEntry[4];
        // Four entries one unit apart, from y 1 down to y -2; each slotIndex equals its place in
        // menu.slots, and its summary text sits on the same object.
        for (int i = 0; i < 4; i++)
        {
            var entry = Child(list, $"Slot_{i + 1}", 0, 1 - i, typeof(SaveSlotEntry), typeof(TMP_Text)).GetComponent<SaveSlotEntry>();
            entry.slotIndex = i;
            entry.summaryText = entry.GetComponent<TMP_Text>();
            menu.slots[i] = entry;
        }
        menu.actionPanel = Child(view, "ActionPanel", 0, 0);
        menu.newGameButton = Child(menu.actionPanel, "NewGameButton", 0, 1, typeof(Button)).GetComponent<Button>();
        menu.continueButton = Child(menu.actionPanel, "ContinueButton", 0, 1, typeof(Button)).GetComponent<Button>();
        menu.deleteButton = Child(menu.actionPanel, "DeleteButton", 0, 0, typeof(Button)).GetComponent<Button>();
        menu.backButton = Child(menu.actionPanel, "BackButton", 0, -1, typeof(Button)).GetComponent<Button>();
        // level_id is the scene's build index; the menu's index is left blank, so level 0 starts the new game's scene.
        menu.levelScenes = new[] { "", Level };

        GameObject quit = Root("QuitButton", 0, -3, typeof(Button), typeof(QuitGame));
        // click QuitButton invokes this listener, which calls QuitGame.Quit.
        quit.GetComponent<Button>().onClick.AddListener(quit.GetComponent<QuitGame>().Quit);
        Root("EventSystem", 0, 0, typeof(EventSystem));

        // The star prefab sits under an inactive holder, as an asset outside the scene would.
        GameObject star = Child(Hidden(Root("Prefabs", 0, 0)), "Star", 0, 0, typeof(SpriteRenderer), typeof(StarMovement));
        // Starfall's private starPrefab gets the inactive Star, and its two spawn points are
        // children at (-6, 6) and (6, 6) relative to it.
        GameObject starfall = Root("Starfall", 0, 0, typeof(Starfall));
        Set(starfall.GetComponent<Starfall>(), "starPrefab", star);
        Set(starfall.GetComponent<Starfall>(), "spawnPoints", new[]
        {
            Child(starfall, "SpawnPoint_1", -6, 6).transform,
            Child(starfall, "SpawnPoint_2", 6, 6).transform,
        });
    }

    private static void BuildLevel()
    {
        // Host's touch and leave default to the object named Player, which is this root.
        GameObject player = Root("Player", 0, 0, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(PlayerControl), typeof(PlayerInteractor));
        player.tag = "Player";
        // Ground's collider is solid, so touch Ground sends OnCollisionEnter2D and adds it to
        // PlayerControl's contacts, which makes the player grounded.
        Root("Ground", 0, -1, typeof(BoxCollider2D));
        // The PlatformEffector2D is what PlayerControl looks for among its contacts when S or
        // DownArrow drops the player through; that turns this collider off for dropThroughTime,
        // and Host's Contact refuses it meanwhile.
        Root("Platform", 3, 2, typeof(BoxCollider2D), typeof(PlatformEffector2D));

        GameObject camera = Root("Main Camera", 0, 0, typeof(Camera), typeof(CameraControl), typeof(ForceAspectRatio), typeof(CursorManager));
        camera.tag = "MainCamera";
        var follow = camera.GetComponent<CameraControl>();
        follow.followTarget = player.transform;
        follow.followY = true;
        follow.enableZoomInput = true;
        follow.constrainToBounds = true;
        // A centre of (20, 5) and a size of (100, 40) span x from -30 to 70 and y from -15 to 25,
        // which takes in the level from the origin to ExitTrigger at x 60.
        follow.cameraBounds = new Bounds(new Vector3(20, 5, 0), new Vector3(100, 40, 0));

        GameObject background = Root("Background", 0, 0, typeof(BackgroundFollow));
        background.GetComponent<BackgroundFollow>().followTarget = camera.transform;
        // The far and near child sprites get speeds of 0.2 and 0.5, and BackgroundFollow's target
        // is the camera.
        background.GetComponent<BackgroundFollow>().layers = new[]
        {
            new ParallaxLayer { layer = Child(background, "Layer_Far", 0, 0, typeof(SpriteRenderer)).transform, speed = 0.2f },
            new ParallaxLayer { layer = Child(background, "Layer_Near", 0, 0, typeof(SpriteRenderer)).transform, speed = 0.5f },
        };

        GameObject sfx = Root("SFXManager", 0, 0, typeof(AudioSource), typeof(SFXManager));
        Set(sfx.GetComponent<SFXManager>(), "sfxSource", sfx.GetComponent<AudioSource>());

        var collectibles = Root("CollectibleUI", 0, 0, typeof(CollectibleUIManager)).GetComponent<CollectibleUIManager>();
        GameObject panel = Child(collectibles.gameObject, "CollectiblePanel", 0, 0);
        Set(collectibles, "panel", panel);
        Set(collectibles, "topText", Child(panel, "TopText", 0, 1, typeof(TMP_Text)).GetComponent<TMP_Text>());
        Set(collectibles, "bottomText", Child(panel, "BottomText", 0, -1, typeof(TMP_Text)).GetComponent<TMP_Text>());
        // Listing RectTransform makes Child create ItemImage with a RectTransform in place of its
        // Transform, for the Image to sit on.
        Set(collectibles, "itemImage", Child(panel, "ItemImage", 0, 0, typeof(RectTransform), typeof(Image)).GetComponent<Image>());

        GameObject prompt = Root("InteractPrompt", 0, 1, typeof(Canvas), typeof(InteractPromptUI));
        prompt.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        prompt.GetComponent<InteractPromptUI>().label = Child(prompt, "PromptLabel", 0, 0, typeof(TMP_Text)).GetComponent<TMP_Text>();

        var banner = Root("TutorialBanner", 0, 4, typeof(TutorialBanner)).GetComponent<TutorialBanner>();
        banner.bodyLabel = Child(banner.gameObject, "BannerText", 0, 0, typeof(TMP_Text)).GetComponent<TMP_Text>();
        // dismissHint holds the GameObject itself; its text is set right after through the
        // TMP_Text on it.
        banner.dismissHint = Child(banner.gameObject, "DismissHint", 0, -1, typeof(TMP_Text));
        banner.dismissHint.GetComponent<TMP_Text>().text = "Press E";
        banner.waitForGroundedBeforeLock = true;
        banner.player = player.GetComponent<PlayerControl>();
        // Trigger marks the collider as a trigger, so touch TutorialTrigger sends OnTriggerEnter2D
        // to it and to the player.
        var tutorial = Trigger(Root("TutorialTrigger", 2, 0, typeof(BoxCollider2D), typeof(TutorialTrigger))).GetComponent<TutorialTrigger>();
        tutorial.banner = banner;
        tutorial.message = "A / D to move, Space to jump, E to use.";

        GameObject objective = Root("ObjectiveBanner", 0, 5, typeof(ObjectiveBanner));
        Child(objective, "ObjectiveText", 0, 0, typeof(TMP_Text));

        GameObject hintUI = Root("HintUI", 0, 0, typeof(TMP_Text), typeof(HintSystemUI));
        Set(hintUI.GetComponent<HintSystemUI>(), "hintText", hintUI.GetComponent<TMP_Text>());
        var hint = Trigger(Root("HintTrigger", 10, 0, typeof(BoxCollider2D), typeof(HintController))).GetComponent<HintController>();
        Set(hint, "playerPos", player.transform);
        Set(hint, "hintPoint", Root("HintPoint", 10, 2).transform);
        Set(hint, "hint", "The spider can reach what you can't. Press Q.");

        // The key is both a Collectible, described below, and a KeyPickup, on a trigger at x 5,
        // between the start and the gate at x 8.
        GameObject key = Trigger(Root("Key", 5, 0, typeof(BoxCollider2D), typeof(Collectible), typeof(KeyPickup)));
        Describe(key, "Rusty Key", "It fits the gate.", "key", "key_pickup");

        var gate = Root("Gate", 8, 0, typeof(BoxCollider2D), typeof(Animator), typeof(GateOpen)).GetComponent<GateOpen>();
        Set(gate, "requiredKeys", 1);
        Set(gate, "openSound", Clip("gate_open"));
        Set(gate, "lockedSound", Clip("gate_locked"));
        gate.banner = banner;

        // The respawn point is an empty root at the origin, where the player also starts.
        Root("RespawnManager", 0, 0, typeof(RespawnManager)).GetComponent<RespawnManager>().currentRespawnPoint = Root("SpawnPoint", 0, 0).transform;
        var checkpoint = Trigger(Root("Checkpoint", 12, 0, typeof(BoxCollider2D), typeof(Animator), typeof(Checkpoint))).GetComponent<Checkpoint>();
        // levelId 1 is Level's index in the menu's levelScenes list.
        checkpoint.levelId = 1;
        checkpoint.checkpointId = 1;
        // FallDeath sits at y -20, below the camera's lower bound of -15.
        Trigger(Root("FallDeath", 0, -20, typeof(BoxCollider2D), typeof(FallDeathTrigger)));
        // Door and ExitTrigger both lead back to MainMenu, one through a public field and one
        // through a private field set by name.
        Trigger(Root("Door", 15, 0, typeof(BoxCollider2D), typeof(Door))).GetComponent<Door>().sceneToLoad = MainMenu;
        Set(Trigger(Root("ExitTrigger", 60, 0, typeof(BoxCollider2D), typeof(TriggerSceneLoad))).GetComponent<TriggerSceneLoad>(), "sceneName", MainMenu);

        Root("Bookshelf", 20, 0, typeof(SpriteRenderer));
        var trapdoor = Trigger(Root("TrapdoorSwitch", 18, 0, typeof(BoxCollider2D), typeof(TrapdoorSwitch))).GetComponent<TrapdoorSwitch>();
        // Hidden takes HiddenEntrance out of roots, so it stays off when the level wakes; Set
        // needs the field name exactly as the switch declares it.
        Set(trapdoor, "HiddenEntrance", Hidden(Root("HiddenEntrance", 20, 0, typeof(BoxCollider2D))));
        trapdoor.audioClip = Clip("trapdoor");

        // The spider starts beside the player, tagged Spider, and the jar is given this instance
        // directly.
        GameObject spider = Root("Spider", -1, 0.5f, typeof(BoxCollider2D), typeof(SpiderCompanion));
        spider.tag = "Spider";
        var jar = Trigger(Root("SpiderJar", 22, 0, typeof(BoxCollider2D), typeof(SpiderJar))).GetComponent<SpiderJar>();
        jar.spider = spider.GetComponent<SpiderCompanion>();
        jar.autoSpawnOnUnlock = true;
        jar.onUnlocked = new UnityEvent();
        var tree = Root("Tree", 28, 0, typeof(BoxCollider2D), typeof(TreePuzzle)).GetComponent<TreePuzzle>();
        Set(tree, "branch", Root("Branch", 28, 3, typeof(SpriteRenderer)));
        Set(tree, "gapPosition", Root("Gap", 30, 0).transform);

        // The puzzle lives in a child panel of the terminal; its buttons are clicked in order.
        GameObject terminal = Trigger(Root("Terminal", 25, 0, typeof(BoxCollider2D), typeof(Collectible), typeof(PuzzleTerminal)));
        Describe(terminal, "Torn Page", "A page of someone's diary.", "page", "page_pickup");
        GameObject puzzlePanel = Child(terminal, "PuzzlePanel", 0, 2, typeof(Canvas), typeof(SequencePuzzle));
        puzzlePanel.GetComponent<SequencePuzzle>().sequence = new[]
        {
            Child(puzzlePanel, "PuzzleButton_1", -1, 0, typeof(Button)).GetComponent<Button>(),
            Child(puzzlePanel, "PuzzleButton_2", 0, 0, typeof(Button)).GetComponent<Button>(),
            Child(puzzlePanel, "PuzzleButton_3", 1, 0, typeof(Button)).GetComponent<Button>(),
        };
        var puzzleTerminal = terminal.GetComponent<PuzzleTerminal>();
        puzzleTerminal.puzzlePanel = puzzlePanel;
        // All three events are created so listeners can be added; only onSolved gets one here,
        // WinToast.
        puzzleTerminal.onOpened = new UnityEvent();
        puzzleTerminal.onSolved = new UnityEvent();
        puzzleTerminal.onCancelled = new UnityEvent();
        puzzleTerminal.onSolved.AddListener(puzzleTerminal.WinToast);

        Set(Trigger(Root("Puddle", 4, -0.5f, typeof(BoxCollider2D), typeof(AudioSplash))).GetComponent<AudioSplash>(), "splashSound", Clip("splash"));
        GameObject lamp = Root("Lamp", 32, 3, typeof(Light2D));
        // LampSwitch is a second AudioSplash, with requireState, requiredValue, splashEffectObj
        // and splashEffect also set, its effect object being the Lamp at (32, 3).
        var lampSwitch = Trigger(Root("LampSwitch", 32, 0, typeof(BoxCollider2D), typeof(AudioSplash))).GetComponent<AudioSplash>();
        Set(lampSwitch, "splashSound", Clip("lamp_off"));
        Set(lampSwitch, "requireState", true);
        Set(lampSwitch, "requiredValue", 1);
        Set(lampSwitch, "splashEffectObj", lamp);
        Set(lampSwitch, "splashEffect", 1);

        // One mixer serves both the pause menu and the jukebox, so both set values on the same
        // object.
        var mixer = new AudioMixer { name = "Mixer" };
        var pause = Root("PauseMenu", 0, 0, typeof(MenuScript)).GetComponent<MenuScript>();
        pause.audioMixer = mixer;
        pause.menuPanel = Child(pause.gameObject, "MenuPanel", 0, 0);
        pause.musicSlider = Child(pause.menuPanel, "MusicSlider", 0, 1, typeof(Slider)).GetComponent<Slider>();
        pause.sfxSlider = Child(pause.menuPanel, "SFXSlider", 0, 0, typeof(Slider)).GetComponent<Slider>();
        pause.inputSchemeDropdown = Child(pause.menuPanel, "InputScheme", 0, -1, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
        Child(pause.menuPanel, "MenuQuitButton", 0, -2, typeof(Button)).GetComponent<Button>().onClick.AddListener(pause.QuitGame);
        // Reloading the level builds a new Jukebox whose Awake destroys it while an earlier one is
        // still Instance, so the music from the first load keeps playing.
        var jukebox = Root("Jukebox", 0, 0, typeof(AudioSource), typeof(Jukebox)).GetComponent<Jukebox>();
        jukebox.GetComponent<AudioSource>().clip = Clip("theme");
        Set(jukebox, "musicSource", jukebox.GetComponent<AudioSource>());
        Set(jukebox, "audioMixer", mixer);

        var wisp = Root("Wisp", 35, 2, typeof(SpriteRenderer), typeof(WispController)).GetComponent<WispController>();
        Set(wisp, "startPos", Root("WispHome", 35, 2).transform);
        Set(wisp, "targetPos", Root("WispTarget", 40, 4).transform);
        Set(wisp, "distance", 5f);
        wisp.player = player.transform;

        Root("BoxSpawn", 10, 0, typeof(BoxReset)).GetComponent<BoxReset>().boxPrefab = Root("Box", 10, 0, typeof(BoxCollider2D), typeof(SpriteRenderer));

        var face = Root("Face", 0, 3, typeof(SpriteSwap)).GetComponent<SpriteSwap>();
        Child(face.gameObject, "Eye_L", -0.2f, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Sprite("eye_open");
        Child(face.gameObject, "Eye_R", 0.2f, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Sprite("eye_open");
        face.newSprites = new[] { Sprite("eye_squint") };
    }

    /// <summary>
    /// Fills a Collectible from its name, description, sprite and sound; every collectible here
    /// gets volume 0.8 and pitch 1.
    /// </summary>
    private static void Describe(GameObject item, string itemName, string description, string sprite, string sound)
    {
        var collectible = item.GetComponent<Collectible>();
        collectible.itemName = itemName;
        collectible.description = description;
        collectible.displaySprite = Sprite(sprite);
        collectible.pickupSound = Clip(sound);
        collectible.pickupVolume = 0.8f;
        collectible.pickupPitch = 1f;
    }

    /// <summary>
    /// Host's show prints these assets by their name.
    /// </summary>
    private static Sprite Sprite(string name) => new Sprite { name = name };
    private static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>A root object, switched on with the rest of the scene.</summary>
    private static GameObject Root(string name, float x, float y, params Type[] components)
    {
        // A root comes from Child with no parent, so it starts off, and is listed so that Build
        // can switch it on.
        GameObject go = Child(null, name, x, y, components);
        roots.Add(go);
        return go;
    }

    private static GameObject Child(GameObject parent, string name, float x, float y, params Type[] components)
    {
        // RectTransform can only replace Transform when it is passed to the GameObject
        // constructor, so it is taken from the list there and skipped below.
        bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
        var go = new GameObject(name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
        // Off while its components are added and wired: they wake when the scene does.
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        // Components are added in the order given while their root is still off, so none wakes
        // before the scene does.
        foreach (Type type in components)
            if (type != typeof(RectTransform)) go.AddComponent(type);
        return go;
    }

    private static GameObject Trigger(GameObject go)
    {
        // Needs a Collider2D on the object; marking it a trigger makes Host's Contact send trigger
        // messages for it.
        go.GetComponent<Collider2D>().isTrigger = true;
        return go;
    }

    /// <summary>Keeps a root object switched off when the scene wakes.</summary>
    private static GameObject Hidden(GameObject root)
    {
        // The object is still off from Child, and Build now leaves it off; SlotMenuView waits for
        // the intro's listener, and Prefabs is never switched on here.
        roots.Remove(root);
        return root;
    }

    /// <summary>Sets a [SerializeField] private field, as the Inspector does.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
}
