/*
 * Plays a sound or switches a 2D light when a collider enters this trigger. With requireState off,
 * any entering collider plays the clip through SFXManager. With it on, only a Player-tagged
 * collider whose key count reaches requiredValue acts. For that collider, splashEffect 1 plays the
 * clip and turns off the Light2D on splashEffectObj, and 2 turns that light on without sound.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class AudioSplash : MonoBehaviour
{
    [Range(0f, 1f)]
    [SerializeField] private float splashVolume = 0.8f;

    [Range(0f, 1f)]
    [SerializeField] private float splashPitch = 1f;

    [Header("Audio")]
    [SerializeField] private AudioClip splashSound;
    [SerializeField] private bool requireState = false;
    [SerializeField] private int requiredValue;
    [SerializeField] private GameObject splashEffectObj;
    [SerializeField] private int splashEffect;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (requireState)
        {
            if (other.CompareTag("Player"))
            {
                PlayerControl player = other.GetComponent<PlayerControl>();

                // The key count must be at least requiredValue, so with requiredValue 2, two keys
                // pass and one key does nothing.
                if (player != null && player.CheckKeys() >= requiredValue)
                {
                    switch (splashEffect)
                    {
                        case 1:
                            SFXManager.Instance.PlaySFX(splashSound, splashVolume, splashPitch);
                            Light2D splashLight = splashEffectObj.GetComponent<Light2D>();
                            splashLight.enabled = false;
                            break;

                        case 2:
                            Light2D splashLight2 = splashEffectObj.GetComponent<Light2D>();
                            splashLight2.enabled = true;
                            break;

                        // Any other splashEffect value, including the default 0, does nothing even
                        // when the key check passes.
                        default:
                            break;
                    }
                }
            }
        }
        else
        {
            // On this path the clip plays only if an SFXManager instance exists.
            if (SFXManager.Instance != null)
            {
                SFXManager.Instance.PlaySFX(splashSound, splashVolume, splashPitch);
            }
        }
    }
}
