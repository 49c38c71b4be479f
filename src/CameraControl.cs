/*
 * Drives an orthographic camera. It follows a target on X and optionally Y with frame-rate-scaled
 * easing, and eases the orthographic size toward a zoom goal set by the scroll wheel, the R key or
 * SetZoom. It can also clamp its position inside a world bounds box. Input is read in Update;
 * follow, zoom and bounds then run in LateUpdate in that order, so the clamp sees the newly eased
 * size and overrides any follow step that would show space outside the bounds.
 */
using UnityEngine;
using System.Linq;

public class CameraControl : MonoBehaviour
{
    [Header("References")]
    public Transform followTarget;

    [Header("Follow Settings")]
    public float followSpeed = 2f;
    public Vector2 followOffset = Vector2.zero;
    public bool followY;
    public float minY;
    public bool enableFollowing = true;
    public bool followX = true;
    [Header("Zoom Settings")]
    public bool enableZoomInput;
    public float minZoom = 3f;
    public float maxZoom = 8f;
    public float defaultZoom = 5f;
    public float zoomSpeed = 2f;
    [Header("Bounds")]
    public bool constrainToBounds;
    public Bounds cameraBounds = new Bounds(Vector3.zero, Vector3.one * 100f);

    private Camera mainCamera;
    private float targetZoom;
    private float initialY;
    void Awake()
    {
        mainCamera = GetComponent<Camera>();
        // Without a Camera on this object, zoom acts on Camera.main while this transform is still
        // the one moved.
        if (mainCamera == null)
            mainCamera = Camera.main;

        targetZoom = defaultZoom;
        // Size is snapped rather than eased at start, so the first frames do not zoom from the
        // scene's value.
        mainCamera.orthographicSize = defaultZoom;

        // Store the starting height so we can restore/lock Y when follow is disabled.
        initialY = transform.position.y;
    }

    void Update()
    {
        if (enableZoomInput)
        {
            HandleZoomInput();
        }
    }

    void LateUpdate()
    {
        if (enableFollowing && followTarget != null)
        {
            FollowTarget();
        }

        SmoothZoom();
        ConstrainCamera();
    }

    void HandleZoomInput()
    {
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (Mathf.Abs(scroll) > 0.0f)
        {
            // A positive scroll value lowers the size, which zooms in; scroll 0.1 with zoomSpeed 2
            // takes 5 to 4.8.
            targetZoom -= scroll * zoomSpeed;
            targetZoom = Mathf.Clamp(targetZoom, minZoom, maxZoom);
        }

        // Reset zoom with R key
        if (Input.GetKeyDown(KeyCode.R))
        {
            targetZoom = defaultZoom;
        }
    }

    void FollowTarget()
    {
        Vector3 targetPosition = followTarget.position + (Vector3)followOffset;
        Vector3 desiredPosition = transform.position;

        // Only follow on X axis
        if (followX)
        {
            desiredPosition.x = targetPosition.x;
        }

        // Only follow target Y if followY is true.
        // Otherwise lock the camera to its initial Y. Optionally clamp to minY
        // to prevent the camera from moving below a certain height.
        if (followY)
        {
            // minY floors only the followed height; the locked branch below ignores it.
            desiredPosition.y = Mathf.Max(targetPosition.y, minY);
        }
        else
        {
            desiredPosition.y = initialY;
        }

        // The blend is per frame: followSpeed 2 at 60 fps closes about 3.3% of the gap each frame,
        // and a factor above 1 clamps to a snap.
        transform.position = Vector3.Lerp(transform.position, desiredPosition, followSpeed * Time.deltaTime);
    }

    void SmoothZoom()
    {
        mainCamera.orthographicSize = Mathf.Lerp(mainCamera.orthographicSize, targetZoom, zoomSpeed * Time.deltaTime);
    }

    void ConstrainCamera()
    {
        if (!constrainToBounds) return;

        Vector3 pos = transform.position;

        float cameraHeight = mainCamera.orthographicSize;
        // Orthographic size is the half-height, so half-width is size times aspect; size 5 at 16:9
        // gives about 8.89.
        float cameraWidth = mainCamera.orthographicSize * mainCamera.aspect;

        Bounds bounds = cameraBounds;

        pos.x = Mathf.Clamp(pos.x, bounds.min.x + cameraWidth, bounds.max.x - cameraWidth);
        pos.y = Mathf.Clamp(pos.y, bounds.min.y + cameraHeight, bounds.max.y - cameraHeight);

        transform.position = pos;
    }

    // Public method to set zoom from other scripts
    public void SetZoom(float zoom)
    {
        targetZoom = Mathf.Clamp(zoom, minZoom, maxZoom);
    }

    // Get current zoom level
    public float GetCurrentZoom()
    {
        return mainCamera.orthographicSize;
    }

    void OnDrawGizmosSelected()
    {
        if (constrainToBounds)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(cameraBounds.center, cameraBounds.size);
        }
    }
}
