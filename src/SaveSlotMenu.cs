/*
 * Runs a save slot screen. Each slot entry is given a back-reference and reports clicks through
 * OnSlotChosen, which stores the index in selectedSlot, hides the slot list and shows an action
 * panel whose buttons depend on whether that slot holds a save. The action button listeners read
 * selectedSlot when clicked, with -1 meaning no slot, and every action returns early on it. New
 * Game and Continue go through SaveManager before loading a scene, while Delete refreshes every
 * entry and returns to the list. Keyboard and controller focus moves each time the view switches.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives the main menu's save slot screen.
///
/// Hierarchy expectation:
///   SlotMenuView (parent) {
///     Slot_1 [SaveSlotEntry]   — exposes a Button
///     Slot_2 [SaveSlotEntry]
///     Slot_3 [SaveSlotEntry]
///     ActionPanel {
///       NewGameButton  (Button)
///       ContinueButton (Button)
///       DeleteButton   (Button)
///       BackButton     (Button)
///     }
///   }
///
/// Clicking a slot reveals the ActionPanel; New Game loads newGameScene,
/// Continue loads the scene the saved level_id points at.
/// </summary>
public class SaveSlotMenu : MonoBehaviour
{
    [Header("Slot Rows")]
    public SaveSlotEntry[] slots;

    public GameObject slotListRoot;

    [Header("Action Panel")]
    public GameObject actionPanel;
    public Button newGameButton;
    public Button continueButton;
    public Button deleteButton;
    public Button backButton;

    [Header("Input")]
    public KeyCode cancelKey = KeyCode.Escape;
    public KeyCode cancelButton = KeyCode.JoystickButton1;

    [Header("Scene Routing")]
    public string newGameScene = "Scene1_Inside";
    /// <summary>
    /// Indexed by the saved level_id; ResolveScene falls back to newGameScene when an id is outside
    /// the array or its entry is empty.
    /// </summary>
    public string[] levelScenes;

    /// <summary>
    /// Holds -1 while the slot list is showing; Update only listens for cancel when a slot has been
    /// chosen.
    /// </summary>
    int selectedSlot = -1;

    void Start()
    {
        // Touch the SaveManager up front so it exists before the slot
        // entries query slot metadata.
        _ = SaveManager.Instance;

        if (slots != null)
        {
            foreach (SaveSlotEntry s in slots)
            {
                if (s == null) continue;
                s.Init(this);
            }
        }

        // The lambdas read selectedSlot at click time, not at Start, so they follow whatever slot
        // OnSlotChosen last stored.
        if (newGameButton != null) newGameButton.onClick.AddListener(() => OnNewGame(selectedSlot));
        if (continueButton != null) continueButton.onClick.AddListener(() => OnContinue(selectedSlot));
        if (deleteButton != null) deleteButton.onClick.AddListener(() => OnDelete(selectedSlot));
        if (backButton != null) backButton.onClick.AddListener(CloseActionPanel);

        if (actionPanel != null) actionPanel.SetActive(false);
    }

    void OnEnable()
    {
        FocusSlotList();
    }

    void Update()
    {
        if (selectedSlot >= 0)
        {
            // Cancel only closes an open action panel; on the slot list these keys do nothing
            // here.
            if (Input.GetKeyDown(cancelKey) || Input.GetKeyDown(cancelButton))
                CloseActionPanel();
        }
    }

    // --- Called from slot entries ---

    public void OnSlotChosen(int slot)
    {
        selectedSlot = slot;
        bool exists = SaveManager.Instance.SlotExists(slot);

        // Show the right action — Continue when there's a save, New Game when empty.
        if (newGameButton != null)  newGameButton.gameObject.SetActive(!exists);
        if (continueButton != null) continueButton.gameObject.SetActive(exists);
        if (deleteButton != null)   deleteButton.gameObject.SetActive(exists);

        if (slotListRoot != null) slotListRoot.SetActive(false);
        if (actionPanel != null) actionPanel.SetActive(true);

        // Focus lands on whichever of Continue or New Game was just made visible.
        Button focus = exists ? continueButton : newGameButton;
        SetFocus(focus != null ? focus.gameObject : null);
    }

    public void CloseActionPanel()
    {
        selectedSlot = -1;
        if (actionPanel != null) actionPanel.SetActive(false);
        if (slotListRoot != null) slotListRoot.SetActive(true);
        FocusSlotList();
    }

    public void OnNewGame(int slot)
    {
        if (slot < 0) return;
        SaveManager.Instance.NewGame(slot);
        LoadScene(newGameScene);
    }

    public void OnContinue(int slot)
    {
        if (slot < 0) return;
        // If loading fails, no scene loads and the action panel stays open.
        if (!SaveManager.Instance.LoadGame(slot)) return;
        int targetId = SaveManager.Instance.CurrentSlotData.level_id;
        LoadScene(ResolveScene(targetId));
    }

    public void OnDelete(int slot)
    {
        if (slot < 0) return;
        SaveManager.Instance.DeleteSlot(slot);
        // Refreshing before closing means the entries already show the slot as empty when the list
        // reappears.
        RefreshAll();
        CloseActionPanel();
    }

    public void RefreshAll()
    {
        if (slots == null) return;
        foreach (SaveSlotEntry s in slots)
        {
            if (s != null) s.Refresh();
        }
    }

    // --- Helpers ---

    void FocusSlotList()
    {
        if (slots == null) return;
        foreach (SaveSlotEntry s in slots)
        {
            // Focuses the first entry that has a button, skipping null entries and entries without
            // one.
            if (s != null && s.Button != null)
            {
                SetFocus(s.Button.gameObject);
                return;
            }
        }
    }

    void SetFocus(GameObject target)
    {
        EventSystem es = EventSystem.current;
        if (es == null || target == null) return;
        // Clearing first gives the target a fresh select event even if it was already the selected
        // object.
        es.SetSelectedGameObject(null);
        es.SetSelectedGameObject(target);
    }

    string ResolveScene(int levelId)
    {
        // With three scenes, a level_id of 2 returns levelScenes[2], while 3 or -1 returns
        // newGameScene.
        if (levelScenes != null && levelId >= 0 && levelId < levelScenes.Length
            && !string.IsNullOrEmpty(levelScenes[levelId]))
            return levelScenes[levelId];
        return newGameScene;
    }

    void LoadScene(string sceneName)
    {
        // Keeps an empty name away from SceneManager.LoadScene and logs the warning with this
        // object as context.
        if (string.IsNullOrEmpty(sceneName))
        {
            Debug.LogWarning("SaveSlotMenu: no scene name configured to load.", this);
            return;
        }
        SceneManager.LoadScene(sceneName);
    }
}
