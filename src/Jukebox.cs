using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Background music player. The first instance persists across scenes and keeps playing; later
/// copies remove themselves. MenuScript routes the music slider through <see cref="SetVolume"/>.
/// </summary>
public class Jukebox : MonoBehaviour
{
    /// <summary>
    /// Floor of 0.0001 gives -80 dB, as in MenuScript.
    /// </summary>
    private const float MinVolume = 0.0001f;

    public static Jukebox Instance { get; private set; }

    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private string musicVolumeParam = "MusicVolume";

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        ApplyVolume(SaveManager.Instance.MusicVolume);
        musicSource.loop = true;
        musicSource.Play();
    }

    /// <summary>Sets the music volume (linear 0–1) on the mixer and in the saved settings.</summary>
    public void SetVolume(float value)
    {
        ApplyVolume(value);
        SaveManager.Instance.MusicVolume = value;
    }

    private void ApplyVolume(float value)
    {
        if (audioMixer == null || string.IsNullOrEmpty(musicVolumeParam)) return;
        audioMixer.SetFloat(musicVolumeParam, Mathf.Log10(Mathf.Max(value, MinVolume)) * 20f);
    }
}
