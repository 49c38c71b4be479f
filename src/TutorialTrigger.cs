/*
 * Shows the message once when the player enters, then destroys this object so it never repeats.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public TutorialBanner banner;
    public string message;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {
            banner.Show(message);
            Destroy(this.gameObject);

        }
    }
}
