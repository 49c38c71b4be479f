/*
 * Sends a Player-tagged collider entering this trigger back through RespawnManager.
 */
using UnityEngine;

public class FallDeathTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            RespawnManager.Instance.RespawnPlayer(other.gameObject);
        }
    }
}
