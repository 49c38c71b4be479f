using UnityEngine;

/// <summary>
/// Anything the player can use with the Interact key while standing in its trigger:
/// PlayerInteractor picks the nearest one and InteractPromptUI shows its <see cref="Prompt"/>.
/// </summary>
public interface IInteractable
{
    /// <summary>The verb shown in the prompt, e.g. "Open" in "Press E to Open".</summary>
    string Prompt { get; }

    void Interact(GameObject interactor);
}
