using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the player and tracks the IInteractables whose triggers the player is inside. Each frame
/// the nearest one becomes <see cref="CurrentCandidate"/> (InteractPromptUI shows its prompt), and
/// E / JoystickButton1 uses it, unless GameInputLock is locked.
/// </summary>
public class PlayerInteractor : MonoBehaviour
{
    public static IInteractable CurrentCandidate { get; private set; }
    public static Transform CurrentCandidateTransform { get; private set; }

    private readonly List<IInteractable> inRange = new List<IInteractable>();

    void Update()
    {
        // Destroyed interactables are forgotten.
        inRange.RemoveAll(i => (Object)i == null);

        IInteractable nearest = null;
        Transform nearestTransform = null;
        float nearestDistance = float.MaxValue;
        foreach (IInteractable candidate in inRange)
        {
            Transform t = ((Component)candidate).transform;
            float distance = (t.position - transform.position).sqrMagnitude;
            if (distance < nearestDistance)
            {
                nearest = candidate;
                nearestTransform = t;
                nearestDistance = distance;
            }
        }
        CurrentCandidate = nearest;
        CurrentCandidateTransform = nearestTransform;

        if (nearest == null || GameInputLock.IsLocked) return;
        if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.JoystickButton1))
            nearest.Interact(gameObject);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        IInteractable interactable = other.GetComponent<IInteractable>();
        if (interactable != null && !inRange.Contains(interactable))
            inRange.Add(interactable);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        IInteractable interactable = other.GetComponent<IInteractable>();
        if (interactable != null) inRange.Remove(interactable);
    }
}
