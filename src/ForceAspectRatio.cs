using UnityEngine;
using UnityEngine.TextCore;

/// <summary>
/// Attach this script to the Main Camera GameObject.
/// It will ensure a forced 16:9 aspect ratio (adding letterbox / pillarbox bars
/// when the actual display is wider or narrower) while keeping the game world
/// visible (no cropping).
/// </summary>
[RequireComponent(typeof(Camera))]
public class ForceAspectRatio : MonoBehaviour
{
    public float targetAspect = 16f / 9f;

    void Start()
    {
        ApplyRect();
    }

    void LateUpdate() // LateUpdate handles changes during play and after camera settings changes
    {
        ApplyRect();
    }

    /// <summary>
    /// Scale is window aspect over target: a 21:9 window gives about 1.31, so width 0.76 centred at
    /// x 0.12.
    /// </summary>
    void ApplyRect()
    {
        float windowAspect = (float)Screen.width / Screen.height;
        float scale = windowAspect / targetAspect;

        Camera cam = GetComponent<Camera>();
        if (scale > 1f)
        {
            // Wider window: add pillarbox bars
            Rect r = cam.rect;
            r.width = 1f / scale;
            r.height = 1f;
            r.x = (1f - r.width) / 2f;
            r.y = 0f;
            cam.rect = r;
        }
        else
        {
            // Taller window: add letterbox bars
            Rect r = cam.rect;
            r.width = 1f;
            // A 4:3 window gives scale 0.75: height 0.75 with y 0.125.
            r.height = scale; // equivalent to scale * 1f
            r.x = 0f;
            r.y = (1f - r.height) / 2f;
            cam.rect = r;
        }
    }
}
