using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the four save slots and the volume settings, one JSON file each under
/// Application.persistentDataPath. Lives across scenes; <see cref="Instance"/> creates it on
/// first use, so no scene has to hold one.
/// </summary>
public class SaveManager : MonoBehaviour
{
    private const float DefaultVolume = 0.75f;

    private static SaveManager instance;

    /// <summary>True once the application has started quitting.</summary>
    public static bool IsQuitting { get; private set; }

    public static SaveManager Instance
    {
        get
        {
            if (instance == null)
                new GameObject("SaveManager").AddComponent<SaveManager>();
            return instance;
        }
    }

    /// <summary>The slot started by NewGame or LoadGame; null until then.</summary>
    public SlotData CurrentSlotData { get; private set; }

    public float MusicVolume { get; set; } = DefaultVolume;
    public float SfxVolume { get; set; } = DefaultVolume;

    private int currentSlot = -1;

    [System.Serializable]
    private class Settings
    {
        public float musicVolume;
        public float sfxVolume;
    }

    private static string SettingsPath => Path.Combine(Application.persistentDataPath, "settings.json");

    private static string SlotPath(int slot) => Path.Combine(Application.persistentDataPath, $"slot{slot}.json");

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        // The saved volumes are in place before any menu reads them.
        if (File.Exists(SettingsPath))
        {
            Settings settings = JsonUtility.FromJson<Settings>(File.ReadAllText(SettingsPath));
            MusicVolume = settings.musicVolume;
            SfxVolume = settings.sfxVolume;
        }
    }

    void OnApplicationQuit()
    {
        IsQuitting = true;
    }

    /// <summary>True when the slot holds a save that GetSlot can read.</summary>
    public bool SlotExists(int slot) => GetSlot(slot) != null;

    /// <summary>Reads a slot without making it current; null when it has no save or can't be read.</summary>
    public SlotData GetSlot(int slot)
    {
        try
        {
            return JsonUtility.FromJson<SlotData>(File.ReadAllText(SlotPath(slot)));
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    /// <summary>Starts a fresh slot, makes it current and writes it.</summary>
    public void NewGame(int slot)
    {
        currentSlot = slot;
        CurrentSlotData = new SlotData();
        Save();
    }

    /// <summary>Makes a saved slot current; false when it has no save or can't be read.</summary>
    public bool LoadGame(int slot)
    {
        SlotData data = GetSlot(slot);
        if (data == null) return false;
        currentSlot = slot;
        CurrentSlotData = data;
        return true;
    }

    public void DeleteSlot(int slot)
    {
        File.Delete(SlotPath(slot));
        if (slot != currentSlot) return;
        currentSlot = -1;
        CurrentSlotData = null;
    }

    /// <summary>Writes the volumes and, when a slot is current, that slot.</summary>
    public void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SettingsPath, JsonUtility.ToJson(new Settings { musicVolume = MusicVolume, sfxVolume = SfxVolume }));
        if (CurrentSlotData != null)
            File.WriteAllText(SlotPath(currentSlot), JsonUtility.ToJson(CurrentSlotData));
    }
}
