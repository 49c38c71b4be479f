using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Be sure to add collider components to the Player inside unity before you use this script!!!! It will crash if you don't :(
/// </summary>
public class TriggerSceneLoad : MonoBehaviour
{
    /// <summary>
    /// Must match a scene name included in the build settings.
    /// </summary>
    [SerializeField] private string sceneName;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Fires on each player entry; the loaded scene replaces the current one.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // The spider is prepared before the load so it is ready before the scene is torn down.
            if (SpiderCompanion.Instance != null)
                SpiderCompanion.Instance.PrepareForSceneChange();

            SceneManager.LoadScene(sceneName);
        }
    }
}
