using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Displays context-sensitive hints near the player for a short duration.
/// </summary>
public class HintSystemUI : MonoBehaviour
{
    /// <summary>
    /// The last HintSystemUI to wake becomes the shared instance.
    /// </summary>
    public static HintSystemUI Instance;

    // UI component for hint text
    [SerializeField] private TMP_Text hintText;

    /// <summary>
    /// True when the game is running. Set to false when the game ends to block further hints.
    /// </summary>
    public bool isAlive = false;

    // Offset applied to the hint display position
    [SerializeField] private Vector3 offset = new Vector3(1f, 0, 0);

    // Duration for which a hint remains visible
    [SerializeField] private float displayTime = 5f;

    private Coroutine hideCoroutine;

    /// <summary>
    /// The object disables itself right away, so hints stay hidden until ShowHint activates it.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        isAlive = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Show a hint near the target, stopping any existing hide coroutine to avoid premature deactivation.
    /// </summary>
    public void ShowHint(Transform target, string hint)
    {
        // Once isAlive is false, new hints are ignored but a visible one still times out.
        if (!isAlive) return;

        hintText.text = hint;
        // Placed once at show time; the hint does not follow a moving target.
        transform.position = target.position + offset;
        gameObject.SetActive(true);

        // Stop existing coroutine if still running
        if (hideCoroutine != null)
            StopCoroutine(hideCoroutine);

        // Each new hint restarts the full displayTime countdown.
        hideCoroutine = StartCoroutine(HideAfterDelay());
    }

    /// <summary>
    /// Immediately hides the hint.
    /// </summary>
    public void HideHint()
    {
        if (hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);
            hideCoroutine = null;
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clearing the handle afterward stops HideHint from stopping a coroutine that already ended.
    /// </summary>
    private IEnumerator HideAfterDelay()
    {
        yield return new WaitForSeconds(displayTime);
        gameObject.SetActive(false);
        hideCoroutine = null;
    }
}
