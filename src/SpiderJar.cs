/*
 * Interactable that, on the first Interact with a spider assigned, unlocks the spider, can disable
 * its own colliders, clears HintSystemUI's isAlive flag and raises onUnlocked.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Interactable prefab root that summons/unlocks the Spider companion
/// when the player presses the bound Interact key.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class SpiderJar : MonoBehaviour, IInteractable
{
    [Header("References")]
    public SpiderCompanion spider;

    [Header("Prompt")]
    public string prompt = "Take";
    public string Prompt => prompt;

    [Header("Behavior")]
    public bool autoSpawnOnUnlock;
    public bool disableCollidersOnUnlock = true;

    [Header("Events")]
    public UnityEvent onUnlocked;

    private bool hasUnlocked;
    public void Interact(GameObject interactor)
    {
        // hasUnlocked makes this one-shot; with no spider assigned it does nothing and can still
        // be used later.
        if (hasUnlocked || spider == null) return;
        hasUnlocked = true;

        spider.Unlock(autoSpawnOnUnlock);

        if (disableCollidersOnUnlock)
        {
            // Passing true also reaches colliders on inactive children, so they stay off if those
            // children are enabled later.
            foreach (Collider2D col in GetComponentsInChildren<Collider2D>(true))
            {
                if (col != null) col.enabled = false;
            }
        }

        // Requires a HintSystemUI instance to exist when the jar is used.
        HintSystemUI.Instance.isAlive = false;
        onUnlocked?.Invoke();
    }
}
