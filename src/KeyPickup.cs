using UnityEngine;

public class KeyPickup : MonoBehaviour
{
    // Reference to the Collectible component
    private Collectible collectible;

    void Awake()
    {
        // Expects a Collectible on the same object; without one the popup call throws.
        collectible = GetComponent<Collectible>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Check if the player collided with the key
        if (other.gameObject.CompareTag("Player"))
        {
            // Tag alone is not enough; without a PlayerControl nothing is collected, yet the key
            // is still destroyed below.
            PlayerControl player = other.gameObject.GetComponent<PlayerControl>();

            if (player != null)
            {
                Debug.Log("Key collected!");

                // Keys are counted before the popup so the count updates even if showing it fails.
                player.UpdateKeys();

                // Show the collectible with the name and description from the editor
                CollectibleUIManager.Instance.ShowCollectible(
                    collectible.itemName, 
                    collectible.description, 
                    collectible.displaySprite,
                    collectible.pickupSound,
                    0.8f,
                    1f
                );
            }

            // Destroy the key object after collection
            Destroy(gameObject);
        }
        else{
            Debug.Log("UI Manager: " + CollectibleUIManager.Instance);
        }
    }
}
