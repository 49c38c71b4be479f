/*
 * Scenario tests for the level scene: each test loads a scene with Load, drives it through Run
 * with text commands such as press, touch, leave, move, click and wait, and reads the outcome back
 * through Get, Find, the helpers below, Sounds and the text in output. Several tests reach shared
 * state directly, such as SaveManager.Instance, HintSystemUI.Instance, RespawnManager.Instance,
 * GameInputLock and PlayerInteractor.CurrentCandidate. Changes a test makes by hand, like pushing
 * the input lock or setting a component field, sit between Run calls, so they are in place before
 * the next commands.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class LevelTests : World
{
    /// <summary>
    /// These are getters, so each use looks the object up again and nothing is held over from an
    /// earlier Load.
    /// </summary>
    private static PlayerControl Player => Get<PlayerControl>("Player");
    private static Vector2 Velocity => Get<Rigidbody2D>("Player").linearVelocity;
    private static string Text(string name) => Get<TMP_Text>(name).text;
    private static bool Active(string name) => Find(name).activeSelf;
    /// <summary>
    /// Calls Interact directly with the Player as interactor; no touch or key press is involved.
    /// </summary>
    private static void UnlockSpider() => Get<SpiderJar>("SpiderJar").Interact(Find("Player"));

    [Fact]
    public void PlayerMovesFacesJumpsWhileGroundedAndDropsThroughPlatforms()
    {
        Load(Scenes.Level);
        Run("press D");
        Assert.Equal(5f, Velocity.x);
        Run("press LeftArrow");
        Assert.Equal(-5f, Velocity.x);
        Assert.Equal(-1f, Find("Player").transform.localScale.x);
        // Ground is not touched yet, so Space must not jump; the jump to 10 below comes only after
        // touching Ground.
        Run("press Space");
        Assert.Equal(0f, Velocity.y);
        Run("touch Ground", "press JoystickButton0");
        Assert.Equal(10f, Velocity.y);
        Run("touch Platform", "press S");
        Assert.False(Get<Collider2D>("Platform").enabled);
        // Pressing S on the platform switched its collider off; it must be back on within 0.55 s.
        Run("wait 0.55");
        Assert.True(Get<Collider2D>("Platform").enabled);
    }

    [Fact]
    public void InputLockStopsMovementJumpsDropsAndInteraction()
    {
        Load(Scenes.Level);
        Run("touch Ground", "touch Platform", "touch Door");
        // Pushed after the touches, so the player is grounded, on the platform and at the door
        // when the presses arrive, yet none of them may act.
        GameInputLock.Push();
        Run("press D", "press Space", "press DownArrow", "press E");
        Assert.Equal(Vector2.zero, Velocity);
        Assert.True(Get<Collider2D>("Platform").enabled);
        Assert.Equal(Scenes.Level, Scene);
    }

    [Fact]
    public void KeysAreKeptInTheCurrentSlotAndComeBackWithIt()
    {
        SaveManager.Instance.NewGame(0);
        Load(Scenes.Level);
        Player.UpdateKeys();
        Assert.Equal(1, SaveManager.Instance.CurrentSlotData.keys);
        SaveManager.Instance.Save();
        // The count of 1 after this second Load must come back from the saved slot.
        SaveManager.Instance.LoadGame(0);
        Load(Scenes.Level);
        Assert.Equal(1, Player.CheckKeys());
    }

    [Fact]
    public void PromptFloatsOverTheNearestInteractableAndFollowsTheDevice()
    {
        Load(Scenes.Level);
        // With both touched and the player at x 21, the jar must win as the nearer one.
        Run("press W", "move Player 21 0", "touch SpiderJar", "touch TrapdoorSwitch");
        Assert.Same(Get<SpiderJar>("SpiderJar"), PlayerInteractor.CurrentCandidate);
        Assert.Equal("Press E to Take", Text("PromptLabel"));
        Assert.Equal(new Vector3(22, 1, 0), Find("InteractPrompt").transform.position);
        Assert.True(Get<Canvas>("InteractPrompt").enabled);
        Run("press JoystickButton3");
        Assert.Equal("Press B to Take", Text("PromptLabel"));
        Run("leave SpiderJar", "leave TrapdoorSwitch");
        Assert.Null(PlayerInteractor.CurrentCandidate);
        Assert.False(Get<Canvas>("InteractPrompt").enabled);
    }

    [Fact]
    public void DoorLoadsItsSceneOrWarnsWithoutOne()
    {
        Load(Scenes.Level);
        Get<Door>("Door").sceneToLoad = "";
        Run("touch Door", "press E");
        Assert.Contains("Door has no sceneToLoad assigned.", output.ToString());
        Get<Door>("Door").sceneToLoad = Scenes.MainMenu;
        // JoystickButton1 uses the door as E does; the wait lets the pending load run at a frame's
        // end before Scene is read.
        Run("press JoystickButton1", "wait 0.1");
        Assert.Equal(Scenes.MainMenu, Scene);
    }

    [Fact]
    public void TrapdoorSlidesTheBookshelfAndTogglesTheEntrance()
    {
        Load(Scenes.Level);
        // Calling Sounds and dropping the result empties the list, so later calls give only the
        // sounds made after this.
        Sounds();
        Run("touch TrapdoorSwitch", "press E");
        // The first press slides the bookshelf from x 20 to 17 and shows the entrance; the second
        // press undoes both.
        Assert.Equal(17f, Find("Bookshelf").transform.position.x);
        Assert.True(Active("HiddenEntrance"));
        Assert.Equal(new[] { "[sound] trapdoor volume 0.2 pitch 2" }, Sounds());
        Run("press E");
        Assert.Equal(20f, Find("Bookshelf").transform.position.x);
        Assert.False(Active("HiddenEntrance"));
        Object.Destroy(Find("Bookshelf"));
        // A frame passes between the Destroy and the press, so the switch finds no bookshelf and
        // logs the error.
        Run("wait 0.02", "press E");
        Assert.Contains("Bookshelf not found in the scene!", output.ToString());
    }

    [Fact]
    public void SpiderJarUnlocksTheSpiderWhichFollowsIsSentAheadAndComesBack()
    {
        Load(Scenes.Level);
        int unlocked = 0;
        Get<SpiderJar>("SpiderJar").onUnlocked.AddListener(() => unlocked++);
        Assert.False(Active("Spider"));
        // E is pressed twice, yet onUnlocked must fire only once.
        Run("move Player 22 0", "touch SpiderJar", "press E", "press E");
        Assert.True(Active("Spider"));
        Assert.Equal(1, unlocked);
        Assert.False(Get<Collider2D>("SpiderJar").enabled);
        Assert.False(HintSystemUI.Instance.isAlive);
        // The spider keeps one unit to the left of the player: x 21 with the player at 22, later x
        // 29 with the player at 30.
        Assert.Equal(21f, Find("Spider").transform.position.x, 1);

        // Q sends it ahead, to near x 25 half a second later, and it is back at 21 after two more
        // seconds.
        Run("press Q", "wait 0.5");
        Assert.InRange(Find("Spider").transform.position.x, 24.5f, 25.5f);
        Run("wait 2");
        Assert.Equal(21f, Find("Spider").transform.position.x, 0);
        Run("move Player 30 0", "wait 2");
        Assert.Equal(29f, Find("Spider").transform.position.x, 0);
    }

    [Fact]
    public void SpiderUnlockedWithoutSpawnAppearsFromTheNextSceneUntilTheMainMenu()
    {
        Load(Scenes.Level);
        // Without auto spawn, the unlock shows the spider only from the next Load of the level;
        // going through the main menu clears it.
        Get<SpiderJar>("SpiderJar").autoSpawnOnUnlock = false;
        UnlockSpider();
        Assert.False(Active("Spider"));
        Load(Scenes.Level);
        Assert.True(Active("Spider"));
        Load(Scenes.MainMenu);
        Load(Scenes.Level);
        Assert.False(Active("Spider"));
    }

    [Fact]
    public void SpiderBumpingTheTreeMovesAndFlipsTheBranchAndIsRecalled()
    {
        Load(Scenes.Level);
        UnlockSpider();
        Run("move Spider 27 0", "touch Tree Spider");
        Assert.Equal(new Vector3(30, 0, 0), Find("Branch").transform.position);
        Assert.Equal(-1f, Find("Branch").transform.localScale.y);
        Assert.Equal(new Vector3(-1, 0.5f, 0), Find("Spider").transform.position);
    }

    [Fact]
    public void TerminalPuzzleSolvedInOrderClosesUnlocksAndShowsItsCollectible()
    {
        Load(Scenes.Level);
        int solved = 0;
        Get<PuzzleTerminal>("Terminal").onSolved.AddListener(() => solved++);
        Run("touch Terminal", "press E");
        Assert.True(Active("PuzzlePanel"));
        Assert.True(GameInputLock.IsLocked);
        Sounds();
        // A wrong click starts the order again.
        Run("click PuzzleButton_1", "click PuzzleButton_3", "click PuzzleButton_2", "click PuzzleButton_3");
        Assert.True(Active("PuzzlePanel"));
        Run("click PuzzleButton_1", "click PuzzleButton_2", "click PuzzleButton_3");
        Assert.False(Active("PuzzlePanel"));
        Assert.False(GameInputLock.IsLocked);
        Assert.Equal(1, solved);
        Assert.Equal("Torn Page", Text("TopText"));
        Assert.Equal(new[] { "[sound] page_pickup volume 0.8 pitch 1" }, Sounds());
    }

    [Fact]
    public void CancellingThePuzzleClosesItUnlocksAndTellsTheScene()
    {
        Load(Scenes.Level);
        int cancelled = 0;
        Get<PuzzleTerminal>("Terminal").onCancelled.AddListener(() => cancelled++);
        // JoystickButton1 cancels the open puzzle, undoing the same panel and lock that solving
        // undoes.
        Run("touch Terminal", "press E", "press JoystickButton1");
        Assert.False(Active("PuzzlePanel"));
        Assert.False(GameInputLock.IsLocked);
        Assert.Equal(1, cancelled);
    }

    [Fact]
    public void KeyPickupCountsShowsThePopupForThreeSecondsAfterTheLastPickup()
    {
        Load(Scenes.Level);
        Sounds();
        Run("touch Key");
        Assert.Equal(1, Player.CheckKeys());
        Assert.Equal("Rusty Key", Text("TopText"));
        Assert.Equal("It fits the gate.", Text("BottomText"));
        Assert.Equal("key", Get<Image>("ItemImage").sprite.name);
        Assert.Equal(new[] { "[sound] key_pickup volume 0.8 pitch 1" }, Sounds());
        Assert.Null(GameObject.Find("Key"));
        // The item image turns while shown, so its x scale must differ 0.1 s later.
        float turn = Find("ItemImage").transform.localScale.x;
        Run("wait 0.1");
        Assert.NotEqual(turn, Find("ItemImage").transform.localScale.x);

        Run("wait 2");
        // The key was picked up 2.1 s before WinToast; 1.5 s after WinToast the panel is still up,
        // though 3.6 s have passed since the key, and it is gone 3.1 s after WinToast, so the
        // three seconds restart with the last pickup.
        Get<PuzzleTerminal>("Terminal").WinToast();
        Run("wait 1.5");
        Assert.True(Active("CollectiblePanel"));
        Run("wait 1.6");
        Assert.False(Active("CollectiblePanel"));
    }

    [Fact]
    public void GateOpensWithEnoughKeysElseSoundsLocked()
    {
        Load(Scenes.Level);
        Sounds();
        Run("touch Gate");
        Assert.Equal(new[] { "[sound] gate_locked volume 0.8 pitch 1" }, Sounds());
        Assert.Equal("Looks like it is locked... Maybe there's a key somewhere?", Text("BannerText"));
        Assert.False(Get<Collider2D>("Gate").isTrigger);

        Run("touch Key", "touch Gate");
        Assert.Equal("[sound] gate_open volume 0.8 pitch 1", Sounds()[1]);
        Assert.True(Get<Animator>("Gate").GetBool("isOpen") && Get<Animator>("Gate").GetBool("PlayAnim"));
        Assert.Equal("Nicely done, kid! Let's get outta this place!", Text("BannerText"));
        Assert.True(Get<Collider2D>("Gate").isTrigger);
    }

    [Fact]
    public void AnOpenGateSwitchesItsColliderOffWithoutSounding()
    {
        Load(Scenes.Level);
        Player.UpdateKeys();
        // The gate counts as open from its Animator alone; a touch then only switches the collider
        // off, with no sound.
        Get<Animator>("Gate").SetBool("isOpen", true);
        Sounds();
        Run("touch Gate");
        Assert.False(Get<Collider2D>("Gate").enabled);
        Assert.Empty(Sounds());
    }

    [Fact]
    public void SplashSoundsOnAnyEntryAndTheGatedOneNeedsKeysToSwitchTheLight()
    {
        Load(Scenes.Level);
        Sounds();
        // Any body entering the puddle splashes, here the Box; the lamp switch touched without
        // keys stays silent and leaves the lamp on.
        Run("touch Puddle Box", "touch LampSwitch");
        Assert.Equal(new[] { "[sound] splash volume 0.8 pitch 1" }, Sounds());
        Assert.True(Get<Light2D>("Lamp").enabled);

        Player.UpdateKeys();
        Run("touch LampSwitch");
        Assert.Equal(new[] { "[sound] lamp_off volume 0.8 pitch 1" }, Sounds());
        Assert.False(Get<Light2D>("Lamp").enabled);
        Scenes.Set(Get<AudioSplash>("LampSwitch"), "splashEffect", 2);
        Run("touch LampSwitch");
        Assert.True(Get<Light2D>("Lamp").enabled);
    }

    [Fact]
    public void CheckpointSetsTheRespawnPointAndSavesLevelAndCheckpoint()
    {
        SaveManager.Instance.NewGame(0);
        Load(Scenes.Level);
        Run("touch Checkpoint");
        Assert.Same(Find("Checkpoint").transform, RespawnManager.Instance.currentRespawnPoint);
        // The slot file is written by the touch alone; no Save is called here.
        Assert.Contains("\"level_id\":1,\"checkpoint_id\":1", File.ReadAllText(SavePath("slot0.json")));
        Assert.True(Get<Animator>("Checkpoint").GetBool("Checkpoint"));
    }

    [Fact]
    public void FallingReturnsThePlayerToTheRespawnPointWithNoVelocity()
    {
        Load(Scenes.Level);
        // The player is sent far below with a downward speed; with no checkpoint touched in this
        // test, the respawn point is the origin.
        Run("move Player 3 -20");
        Get<Rigidbody2D>("Player").linearVelocity = new Vector2(0, -9);
        Run("touch FallDeath");
        Assert.Equal(Vector3.zero, Find("Player").transform.position);
        Assert.Equal(Vector2.zero, Velocity);
    }

    [Fact]
    public void HintShowsOnlyOnceThePlayerWentPastItForItsTimeAndNotAfterTheJar()
    {
        Load(Scenes.Level);
        // The first touch comes before the player has gone past, so nothing shows.
        Run("touch HintTrigger");
        Assert.False(Active("HintUI"));
        Run("move Player 31 0", "move Player 10 0", "touch HintTrigger");
        Assert.True(Active("HintUI"));
        Assert.Equal(new Vector3(11, 2, 0), Find("HintUI").transform.position);
        Assert.Equal("The spider can reach what you can't. Press Q.", Text("HintUI"));
        // The hint is still up 6 s after it appeared, with a touch at 4 s in between, and gone 3.1
        // s later.
        Run("wait 4", "touch HintTrigger", "wait 2");
        Assert.True(Active("HintUI"));
        Run("wait 3.1");
        Assert.False(Active("HintUI"));

        Run("touch HintTrigger");
        HintSystemUI.Instance.HideHint();
        Assert.False(Active("HintUI"));
        UnlockSpider();
        Run("touch HintTrigger");
        Assert.False(Active("HintUI"));
    }

    [Fact]
    public void TutorialTriggerShowsItsMessageAndTheBannerLocksOnceGroundedUntilDismissed()
    {
        Load(Scenes.Level);
        Run("touch TutorialTrigger");
        Assert.Equal("A / D to move, Space to jump, E to use.", Text("BannerText"));
        Assert.Null(GameObject.Find("TutorialTrigger"));
        Run("wait 0.3");
        Assert.Equal(1f, Get<CanvasGroup>("TutorialBanner").alpha);
        Assert.True(Active("DismissHint"));
        Assert.False(GameInputLock.IsLocked);
        // The banner locks input only once the player is grounded; E then dismisses it, and it
        // fades out within 0.3 s.
        Run("touch Ground");
        Assert.True(GameInputLock.IsLocked);
        Run("press E", "wait 0.3");
        Assert.False(GameInputLock.IsLocked);
        Assert.Equal(0f, Get<CanvasGroup>("TutorialBanner").alpha);
    }

    /// <summary>
    /// A test-only interactable that opens the banner, used to check that the key which opened a
    /// banner does not close it.
    /// </summary>
    private class Sign : MonoBehaviour, IInteractable
    {
        public string Prompt => "Read";
        public void Interact(GameObject interactor) => FindFirstObjectByType<TutorialBanner>().Show("Sign");
    }

    [Fact]
    public void BannerIgnoresTheKeyThatOpenedItShowsADialogOnceAndTimesOut()
    {
        Load(Scenes.Level);
        var banner = Get<TutorialBanner>("TutorialBanner");
        new GameObject("Sign", typeof(BoxCollider2D), typeof(Sign)).GetComponent<Collider2D>().isTrigger = true;
        Run("touch Sign", "press E");
        Assert.Equal("Sign", Text("BannerText"));
        Run("wait 0.3");
        Assert.Equal(1f, Get<CanvasGroup>("TutorialBanner").alpha);
        // Space, not E, closes it: the E that opened the banner must not count.
        Run("press Space", "wait 0.3");
        Assert.Equal(0f, Get<CanvasGroup>("TutorialBanner").alpha);

        // Not grounded: the lock comes after groundedWaitTimeout; autoHideAfter closes it.
        banner.autoHideAfter = 6f;
        banner.Show("Wait");
        // At 5.1 s the lock is on; at 6.6 s the 6 s autoHideAfter has passed, and the banner has
        // faded and unlocked.
        Run("wait 5.1");
        Assert.True(GameInputLock.IsLocked);
        Run("wait 1.5");
        Assert.False(GameInputLock.IsLocked);
        Assert.Equal(0f, Get<CanvasGroup>("TutorialBanner").alpha);

        banner.showOncePerSession = true;
        // A fresh id means no earlier showing counts; the second Show is then ignored, and the
        // text stays Once.
        banner.dialogId = System.Guid.NewGuid().ToString();
        banner.Show("Once");
        banner.Hide();
        banner.Show("Twice");
        Assert.Equal("Once", Text("BannerText"));
    }
}
