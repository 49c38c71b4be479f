/*
 * Each interaction toggles a scene object named "Bookshelf" three units left or back right and
 * shows or hides HiddenEntrance to match; isDoorOpen tracks the state, and only opening plays a
 * sound.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class TrapdoorSwitch : MonoBehaviour, IInteractable
{
    [Header("Prompt")]
    public string prompt = "Activate";

    [SerializeField]
    [Tooltip("E")]
    GameObject HiddenEntrance;

    private bool isDoorOpen = false;

    public AudioClip audioClip;

    public string Prompt => prompt;

    public void Interact(GameObject interactor)
    {
        Debug.Log("Trapdoor switch activated!");

        GameObject door = GameObject.Find("Bookshelf");
        // A missing shelf aborts before isDoorOpen changes, so the toggle state stays in step with
        // the shelf.
        if (door == null)
        {
            Debug.LogError("Bookshelf not found in the scene!");
            return;
        }

        if (!isDoorOpen)
        {
            SFXManager.Instance.PlaySFX(audioClip, 0.2f, 2f);
            door.transform.Translate(Vector3.left * 3f);
            isDoorOpen = true;
            HiddenEntrance.SetActive(true);
        }
        else
        {
            door.transform.Translate(Vector3.right * 3f);
            isDoorOpen = false;
            HiddenEntrance.SetActive(false);
        }
    }

}
