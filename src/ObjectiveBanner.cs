using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// One-shot narrative text for story beats, faded in and out through a CanvasGroup.
/// Keep this system playful and minimal; leave the atmosphere to the environment,
/// silence, and light.
/// 
/// Place this component on a Canvas GameObject with a CanvasGroup component, reference the
/// TMP text child, and design the panel visuals separately. Best suited for in-world events
/// and object descriptions, and not for key actions or gaming checkpoints.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class ObjectiveBanner : MonoBehaviour
{
    [Header("References")]
    public TMP_Text label;

    [Header("Content")]
    [TextArea(1, 3)]
    public string startingText = "Find a way out.";

    [Header("Playback")]
    public bool playOnEnable = true;
    public float fadeInDuration = 0.6f;
    public float holdDuration = 3.5f;
    public float fadeOutDuration = 1f;

    private CanvasGroup group;
    private Coroutine running;

    /// <summary>
    /// The banner starts invisible and never blocks clicks.
    /// </summary>
    void Awake()
    {
        group = GetComponent<CanvasGroup>();
        // The true flag also searches inactive children.
        if (label == null) label = GetComponentInChildren<TMP_Text>(true);
        group.alpha = 0f;
        group.interactable = false;
        group.blocksRaycasts = false;
    }

    /// <summary>
    /// Replays on every enable, not only the first.
    /// </summary>
    void OnEnable()
    {
        if (playOnEnable) Show(startingText);
    }

    /// <summary>Shows <paramref name="text"/> using the configured hold duration.</summary>
    public void Show(string text)
    {
        ShowFor(text, holdDuration);
    }

    /// <summary>
    /// Shows <paramref name="text"/> for a one-off duration, fully cancelling anything
    /// already playing so a new line never overlaps a stale one.
    /// </summary>
    public void ShowFor(string text, float holdSeconds)
    {
        if (label != null) label.text = text;
        // Restarting from the current alpha lets a banner that is already showing fade up without
        // flicker.
        if (running != null) StopCoroutine(running);
        running = StartCoroutine(PlayRoutine(holdSeconds));
    }

    /// <summary>Cancels any pending display and fades out immediately.</summary>
    public void Hide()
    {
        if (running != null) StopCoroutine(running);
        running = StartCoroutine(FadeRoutine(group.alpha, 0f, fadeOutDuration));
    }

    IEnumerator PlayRoutine(float holdSeconds)
    {
        // Fading from the current alpha avoids a jump back to 0 when a new line interrupts.
        yield return FadeRoutine(group.alpha, 1f, fadeInDuration);
        // A hold of zero or less goes straight from the fade-in to the fade-out.
        if (holdSeconds > 0f) yield return new WaitForSeconds(holdSeconds);
        yield return FadeRoutine(1f, 0f, fadeOutDuration);
        running = null;
    }

    /// <summary>
    /// Unscaled time lets banners fade while the game is paused.
    /// </summary>
    IEnumerator FadeRoutine(float from, float to, float duration)
    {
        if (duration <= 0f)
        {
            group.alpha = to;
            yield break;
        }

        float t = 0f;
        while (t < duration)
        {
            t += Time.unscaledDeltaTime;
            group.alpha = Mathf.Lerp(from, to, Mathf.Clamp01(t / duration));
            yield return null;
        }
        // Sets the exact target, since the last step may stop short of it.
        group.alpha = to;
    }
}
