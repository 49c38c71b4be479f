/*
 * Loads the level and splash scenes and checks the systems around gameplay: objective banner
 * timing, the pause menu with its mixer and saved settings, camera follow and zoom limits,
 * parallax, letterboxing, cursor state, and the wisp, box and face behaviours. It also covers the
 * scene trigger, the SFX singleton and the splash transitions. Mixer reads decibel values back
 * from the pause menu's audio mixer, and Position reads world positions by object name. Sounds()
 * both returns the sounds logged so far and clears them, so each call sees only the sounds played
 * since the previous one.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class SystemTests : World
{
    private static float Mixer(string parameter)
    {
        Get<MenuScript>("PauseMenu").audioMixer.GetFloat(parameter, out float decibels);
        return decibels;
    }

    private static Vector3 Position(string name) => Find(name).transform.position;

    [Fact]
    public void ObjectiveBannerFadesInHoldsAndFadesOut()
    {
        Load(Scenes.Level);
        var group = Get<CanvasGroup>("ObjectiveBanner");
        Assert.Equal("Find a way out.", Get<TMPro.TMP_Text>("ObjectiveText").text);
        // The banner reaches full alpha within 0.7 seconds, is part way through its fade after 4.2
        // seconds, and is fully gone by 5.2 seconds.
        Run("wait 0.7");
        Assert.Equal(1f, group.alpha);
        Run("wait 3.5");
        Assert.InRange(group.alpha, 0.01f, 0.99f);
        Run("wait 1");
        Assert.Equal(0f, group.alpha);

        var banner = Get<ObjectiveBanner>("ObjectiveBanner");
        // ShowFor with 10 seconds keeps the banner fully visible at 5 seconds, and Hide ends it
        // early with a fade of about a second.
        banner.ShowFor("Climb.", 10f);
        Run("wait 5");
        Assert.Equal(1f, group.alpha);
        Assert.Equal("Climb.", Get<TMPro.TMP_Text>("ObjectiveText").text);
        banner.Hide();
        Run("wait 1.1");
        Assert.Equal(0f, group.alpha);
    }

    [Fact]
    public void PauseMenuPausesLocksSetsTheMixerAndSavesOnClose()
    {
        Load(Scenes.Level);
        Assert.Contains("[sound] theme volume 1 pitch 1 looping", Sounds());
        Run("press Escape");
        Assert.True(Find("MenuPanel").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameInputLock.IsLocked);

        Run("slide MusicSlider 0.5", "slide SFXSlider 0");
        // The mixer takes 20·log10 of the slider value: 0.5 gives -6.02 dB, and 0 falls to the -80
        // dB floor.
        Assert.Equal(-6.02f, Mixer("MusicVolume"), 2);
        Assert.Equal(-80f, Mixer("SFXVolume"), 2);
        Assert.Equal(0.5f, SaveManager.Instance.MusicVolume);

        // Closing the menu with this joystick button resumes time, releases the input lock and
        // writes settings.json. The file must match the exact JSON string.
        Run("press JoystickButton9");
        Assert.False(Find("MenuPanel").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameInputLock.IsLocked);
        Assert.Equal("{\"musicVolume\":0.5,\"sfxVolume\":0}", File.ReadAllText(SavePath("settings.json")));
    }

    [Fact]
    public void SavedVolumesComeBackThroughANewSaveManagerAndOneMenuPersists()
    {
        SaveManager.Instance.MusicVolume = 0.1f;
        SaveManager.Instance.SfxVolume = 0.2f;
        SaveManager.Instance.Save();
        // Destroying the instance and waiting a frame makes the next scene load create a new
        // SaveManager, which has to read the volumes back from settings.json.
        Object.Destroy(SaveManager.Instance.gameObject);
        Host.Frames(1);
        Load(Scenes.Level);
        Assert.Equal(0.1f, Get<Slider>("MusicSlider").value);
        Assert.Equal(0.2f, Get<Slider>("SFXSlider").value);
        // 0.1 maps to -20 dB and 0.2 to -13.98 dB, the same 20·log10 rule.
        Assert.Equal(-20f, Mixer("MusicVolume"), 2);
        Assert.Equal(-13.98f, Mixer("SFXVolume"), 2);
        // Loading the scene again must not add a second pause menu or jukebox, so both persist as
        // single instances.
        Load(Scenes.Level);
        Assert.Single(Object.FindObjectsByType<MenuScript>(FindObjectsInactive.Include, FindObjectsSortMode.None));
        Assert.Single(Object.FindObjectsByType<Jukebox>(FindObjectsInactive.Include, FindObjectsSortMode.None));
    }

    [Fact]
    public void MenuQuitSavesAndQuits()
    {
        Load(Scenes.Level);
        bool quit = false;
        Application.quitting += () => quit = true;
        Run("press Escape", "click MenuQuitButton");
        Assert.True(quit);
        Assert.True(File.Exists(SavePath("settings.json")));
    }

    [Fact]
    public void CameraFollowsAboveMinYAndZoomsWithinItsLimits()
    {
        Load(Scenes.Level);
        var camera = Get<CameraControl>("Main Camera");
        Run("move Player 10 -5", "wait 3");
        Assert.Equal(10f, Position("Main Camera").x, 1);
        // The player is at y -5 but the camera stops at y 0, its minimum.
        Assert.Equal(0f, Position("Main Camera").y, 1);

        // Scrolling up zooms in to size 3, R returns to the default 5, and SetZoom(100) is clamped
        // to the maximum 8.
        Run("axis Mouse ScrollWheel 1", "wait 3", "axis Mouse ScrollWheel 0");
        Assert.Equal(3f, camera.GetCurrentZoom(), 1);
        Run("press R", "wait 3");
        Assert.Equal(5f, camera.GetCurrentZoom(), 1);
        camera.SetZoom(100f);
        Run("wait 3");
        Assert.Equal(8f, camera.GetCurrentZoom(), 1);
    }

    [Fact]
    public void CameraHoldsItsFirstYWithoutFollowYAndStaysInsideItsBounds()
    {
        Load(Scenes.Level);
        Get<CameraControl>("Main Camera").followY = false;
        Run("move Player 200 10", "wait 2");
        Assert.Equal(0f, Position("Main Camera").y);
        // Bounds reach x 70; the view is half 5 * 16/9 wide.
        Assert.Equal(70f - 5f * 16f / 9f, Position("Main Camera").x, 3);
    }

    [Fact]
    public void ParallaxLayersMoveTheirShareOfTheTargetsMovement()
    {
        Load(Scenes.Level);
        Get<CameraControl>("Main Camera").enableFollowing = false;
        // With following off, the camera moves 10 units; the far layer moves 2 (a 0.2 share) and
        // the near layer 5 (a 0.5 share).
        Run("move Main Camera 10 0");
        Assert.Equal(2f, Position("Layer_Far").x, 3);
        Assert.Equal(5f, Position("Layer_Near").x, 3);
    }

    [Fact]
    public void AspectRatioAddsPillarboxBarsOnWiderWindowsAndLetterboxOnTaller()
    {
        Load(Scenes.Level);
        // A 2560×1080 window is 2.37:1 against 16:9 (1.78), so the viewport keeps 1.78 / 2.37 =
        // 0.75 of the width, and each side bar is 0.125.
        Run("screen 2560 1080");
        Rect wide = Get<Camera>("Main Camera").rect;
        Assert.Equal(0.75f, wide.width, 3);
        Assert.Equal(0.125f, wide.x, 3);
        Assert.Equal(1f, wide.height, 3);
        // A 1440×1080 window is 1.33:1, so the height is 1.33 / 1.78 = 0.75, with a 0.125 band
        // above and below.
        Run("screen 1440 1080");
        Rect tall = Get<Camera>("Main Camera").rect;
        Assert.Equal(0.75f, tall.height, 3);
        Assert.Equal(0.125f, tall.y, 3);
        Assert.Equal(1f, tall.width, 3);
    }

    [Fact]
    public void CursorIsConfinedAndVisibleAtStart()
    {
        // The cursor starts unlocked and hidden, so the asserts show the level changes both on
        // load.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = false;
        Load(Scenes.Level);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Assert.True(Cursor.visible);
        CursorManager.SetCursorState(false);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void WispDriftsToItsTargetWhileThePlayerIsFarAndHomeWhenNear()
    {
        Load(Scenes.Level);
        Run("wait 5");
        Assert.Equal(40f, Position("Wisp").x, 1);
        Assert.Equal(4f, Position("Wisp").y, 1);
        // Once the player comes within range of the wisp at (40, 4), it goes back to its home
        // point at (35, 2).
        Run("move Player 39 4", "wait 5");
        Assert.Equal(35f, Position("Wisp").x, 1);
        Assert.Equal(2f, Position("Wisp").y, 1);
    }

    [Fact]
    public void BoxPastTheLineReturnsToTheSpawn()
    {
        Load(Scenes.Level);
        Run("move Box 13 0");
        Assert.Equal(13f, Position("Box").x);
        // The return line lies between x 13 and 13.1; crossing it sends the box back to its spawn
        // at x 10.
        Run("move Box 13.1 0");
        Assert.Equal(10f, Position("Box").x);
    }

    [Fact]
    public void SpaceSwapsTheFaceSpritesAndBack()
    {
        Load(Scenes.Level);
        Run("press Space");
        Assert.Equal("eye_squint", Get<SpriteRenderer>("Eye_L").sprite.name);
        Assert.Equal("eye_squint", Get<SpriteRenderer>("Eye_R").sprite.name);
        // The 0.1-second wait separates the two presses, so the second one switches the eyes back
        // to open.
        Run("wait 0.1", "press Space");
        Assert.Equal("eye_open", Get<SpriteRenderer>("Eye_L").sprite.name);
    }

    [Fact]
    public void SceneTriggerRecallsTheSpiderAndLoadsItsScene()
    {
        Load(Scenes.Level);
        // Interacting with the jar comes first, and the spider is moved away so its recall to (-1,
        // 0.5) can be seen.
        Get<SpiderJar>("SpiderJar").Interact(Find("Player"));
        Find("Spider").transform.position = new Vector3(9, 9, 0);
        Host.Contact(Find("ExitTrigger"), Find("Player"), "Enter");
        // The spider is recalled at once on contact, while the scene change only shows after the
        // next frame.
        Assert.Equal(new Vector3(-1, 0.5f, 0), Position("Spider"));
        Host.Frames(1);
        Assert.Equal(Scenes.MainMenu, Scene);
    }

    [Fact]
    public void SfxManagerPlaysAtVolumeAndPitchAndTheFirstInstanceStays()
    {
        Load(Scenes.Level);
        SFXManager sfx = SFXManager.Instance;
        var clip = new AudioClip { name = "beep" };
        // Clears the sounds logged while loading, so the assertion sees only the four calls below,
        // in order.
        Sounds();
        sfx.PlaySFX(clip, 0.5f, 2f);
        sfx.PlayMuffled(clip);
        sfx.PlayMuffledUpOctave(clip);
        sfx.PlayMuffled(clip);
        Assert.Equal(new[] { "[sound] beep volume 0.5 pitch 2", "[sound] beep volume 0.5 pitch 1", "[sound] beep volume 0.5 pitch 3", "[sound] beep volume 0.5 pitch 1" }, Sounds());
        // After a reload the first SFXManager is still Instance, and no duplicate exists.
        Load(Scenes.Level);
        Assert.Same(sfx, SFXManager.Instance);
        Assert.Single(Object.FindObjectsByType<SFXManager>(FindObjectsInactive.Include, FindObjectsSortMode.None));
    }

    [Fact]
    public void PanelRailPulsesEndsThePanelsThenFadesAndLoadsTheLevel()
    {
        Load("Splash");
        var rail = new GameObject("Rail", typeof(Light2D));
        var panel = new GameObject("Panel", typeof(Animator));
        panel.transform.SetParent(rail.transform);
        // At 30 units per second from x -41, the rail is at about -56 after 0.5 seconds, past the
        // -55 checked below.
        rail.transform.position = new Vector3(-41f, 0, 0);
        var script = rail.AddComponent<PanelRail>();
        script.lightSource = rail.GetComponent<Light2D>();
        script.speed = 30f;
        script.fadeDuration = 0.5f;
        Run("wait 0.05");
        // The child's Animator gets EndPanels within 0.05 seconds, and the light is already
        // pulsing between 0 and 2.
        Assert.True(panel.GetComponent<Animator>().GetBool("EndPanels"));
        Assert.InRange(script.lightSource.intensity, 0f, 2f);
        Run("wait 0.45");
        Assert.True(rail.transform.position.x < -55f);
        float intensity = script.lightSource.intensity;
        Run("wait 0.1");
        // During the fade the light loses 0.2 intensity per 0.1 seconds and never drops below 0,
        // and the scene has not changed yet.
        Assert.Equal(System.Math.Max(0f, intensity - 0.2f), script.lightSource.intensity, 3);
        Assert.Equal("Splash", Scene);
        Run("wait 0.5");
        Assert.Equal(Scenes.Level, Scene);
    }

    [Fact]
    public void AnimationSplashLoadsTheNamedScene()
    {
        Load("Splash");
        // The scene change requested here takes effect only after one frame.
        new GameObject("Splash", typeof(AnimationSplash)).GetComponent<AnimationSplash>().TriggerSceneSwitch(Scenes.MainMenu);
        Host.Frames(1);
        Assert.Equal(Scenes.MainMenu, Scene);
    }
}
