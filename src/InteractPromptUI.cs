using TMPro;
using UnityEngine;

/// <summary>
/// World-space "Press E to X" prompt that hovers over whichever IInteractable the player
/// is currently closest to in range. Reparent or move the Canvas wherever you want it to
/// float; it will track PlayerInteractor.CurrentCandidateTransform each frame.
///
/// Typical setup:
///   1. Add a child Canvas (WorldSpace) to your player prefab, or to the scene.
///   2. Add this component to the Canvas root GameObject.
///   3. Drag a TMP_Text into "label".
///   4. Optionally drag a background Image / frame GameObject into "visualRoot" if you want
///      the whole prompt visible/hidden as a unit; otherwise leave it empty.
/// </summary>
public class InteractPromptUI : MonoBehaviour
{
    [Header("References")]
    public TMP_Text label;

    // Optional. If assigned, only this GameObject is toggled (useful if you want a fade
    // container around the text); if left null, the Canvas component itself is toggled.
    public GameObject visualRoot;

    [Header("Anchor")]
    public Vector3 worldOffset = new Vector3(0f, 1f, 0f);

    [Header("Format")]
    public string keyboardFormat = "Press E to {0}";
    public string controllerFormat = "Press B to {0}";

    /// <summary>
    /// The cached candidate and device let the label be rebuilt only when either one changes.
    /// </summary>
    private IInteractable cachedCandidate;
    private InputDeviceTracker.Device cachedDevice;
    /// <summary>
    /// Forces the first LateUpdate to hide or set the label even before anything is cached.
    /// </summary>
    private bool initialized;

    private Canvas cachedCanvas;

    private void Awake()
    {
        cachedCanvas = GetComponent<Canvas>();
        AssignEventCamera();
        SetVisible(false);
    }

    private void AssignEventCamera()
    {
        // World Space canvases use worldCamera as their event camera; fall back to the
        // main camera when none has been assigned.
        if (cachedCanvas == null || cachedCanvas.renderMode != RenderMode.WorldSpace) return;
        if (cachedCanvas.worldCamera == null)
            cachedCanvas.worldCamera = Camera.main;
    }

    /// <summary>
    /// LateUpdate places the prompt after the candidate has been picked for this frame.
    /// </summary>
    private void LateUpdate()
    {
        InputDeviceTracker.Poll();
        IInteractable candidate = PlayerInteractor.CurrentCandidate;
        Transform anchor = PlayerInteractor.CurrentCandidateTransform;

        if (candidate == null || anchor == null)
        {
            // Hides the prompt only on the change to "nothing" or on the first frame, not every
            // frame.
            if (cachedCandidate != null || !initialized)
            {
                SetVisible(false);
                cachedCandidate = null;
                initialized = true;
            }
            return;
        }

        // Runs every frame while there is a candidate, so the prompt follows a moving anchor.
        SetVisible(true);
        transform.position = anchor.position + worldOffset;

        InputDeviceTracker.Device device = InputDeviceTracker.Current;
        if (candidate != cachedCandidate || device != cachedDevice || !initialized)
        {
            UpdateLabel(candidate, device);
            cachedCandidate = candidate;
            cachedDevice = device;
            initialized = true;
        }
    }

    private void UpdateLabel(IInteractable candidate, InputDeviceTracker.Device device)
    {
        if (label == null) return;

        string format = device == InputDeviceTracker.Device.Controller ? controllerFormat : keyboardFormat;
        // The format's {0} takes the prompt; with the defaults and a prompt of "Open" on
        // controller, this gives "Press B to Open".
        label.text = string.Format(format, candidate.Prompt);
    }

    private void SetVisible(bool visible)
    {
        // A visualRoot equal to this object is ignored, since disabling it would stop LateUpdate.
        if (visualRoot != null && visualRoot != gameObject)
        {
            if (visualRoot.activeSelf != visible)
                visualRoot.SetActive(visible);
            return;
        }

        // Toggle the Canvas component rather than the whole GameObject so this script
        // keeps running (and can keep polling the current candidate) even while hidden.
        if (cachedCanvas != null && cachedCanvas.enabled != visible)
            cachedCanvas.enabled = visible;
    }
}
