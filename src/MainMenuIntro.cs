using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays a zoom-out intro from a closed up state to the normal UI camera framing.
/// Attach to the Main Camera (GameObject named "UI Camera") in Scene0_MainMenu.
/// Optionally scales an overlay UI element in lockstep with the zoom so nothing snaps
/// or clips during the transition.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MainMenuIntro : MonoBehaviour
{
    /// <summary>
    /// Orthographic size grows from 2 to 8 by default, so the view widens four times.
    /// </summary>
    [Header("Zoom")]
    public float startSize = 2f;
    public float endSize = 8f;

    [Header("Pan")]
    public bool panDuringZoom = true;
    public Vector3 startPosition = new Vector3(0f, 0f, -10f);
    public Vector3 endPosition = new Vector3(-1f, 0f, -10f);

    // While zoomed in, it's best UI elements are overlaid onto the main menu scene,
    // overlaying the existing elements. Once zoomed out, the overlay element are turned
    // off for the "real" main UI elements that are already in this scene. Pretty clever right?
    [Header("Overlay")]
    public Transform overlayToScale;
    public Vector3 overlayStartScale = Vector3.one;
    public Vector3 overlayEndScale = new Vector3(4f, 4f, 1f);
    public bool useSeparateOverlayCurve;
    public AnimationCurve overlayCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public SpriteRenderer overlaySpriteCover;
    public float coverFadeDelay;
    public float coverFadeDuration = 0.5f;

    [Header("Timing")]
    public float duration = 2.5f;
    public AnimationCurve curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [Header("Next Scene")]
    public string nextSceneName = "Scene1_Inside";
    public bool advanceOnAnyKey = true;

    /// <summary>
    /// Fires once the zoom-out finishes playing. Wire this up in the Inspector instead of
    /// letting the component decide on its own when to end, so timing can be tuned per scene.
    /// </summary>
    [Header("Events")]
    public UnityEvent onIntroComplete;

    private Camera cam;
    private Coroutine running;
    private Coroutine coverRoutine;
    private bool completed;

    /// <summary>
    /// The start state is set in Awake so the first rendered frame is already zoomed in.
    /// </summary>
    void Awake()
    {
        // Reset the spider unlock state every time the main menu loads.
        SpiderCompanion.ResetUnlockState();

        cam = GetComponent<Camera>();
        cam.orthographicSize = startSize;

        if (panDuringZoom)
            transform.position = startPosition;

        if (overlayToScale != null)
            overlayToScale.localScale = overlayStartScale;

        if (overlaySpriteCover != null)
            SetCoverAlpha(1f);
    }

    void Start()
    {
        // The zoom and the cover fade run as separate coroutines and so overlap in time.
        running = StartCoroutine(PlayIntro());

        if (overlaySpriteCover != null)
            coverRoutine = StartCoroutine(FadeCoverRoutine());
    }

    void Update()
    {
        // The key check is gated on completed, so a key pressed during the zoom cannot skip ahead.
        if (completed && advanceOnAnyKey && Input.anyKeyDown)
            SceneManager.LoadScene(nextSceneName);
    }

    IEnumerator PlayIntro()
    {
        float t = 0f;
        while (t < duration)
        {
            // Unscaled time keeps the intro playing even when the time scale is 0.
            t += Time.unscaledDeltaTime;
            float normalized = Mathf.Clamp01(t / duration);
            float eased = curve.Evaluate(normalized);

            // LerpUnclamped lets a curve that overshoots 0..1 push past the start and end values.
            cam.orthographicSize = Mathf.LerpUnclamped(startSize, endSize, eased);
            if (panDuringZoom)
                transform.position = Vector3.LerpUnclamped(startPosition, endPosition, eased);

            if (overlayToScale != null)
            {
                // By default the overlay follows the camera curve so the two scale together.
                float overlayT = useSeparateOverlayCurve ? overlayCurve.Evaluate(normalized) : eased;
                overlayToScale.localScale = Vector3.LerpUnclamped(overlayStartScale, overlayEndScale, overlayT);
            }

            yield return null;
        }

        // Clamp to exact final values so repeated animations don't drift.
        ApplyEndState();
        Complete();
    }

    private void ApplyEndState()
    {
        cam.orthographicSize = endSize;

        if (panDuringZoom)
            transform.position = endPosition;

        if (overlayToScale != null)
            overlayToScale.localScale = overlayEndScale;
    }

    /// <summary>
    /// Gives the zoom-out a moment to get moving before the cover sprite starts fading.
    /// </summary>
    IEnumerator FadeCoverRoutine()
    {
        // A zero or negative delay starts the fade at once.
        if (coverFadeDelay > 0f)
            yield return new WaitForSecondsRealtime(coverFadeDelay);

        float t = 0f;
        // With a duration of 0 or less the loop is skipped and the cover snaps to clear.
        while (t < coverFadeDuration)
        {
            t += Time.unscaledDeltaTime;
            SetCoverAlpha(1f - Mathf.Clamp01(t / coverFadeDuration));
            yield return null;
        }

        SetCoverAlpha(0f);
        if (overlaySpriteCover != null)
            overlaySpriteCover.enabled = false;
        coverRoutine = null;
    }

    private void SetCoverAlpha(float a)
    {
        if (overlaySpriteCover == null) return;
        Color c = overlaySpriteCover.color;
        c.a = a;
        overlaySpriteCover.color = c;
    }

    /// <summary>
    /// The guard makes onIntroComplete fire at most once.
    /// </summary>
    private void Complete()
    {
        if (completed) return;
        completed = true;
        running = null;
        onIntroComplete?.Invoke();
    }
}
