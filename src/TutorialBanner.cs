using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// A panel that shows a text (with optional speaker name and portrait) and
/// waits for the player to dismiss it.
///
/// Hierarchy expectation:
///   TutorialBanner (parent, this script)
///     Background (Image)
///     TextLabel  (TMP_Text)
///     DismissHint (TMP_Text or Image, e.g. "Press F")
///   CanvasGroup on the parent drives the fade in / fade out.
///
/// While the banner is open, player input can be locked via GameInputLock.
/// Dismissal input is read directly inside this script's Update, so the
/// dismiss key still works under the lock.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class TutorialBanner : MonoBehaviour
{
    [Header("References")]
    public TMP_Text bodyLabel;
    public TMP_Text speakerLabel;
    public Image avatarImage;
    public GameObject dismissHint;
    public Sprite defaultAvatar;

    [Header("Behavior")]
    public bool playOnEnable;
    public bool showOncePerSession;

    [Header("Grounded Gate")]
    public bool waitForGroundedBeforeLock;
    public PlayerControl player;
    public float autoHideAfter;

    [Header("Content")]
    public string defaultSpeaker = "";

    [TextArea(2, 6)]
    public string startingText = "";

    public bool lockInputWhileOpen = true;

    public string dialogId = "";

    [Header("Dismiss")]
    public KeyCode dismissKey = KeyCode.E;
    public KeyCode dismissButton = KeyCode.JoystickButton1;
    public KeyCode altDismissKey = KeyCode.Space;

    [Header("Playback")]
    public float fadeInDuration = 0.25f;
    public float fadeOutDuration = 0.25f;

    private int openedFrame = -1;
    private CanvasGroup group;
    private Coroutine running;
    private Coroutine lockRoutine;
    private bool isOpen;
    private bool inputLocked;

    // Session-scoped record of which dialogIds have already been shown
    static readonly HashSet<string> shownIds = new HashSet<string>();

    void Awake()
    {
        group = GetComponent<CanvasGroup>();
        group.alpha = 0f;
        group.interactable = false;
        group.blocksRaycasts = false;
        if (dismissHint != null) dismissHint.SetActive(false);
    }

    void OnEnable()
    {
        if (playOnEnable && !string.IsNullOrEmpty(startingText))
            Show(startingText);
    }

    void OnDisable()
    {
        // Disabling mid-dialog stops coroutines, so the lock is popped here or it would stay
        // pushed.
        ReleaseLock();
        isOpen = false;
    }

    void Update()
    {
        if (!isOpen) return;

        // Skip the frame Show ran on — otherwise the same key press that
        // triggered the banner would also dismiss it (Input.GetKeyDown is
        // true for the entire frame the key was pressed).
        if (Time.frameCount == openedFrame) return;

        if (Input.GetKeyDown(dismissKey) || Input.GetKeyDown(dismissButton) || Input.GetKeyDown(altDismissKey))
            Hide();
    }

    // --- Public API ---

    public void Show(string text)
    {
        ShowFull(text, defaultSpeaker, defaultAvatar);
    }

    public void ShowWithAvatar(Sprite avatar, string text)
    {
        ShowFull(text, defaultSpeaker, avatar);
    }

    public void ShowFull(string text, string speaker, Sprite avatar)
    {
        // Session-scoped skip — in-memory only. Clears on app restart.
        if (showOncePerSession && !string.IsNullOrEmpty(dialogId))
        {
            if (shownIds.Contains(dialogId))
                return;
            shownIds.Add(dialogId);
        }

        if (bodyLabel != null) bodyLabel.text = text;

        if (speakerLabel != null)
        {
            speakerLabel.text = speaker;
            // An empty speaker hides the name label instead of showing a blank one.
            speakerLabel.gameObject.SetActive(!string.IsNullOrEmpty(speaker));
        }

        if (avatarImage != null)
        {
            avatarImage.sprite = avatar;
            avatarImage.enabled = avatar != null;
        }

        isOpen = true;
        // Update compares against this to ignore the key press that opened the banner.
        openedFrame = Time.frameCount;

        if (lockInputWhileOpen)
        {
            // Restarting the lock routine on a re-show keeps at most one routine waiting to push
            // the lock.
            if (lockRoutine != null)
                StopCoroutine(lockRoutine);
            lockRoutine = StartCoroutine(AcquireLockRoutine());
        }

        if (running != null)
            StopCoroutine(running);
        running = StartCoroutine(OpenRoutine());
    }

    public void Hide()
    {
        // Returns early when already hidden, so the lock is never popped twice and the fade-out
        // never restarts.
        if (!isOpen) return;
        isOpen = false;
        if (lockRoutine != null)
        {
            StopCoroutine(lockRoutine);
            lockRoutine = null;
        }
        // The inputLocked flag in ReleaseLock pops only what this banner pushed, so Hide during
        // the grounded wait pushes nothing and pops nothing.
        ReleaseLock();
        if (dismissHint != null) dismissHint.SetActive(false);
        if (running != null)
            StopCoroutine(running);
        // The fade starts from the current alpha, so hiding mid fade-in fades out from wherever it
        // reached.
        running = StartCoroutine(FadeRoutine(group.alpha, 0f, fadeOutDuration));
    }

    void ReleaseLock()
    {
        if (!inputLocked) return;
        GameInputLock.Pop();
        inputLocked = false;
    }

    public float groundedWaitTimeout = 5f;

    /// <summary>
    /// Claims the GameInputLock while the banner is open. When
    /// waitForGroundedBeforeLock is set, first waits until the player is
    /// grounded or groundedWaitTimeout elapses.
    /// </summary>
    IEnumerator AcquireLockRoutine()
    {
        if (waitForGroundedBeforeLock)
        {
            if (player == null)
                player = FindFirstObjectByType<PlayerControl>();

            float elapsed = 0f;
            // The loop stops early if the banner closes or no PlayerControl is found; with no
            // player the lock is pushed at once. Unscaled time lets the timeout run while
            // timeScale is 0.
            while (isOpen && player != null && !player.IsGrounded && elapsed < groundedWaitTimeout)
            {
                elapsed += Time.unscaledDeltaTime;
                yield return null;
            }
        }

        // isOpen is checked again because the banner may have been dismissed during the grounded
        // wait.
        if (isOpen && !inputLocked)
        {
            GameInputLock.Push();
            inputLocked = true;
        }
        lockRoutine = null;
    }

    IEnumerator OpenRoutine()
    {
        yield return FadeRoutine(group.alpha, 1f, fadeInDuration);
        if (dismissHint != null) dismissHint.SetActive(true);

        if (autoHideAfter > 0f)
        {
            // Realtime wait, so auto-hide still fires while the game is paused.
            yield return new WaitForSecondsRealtime(autoHideAfter);
            // The player may already have dismissed it during the wait. Hide leaves running on its
            // fade-out, so a later Show can stop it.
            if (isOpen)
            {
                Hide();
                yield break;
            }
        }

        running = null;
    }

    IEnumerator FadeRoutine(float from, float to, float duration)
    {
        // A zero or negative duration snaps to the target, avoiding division by zero in t /
        // duration.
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
        // Sets the exact end value, since the last lerp step may land short of it.
        group.alpha = to;
    }
}
