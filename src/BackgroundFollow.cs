/*
 * Moves each parallax layer by a fraction of the follow target's movement since the last frame, so
 * a layer with speed 0 stays put and one with speed 1 moves with the target.
 */
using UnityEngine;

[System.Serializable]
public class ParallaxLayer
{
    public Transform layer;
    [Range(0f, 1f)]
    public float speed;
}

public class BackgroundFollow : MonoBehaviour
{
    public Transform followTarget;
    public ParallaxLayer[] layers;

    private Vector3 lastPosition;

    void Start()
    {
        lastPosition = followTarget.position;
    }

    void LateUpdate()
    {
        Vector3 deltaMovement = followTarget.position - lastPosition;

        foreach (var parallaxLayer in layers)
        {
            // Empty slots in the layers array are skipped.
            if (parallaxLayer.layer == null) continue;
            // Only X and Y shift, so layer depth is kept; a target step of (2, 1) with speed 0.5
            // moves the layer by (1, 0.5).
            parallaxLayer.layer.position += new Vector3(deltaMovement.x * parallaxLayer.speed, deltaMovement.y * parallaxLayer.speed, 0);
        }

        lastPosition = followTarget.position;
    }
}
