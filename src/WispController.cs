/*
 * Drifts the wisp toward targetPos while the player is farther than distance, and back toward
 * startPos while the player is nearer.
 */
using UnityEngine;

public class WispController : MonoBehaviour
{
    [SerializeField] private Transform targetPos;
    [SerializeField] private Transform startPos;
    [SerializeField] private float distance;
    public Transform player;

    void Awake()
    {
        gameObject.transform.position = startPos.position;
    }
    void Update()
    {
        Vector3 dir = player.position - gameObject.transform.position;

        // Comparing squared lengths avoids a square root; at exactly distance neither branch runs
        // and the wisp holds still.
        if (dir.sqrMagnitude > distance * distance)
        {
            // Lerp by deltaTime closes roughly that fraction of the gap each frame, so motion
            // slows near each end.
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, targetPos.position, Time.deltaTime);
        }
        else if (dir.sqrMagnitude < distance * distance)
        {
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, startPos.position, Time.deltaTime);
        }
    }
}
