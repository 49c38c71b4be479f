using UnityEngine;

/// <summary>
/// Keeps the cursor visible and confined during gameplay (mouse, keyboard, and controllers).
/// Meant to run once at game start so the cursor never disappears for any input device.
/// </summary>
public class CursorManager : MonoBehaviour
{
    /// <summary>
    /// Confined keeps the cursor inside the game window while leaving it free to move.
    /// </summary>
    private void Start()
    {
        Cursor.lockState = CursorLockMode.Confined;
        SetCursorState(true);
    }

    /// <summary>
    /// Static so other code can hide or show the cursor without holding a reference.
    /// </summary>
    public static void SetCursorState(bool visible)
    {
        Cursor.visible = visible;
    }
}
