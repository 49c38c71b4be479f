using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene transition trigger. Press the bound Interact key while inside its
/// trigger collider to load <see cref="sceneToLoad"/>.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class Door : MonoBehaviour, IInteractable
{
    [Header("Destination")]
    public string sceneToLoad;
    public LoadSceneMode loadMode = LoadSceneMode.Single;

    [Header("Prompt")]
    public string prompt = "Open";

    public string Prompt => prompt;

    public void Interact(GameObject interactor)
    {
        if (string.IsNullOrEmpty(sceneToLoad))
        {
            Debug.LogWarning("Door has no sceneToLoad assigned.", this);
            return;
        }

        // Let the spider prepare for the scene change before loading.
        if (SpiderCompanion.Instance != null)
        {
            // Runs before LoadScene so the companion acts while the current scene is still loaded.
            SpiderCompanion.Instance.PrepareForSceneChange();
        }

        // In Additive mode the current scene stays loaded, so this door remains active alongside
        // the new one.
        SceneManager.LoadScene(sceneToLoad, loadMode);
    }
}
