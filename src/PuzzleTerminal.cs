using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Reusable puzzle interaction.
///
/// Drop on any interactable prefab (door, terminal, lever, etc.). The player
/// presses Interact to open the puzzle. On completion or cancel, the game
/// input lock is released so the player can move again.
///
/// The puzzle lives in a child panel; this script handles only opening /
/// closing the panel and notifying the scene of the outcome via
/// <see cref="onSolved"/> and <see cref="onCancelled"/>.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class PuzzleTerminal : MonoBehaviour, IInteractable
{
    [Header("Puzzle")]
    public GameObject puzzlePanel;

    [Header("Prompt")]
    public string prompt = "Use";
    public string Prompt => prompt;

    [Header("Events")]
    public UnityEvent onOpened;
    public UnityEvent onSolved;
    public UnityEvent onCancelled;

    private Collectible collectible;
    private IPuzzle puzzle;
    private bool isOpen;
    void Awake()
    {
        if (puzzlePanel != null)
        {
            // Passing true finds the puzzle even on inactive objects under the panel.
            puzzle = puzzlePanel.GetComponentInChildren<IPuzzle>(true);
            collectible = gameObject.GetComponent<Collectible>();
            // Hidden only after the lookup; Interact shows it again.
            puzzlePanel.SetActive(false);
        }
    }

    public void Interact(GameObject interactor)
    {
        if (isOpen || puzzlePanel == null) return;
        isOpen = true;

        puzzlePanel.SetActive(true);
        // Balanced by the Pop in Close; isOpen makes each happen once per opening.
        GameInputLock.Push();

        if (puzzle != null)
        {
            // Subscribed on every open and removed in Close, so handlers never stack across
            // openings.
            puzzle.OnCompleted += HandleCompleted;
            puzzle.OnCancelled += HandleCancelled;
            puzzle.Begin();
        }

        onOpened?.Invoke();
    }

    /// <summary>
    /// Reads the Collectible looked up in Awake, which happens only when puzzlePanel is set.
    /// </summary>
    public void WinToast()
    {
        CollectibleUIManager.Instance.ShowCollectible(collectible.itemName, collectible.description, collectible.displaySprite, collectible.pickupSound, collectible.pickupVolume, collectible.pickupPitch);
    }
    private void HandleCompleted()
    {
        // Close runs first, so input is unlocked and handlers are detached before listeners react.
        Close();
        onSolved?.Invoke();
    }

    private void HandleCancelled()
    {
        Close();
        onCancelled?.Invoke();
    }

    private void Close()
    {
        // The guard stops Close from popping a lock it never pushed, including when called from
        // OnDisable.
        if (!isOpen) return;

        if (puzzle != null)
        {
            puzzle.OnCompleted -= HandleCompleted;
            puzzle.OnCancelled -= HandleCancelled;
        }

        if (puzzlePanel != null)
        {
            puzzlePanel.SetActive(false);
        }

        GameInputLock.Pop();
        isOpen = false;
    }

    void OnDisable()
    {
        // Disabling or destroying the terminal while it is open still releases the input lock.
        Close();
    }
}
