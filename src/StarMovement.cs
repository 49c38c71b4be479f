/*
 * Moves a star in a straight line from its position when Initialize is called, travelDistance
 * units along the given angle over the given duration, then destroys it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StarMovement : MonoBehaviour
{
    public float travelDistance = 15f;

    private Vector3 startPosition;
    private Vector3 endPosition;
    private float duration;
    private float elapsed = 0f;

    public void Initialize(float angleDegrees, float moveDuration)
    {
        startPosition = transform.position;
        // Rotating Vector2.right by -120 degrees gives about (-0.5, -0.87), which points down and
        // to the left.
        Vector2 dir = Quaternion.Euler(0, 0, angleDegrees) * Vector2.right;
        endPosition = startPosition + (Vector3)(dir.normalized * travelDistance);
        duration = moveDuration;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        // Lerp clamps t to 1, so the last frame lands exactly on endPosition before destruction.
        transform.position = Vector3.Lerp(startPosition, endPosition, elapsed / duration);

        if (elapsed >= duration)
        {
            Destroy(gameObject);
        }
    }
}
