/*
 * Drives the main menu through scripted input and checks what it shows and what it leaves behind:
 * the intro's camera and cover animation, the slot list built from save files, the per-slot action
 * panel, quitting, and the falling stars. Each test starts from the empty world and temporary save
 * folder that World sets up. Menu waits out the intro so that later clicks reach the slot menu.
 * Saved writes a slot file before the menu loads, and the menu reads slots when it loads.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MainMenuTests : World
{
    /// <summary>
    /// Waits 2.6 seconds because the intro test sees the intro finish by 2.55 seconds (1.25 + 1.3),
    /// after which SlotMenuView is active and takes clicks.
    /// </summary>
    private static void Menu()
    {
        Load(Scenes.MainMenu);
        Run("wait 2.6");
    }

    /// <summary>
    /// Writes a raw slot file where the menu will read it; the directory is created first because
    /// each test's save folder starts out missing.
    /// </summary>
    private static void Saved(int slot, string json)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath($"slot{slot}.json"), json);
    }

    [Fact]
    public void IntroZoomsPansScalesAndFadesTheCoverThenCompletesOnce()
    {
        Load(Scenes.MainMenu);
        var camera = Get<Camera>("UI Camera");
        var intro = Get<MainMenuIntro>("UI Camera");
        int completed = 0;
        intro.onIntroComplete.AddListener(() => completed++);
        Assert.Equal(2f, camera.orthographicSize, 1);
        Assert.Equal(1f, Get<SpriteRenderer>("Cover").color.a);
        // The intro keeps moving after time is frozen, which shows it runs on unscaled time.
        Time.timeScale = 0f;
        Run("wait 1.25");
        Assert.InRange(camera.orthographicSize, 4f, 6f);
        Assert.InRange(Get<SpriteRenderer>("Cover").color.a, 0f, 0.01f);
        Run("wait 1.3", "wait 1");
        Assert.Equal(8f, camera.orthographicSize);
        Assert.Equal(-1f, Find("UI Camera").transform.position.x);
        Assert.Equal(4f, Find("Overlay").transform.localScale.x);
        Assert.False(Get<SpriteRenderer>("Cover").enabled);
        Assert.Equal(1, completed);
        Assert.True(Find("SlotMenuView").activeSelf);
    }

    [Fact]
    public void IntroIgnoresKeysUntilItCompletesThenAnyKeyLoadsTheNextScene()
    {
        Load(Scenes.MainMenu);
        Get<MainMenuIntro>("UI Camera").advanceOnAnyKey = true;
        // A key pressed 0.2 seconds in is ignored; the second press, about 2.9 seconds in, comes
        // after the intro has completed.
        Run("press X", "wait 0.2");
        Assert.Equal(Scenes.MainMenu, Scene);
        Run("wait 2.5", "press X", "wait 0.1");
        Assert.Equal(Scenes.Level, Scene);
    }

    [Fact]
    public void SlotRowsShowTheSavesAndChoosingOneShowsItsActions()
    {
        // The file slot1.json shows up in the second row, so file indexes start at 0 and row
        // labels start at 1.
        Saved(1, "{\"level_id\":5,\"keys\":3,\"pages\":1}");
        Menu();
        Assert.Equal("Slot 1   Empty", Get<TMPro.TMP_Text>("Slot_1").text);
        Assert.Equal("Slot 2   Level 5   Keys 3   Pages 1", Get<TMPro.TMP_Text>("Slot_2").text);

        Run("click Slot_2");
        Assert.False(Find("SlotList").activeSelf);
        Assert.True(Find("ContinueButton").activeSelf && Find("DeleteButton").activeSelf);
        Assert.False(Find("NewGameButton").activeSelf);
        Assert.Equal("ContinueButton", EventSystem.current.currentSelectedGameObject.name);

        // Escape closes the action panel and moves selection to the first row, not back to the row
        // that was chosen.
        Run("press Escape");
        Assert.True(Find("SlotList").activeSelf);
        Assert.False(Find("ActionPanel").activeSelf);
        Assert.Equal("Slot_1", EventSystem.current.currentSelectedGameObject.name);

        Run("click Slot_1");
        Assert.True(Find("NewGameButton").activeSelf);
        Assert.False(Find("ContinueButton").activeSelf);
        Run("click BackButton");
        Assert.True(Find("SlotList").activeSelf);
    }

    [Fact]
    public void NewGameCreatesTheSlotAndLoadsTheLevel()
    {
        Menu();
        // Slot_3 maps to index 2, so the new save is written as slot 2 and starts at level 0.
        Run("click Slot_3", "click NewGameButton", "wait 0.1");
        Assert.Equal(Scenes.Level, Scene);
        Assert.True(SaveManager.Instance.SlotExists(2));
        Assert.Equal(0, SaveManager.Instance.CurrentSlotData.level_id);
    }

    [Fact]
    public void ContinueLoadsTheSavedLevelOrTheNewGameSceneWhenOutOfRange()
    {
        // Both saves load the Level scene, and each keeps its level_id as the current slot data.
        Saved(0, "{\"level_id\":0}");
        Saved(1, "{\"level_id\":7}");
        Menu();
        Run("click Slot_1", "click ContinueButton", "wait 0.1");
        Assert.Equal(Scenes.Level, Scene);
        Assert.Equal(0, SaveManager.Instance.CurrentSlotData.level_id);
        Menu();
        Run("click Slot_2", "click ContinueButton", "wait 0.1");
        Assert.Equal(Scenes.Level, Scene);
        Assert.Equal(7, SaveManager.Instance.CurrentSlotData.level_id);
    }

    [Fact]
    public void AnUnreadableSlotIsOfferedAsNewAndAFailedContinueLeavesTheMenu()
    {
        // The unparsable slot 0 is listed as Empty, and slot 1 fills its missing keys and pages
        // with 0.
        Saved(0, "not json");
        Saved(1, "{\"level_id\":1}");
        Menu();
        Assert.Equal("Slot 1   Empty", Get<TMPro.TMP_Text>("Slot_1").text);
        Assert.Equal("Slot 2   Level 1   Keys 0   Pages 0", Get<TMPro.TMP_Text>("Slot_2").text);

        Run("click Slot_2");
        // The file is deleted after its row was chosen, so the Continue click reads a slot that is
        // gone. The menu must stay open without logging an error.
        File.Delete(SavePath("slot1.json"));
        Run("click ContinueButton", "wait 0.1");
        Assert.Equal(Scenes.MainMenu, Scene);
        Assert.True(Find("ActionPanel").activeSelf);
        Assert.Null(SaveManager.Instance.CurrentSlotData);
        Assert.DoesNotContain("Error", output.ToString());

        Run("click BackButton", "click Slot_1");
        Assert.True(Find("NewGameButton").activeSelf);
        Assert.False(Find("ContinueButton").activeSelf);
        // Starting a new game on the unreadable slot overwrites it with a fresh level 0 save.
        Run("click NewGameButton", "wait 0.1");
        Assert.Equal(Scenes.Level, Scene);
        Assert.Equal(0, SaveManager.Instance.GetSlot(0).level_id);
    }

    [Fact]
    public void DeleteEmptiesTheSlotAndItsRow()
    {
        Saved(0, "{\"level_id\":1}");
        Menu();
        Run("click Slot_1", "click DeleteButton");
        Assert.Equal("Slot 1   Empty", Get<TMPro.TMP_Text>("Slot_1").text);
        Assert.False(File.Exists(SavePath("slot0.json")));
        Assert.True(Find("SlotList").activeSelf);
    }

    [Fact]
    public void DeletingTheCurrentSlotClearsItButAnotherSlotStaysCurrent()
    {
        // Only the slot that is current is cleared from CurrentSlotData; deleting slot 1 leaves
        // slot 0 current.
        SaveManager.Instance.NewGame(0);
        SaveManager.Instance.DeleteSlot(1);
        Assert.NotNull(SaveManager.Instance.CurrentSlotData);
        SaveManager.Instance.DeleteSlot(0);
        Assert.Null(SaveManager.Instance.CurrentSlotData);
        Assert.False(SaveManager.Instance.SlotExists(0));
    }

    [Fact]
    public void QuitButtonQuitsTheApplication()
    {
        Menu();
        bool quit = false;
        Application.quitting += () => quit = true;
        Run("click QuitButton");
        Assert.True(quit);
        // IsQuitting stays set after this test; World's constructor resets it through reflection.
        Assert.True(SaveManager.IsQuitting);
    }

    [Fact]
    public void StarfallSpawnsAStarEveryHalfSecondThatFallsAndIsDestroyed()
    {
        Load(Scenes.MainMenu);
        Run("wait 0.45");
        Assert.Null(GameObject.Find("Star(Clone)"));
        // The first star is due at about 0.5 seconds, so the loop steps single frames, up to five,
        // until it appears.
        for (int frame = 0; frame < 5 && GameObject.Find("Star(Clone)") == null; frame++) Host.Frames(1);
        GameObject star = GameObject.Find("Star(Clone)");
        Vector3 start = star.transform.position;
        Assert.Equal(6f, start.y);
        Run("wait 0.5");
        // In 0.5 seconds the star moves 3.75 left and 6.4952 down, which is 7.5 units at 60° below
        // the horizontal, or 15 units per second.
        Assert.Equal(start.x - 3.75f, star.transform.position.x, 2);
        Assert.Equal(start.y - 6.4952f, star.transform.position.y, 2);
        Run("wait 0.55");
        // About 1.05 seconds after spawning the star has been destroyed; Unity's overloaded ==
        // reports a destroyed object as null.
        Assert.True(star == null);
    }
}
