using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// In-game pause/settings modal. Note (unlike the main menu) is meant to be present
/// under DontDestroyOnLoad, since it needs to keep its references and settings across scene changes.
/// </summary>
public class MenuScript : MonoBehaviour
{
// These are the default settings for Music and SFX
    private const float DefaultVolume = 0.75f;
    /// <summary>
    /// Floor of 0.0001 gives -80 dB, which is 20 times log10 of 0.0001.
    /// </summary>
    private const float MinVolume = 0.0001f;

// The parent GameObject of all menu UI elements, to be toggled when opening/closing the menu
    [Header("References")]
    public GameObject menuPanel;
    public AudioMixer audioMixer;

// Music and SFX Slider
    public Slider musicSlider;
    public Slider sfxSlider;

// Input Scheme Dropdown
    public TMP_Dropdown inputSchemeDropdown;
    

/// <summary>
/// Names of the exposed mixer parameters each slider drives. Leave one empty to make
/// its slider skip the mixer.
/// </summary>
    [Header("Mixer Parameters")]
    public string musicVolumeParam = "MusicVolume";
    public string sfxVolumeParam = "SFXVolume";
    
// Key to open the menu -> ESC; Controller as well
    [Header("Input")]
    public KeyCode toggleKey = KeyCode.Escape;
    public KeyCode toggleButton = KeyCode.JoystickButton9;

/// <summary>
/// Whether Time.timeScale is dropped to 0 while the menu is open. Leave on for a pause
/// menu; turn off if volume HUDs or other modal overlays share this object.
/// </summary>
    [Header("Behavior")]
    public bool pauseTime = true;
    /// <summary>
    /// When set, Start opens the menu after the settings have loaded.
    /// </summary>
    public bool startOpen;

    // Original value of Time.timeScale (typically 1), restored when the menu closes.
    private float previousTimeScale = 1f;
    private bool isOpen;
    private static MenuScript instance;

    void Awake()
    {
        // Only one persistent menu may exist; a second copy in a later scene removes itself.
        if (instance != null && instance != this)
        {
            // The duplicate is removed before it can register listeners or touch the time scale.
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        // Make sure time is running when the menu comes up.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Destroys the persistent instance, so the next Awake/Start pair starts from plain
    /// authored defaults instead of the surviving object's state.
    /// </summary>
    public static void DestroyPersistent()
    {
        // Clearing the static lets the next scene's copy become the instance in its Awake.
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = null;
        }
    }

    void Start()
    {
        // startOpen decides whether the panel starts open or closed.
        if (menuPanel != null) menuPanel.SetActive(startOpen);

        // Settings load before the listeners are attached, and the sliders are set without notify,
        // so loading does not write back to the save.
        LoadSettings();
        if (musicSlider != null) musicSlider.onValueChanged.AddListener(OnMusicVolumeChanged);
        if (sfxSlider != null) sfxSlider.onValueChanged.AddListener(OnSfxVolumeChanged);

        // The isOpen guard means Open runs once here even though the panel is already active.
        if (startOpen) Open();
    }

    void Update()
    {
        // Works for both keyboard (ESC) and controller.
        if (Input.GetKeyDown(toggleKey) || Input.GetKeyDown(toggleButton))
            Toggle();
    }

    public void Toggle()
    {
        if (isOpen) Close();
        else Open();
    }

    public void Open()
    {
        // The guards keep GameInputLock pushes and pops paired one to one.
        if (isOpen) return;
        if (menuPanel == null) return;

        isOpen = true;
        // Without a panel the menu never opens, so the lock is never pushed.
        menuPanel.SetActive(true);

        // Block gameplay input while the menu is open.
        GameInputLock.Push();

        if (pauseTime)
        {
            previousTimeScale = Time.timeScale;
            Time.timeScale = 0f;
        }
    }

    public void Close()
    {
        if (!isOpen) return;
        isOpen = false;

        if (menuPanel != null) menuPanel.SetActive(false);

        GameInputLock.Pop();

        // previousTimeScale is used only when pauseTime is set at open time; toggling pauseTime
        // while open could restore a stale value.
        if (pauseTime) Time.timeScale = previousTimeScale;

        // Skipped once the application is quitting.
        if (!SaveManager.IsQuitting)
            SaveManager.Instance.Save();
    }

    /// <summary>
    /// Wired to the Quit button. Saves first, then quits the application.
    /// </summary>
    public void QuitGame()
    {
        // Saving before quitting keeps the final state if the close path's save is skipped while
        // quitting.
        SaveManager.Instance.Save();
        Application.Quit();
    }
#region Settings Modules
    // Load music and SFX settings from the save and set slider values to reflect them.
    private void LoadSettings()
    {
        float music = SaveManager.Instance.MusicVolume;
        float sfx = SaveManager.Instance.SfxVolume;

        ApplyVolume(musicVolumeParam, music);
        ApplyVolume(sfxVolumeParam, sfx);

        if (musicSlider != null) musicSlider.SetValueWithoutNotify(music);
        if (sfxSlider != null) sfxSlider.SetValueWithoutNotify(sfx);
    }

// Update volume functions. Updates first, then saves afterwards.
    private void OnMusicVolumeChanged(float value)
    {
        // Route through Jukebox when one is present; otherwise write the mixer directly.
        if (Jukebox.Instance != null)
        {
            // When a Jukebox exists, this method neither writes the mixer nor saves the music
            // volume itself.
            Jukebox.Instance.SetVolume(value);
            return;
        }

        ApplyVolume(musicVolumeParam, value);
        SaveManager.Instance.MusicVolume = value;
    }

    private void OnSfxVolumeChanged(float value)
    {
        ApplyVolume(sfxVolumeParam, value);
        SaveManager.Instance.SfxVolume = value;
    }

/// <summary>
/// Converts a linear 0–1 slider value into decibels (20*log10) on the named mixer
/// parameter. No-ops if the mixer or parameter name is unset.
/// </summary>
    private void ApplyVolume(string param, float value)
    {
        if (audioMixer == null || string.IsNullOrEmpty(param)) return;

        // Log10 has no finite value at 0, so a muted slider position clamps to a floor
        // that sounds silent but keeps the exposed parameter finite.
        float decibels = Mathf.Log10(Mathf.Max(value, MinVolume)) * 20f;
        audioMixer.SetFloat(param, decibels);
    }
#endregion
    /// <summary>
    /// Close returns at once when the menu is not open, so disabling a closed menu is harmless.
    /// </summary>
    void OnDisable()
    {
        // Safety net: restore the game if this modal is torn down while still paused.
        Close();
    }
}
