using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A single clickable row in the save-slot list for one of the four preset slots.
/// Shows a one-line summary if that slot has save data, or a plain "Empty" label if not.
///
/// You can duplicate this prefab three times (or make four instances) with slotIndex set to
/// 0, 1, 2, 3 respectively; everything else is wired in the Inspector.
/// </summary>
[RequireComponent(typeof(Button))]
public class SaveSlotEntry : MonoBehaviour
{
    [Header("Slot")]
    [Range(0, 3)]
    public int slotIndex;

    [Header("UI References")]
    public TMP_Text summaryText;

    [Header("Summary Format")]
    public string summaryFormat = "Slot {0}   Level {1}   Keys {2}   Pages {3}";
    public string emptyLabel = "Slot {0}   Empty";

    private SaveSlotMenu menu;
    private Button button;

    /// <summary>
    /// Resolved lazily so Init works even if called before this object's Awake.
    /// </summary>
    public Button Button
    {
        get
        {
            if (button == null) button = GetComponent<Button>();
            return button;
        }
    }

    public void Init(SaveSlotMenu owner)
    {
        menu = owner;
        // Removing first keeps repeated Init calls from stacking duplicate listeners.
        Button.onClick.RemoveListener(OnSelected);
        Button.onClick.AddListener(OnSelected);
        Refresh();
    }

    void OnSelected()
    {
        if (menu != null) menu.OnSlotChosen(slotIndex);
    }

    public void Refresh()
    {
        // Assumes a SaveManager instance exists.
        SaveManager sm = SaveManager.Instance;
        bool exists = sm.SlotExists(slotIndex);

        if (summaryText != null)
        {
            if (exists)
            {
                SlotData data = sm.GetSlot(slotIndex);
                // Slots show as 1 to 4; slotIndex 2 with level 5, 3 keys and 1 page reads "Slot 3
                // Level 5   Keys 3   Pages 1".
                summaryText.text = string.Format(summaryFormat,
                    slotIndex + 1, data.level_id, data.keys, data.pages);
            }
            else
            {
                summaryText.text = string.Format(emptyLabel, slotIndex + 1);
            }
        }
    }
}
