using UnityEngine;

public class SFXManager : MonoBehaviour
{
    public static SFXManager Instance { get; private set; }

    [SerializeField] private AudioSource sfxSource;

    void Awake()
    {
        // The first instance persists across scenes; later copies destroy their whole GameObject.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject); // Optional: persists across scenes
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void PlayMuffled(AudioClip clip)
    {
        if (sfxSource != null && clip != null)
        {
            // The other two set the shared source's pitch, so the plain play sets it back.
            sfxSource.pitch = 1f;
            sfxSource.PlayOneShot(clip, 0.5f);
        }
    }
    public void PlayMuffledUpOctave(AudioClip clip)
    {
        if (sfxSource != null && clip != null)
        {
            // Pitch 3 plays at triple speed, about 19 semitones up.
            sfxSource.pitch = 3f;
            sfxSource.PlayOneShot(clip, 0.5f);
        }
    }
    public void PlaySFX(AudioClip clip, float volumeScale, float pitchScale)
    {
        if (sfxSource != null && clip != null)
        {
            // Pitch is set on the shared source and stays in effect until the next play sets it.
            sfxSource.pitch = pitchScale;
            sfxSource.PlayOneShot(clip, volumeScale);
        }
    }
}
