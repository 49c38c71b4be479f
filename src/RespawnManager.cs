/*
 * Holds the current respawn point and moves a player back to it, reached through a static
 * Instance.
 */
using UnityEngine;

public class RespawnManager : MonoBehaviour
{
    public static RespawnManager Instance;
    public Transform currentRespawnPoint;

    void Awake()
    {
        // Each Awake overwrites Instance, so the most recently awoken manager wins.
        Instance = this;
    }

    public void RespawnPlayer(GameObject player)
    {
        player.transform.position = currentRespawnPoint.position;
        Rigidbody2D rb = player.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            // Clearing velocities stops the player from keeping its pre-respawn motion.
            rb.linearVelocity = Vector2.zero;
            rb.angularVelocity = 0f;
        }
    }

    public void SetCheckpoint(Transform checkpoint)
    {
        currentRespawnPoint = checkpoint;
    }
}
