using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The puzzle on a PuzzleTerminal's panel: its buttons must be clicked in the order given in the
/// Inspector. A wrong click starts the order again; the last right click completes the puzzle.
/// Escape / JoystickButton1 cancels it while the panel is open.
/// </summary>
public class SequencePuzzle : MonoBehaviour, IPuzzle
{
    [Header("Buttons, in the order to click them")]
    public Button[] sequence;

    [Header("Input")]
    public KeyCode cancelKey = KeyCode.Escape;
    public KeyCode cancelButton = KeyCode.JoystickButton1;

    public event System.Action OnCompleted;
    public event System.Action OnCancelled;

    /// <summary>How many buttons of the sequence have been clicked in order so far.</summary>
    private int progress;

    void Awake()
    {
        foreach (Button button in sequence)
        {
            Button clicked = button;
            clicked.onClick.AddListener(() => OnButtonClicked(clicked));
        }
    }

    public void Begin()
    {
        progress = 0;
    }

    void Update()
    {
        if (Input.GetKeyDown(cancelKey) || Input.GetKeyDown(cancelButton))
            OnCancelled?.Invoke();
    }

    private void OnButtonClicked(Button button)
    {
        if (button != sequence[progress])
        {
            progress = 0;
            return;
        }

        progress++;
        if (progress < sequence.Length) return;
        progress = 0;
        OnCompleted?.Invoke();
    }
}
