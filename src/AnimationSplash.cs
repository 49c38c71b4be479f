/*
 * Loads the scene whose name is passed, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnimationSplash : MonoBehaviour
{
    public void TriggerSceneSwitch(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
