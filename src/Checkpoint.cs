/*
 * When the player enters this trigger, it sets the respawn point, stores the level and checkpoint
 * IDs in the current save slot, saves, and fires a Checkpoint animation if one exists.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player")) return;

        // An unset respawnPoint falls back to this object's own transform.
        if (RespawnManager.Instance != null)
            RespawnManager.Instance.SetCheckpoint(respawnPoint != null ? respawnPoint : transform);

        SlotData data = SaveManager.Instance.CurrentSlotData;
        data.level_id = levelId;
        data.checkpoint_id = checkpointId;
        SaveManager.Instance.Save();

        Animator anim = GetComponent<Animator>();
        if (anim != null) anim.SetTrigger("Checkpoint");
    }

    [Header("Save IDs")]
    public int levelId;       // scene index in build settings
    public int checkpointId;

    public Transform respawnPoint;
}
