using System.Linq;
using UnityEngine;

/// <summary>
/// Tiny re-entrancy counter for "the world should ignore input right now"
/// situations: an open puzzle, an open door-picker, a cutscene, etc.
/// 
/// Systems that react to player input check <see cref="IsLocked"/> directly,
/// so e.g. pressing S while a puzzle is open doesn't drop the player through
/// a one-way platform behind the overlay.
/// </summary>
public static class GameInputLock
{
    private static int count;

    /// <summary>True while at least one Push() has not been matched by a Pop().</summary>
    public static bool IsLocked => count > 0;

    /// <summary>
    /// Every Push needs its own Pop: after two pushes and one pop input is still locked.
    /// </summary>
    public static void Push() => count++;

    public static void Pop()
    {
        // Clamped at zero so a surplus Pop cannot go negative and cancel a later Push.
        count = Mathf.Max(0, count - 1);
    }

    /// <summary>Force-clear, for safety when a level/scene unloads mid-overlay.</summary>
    public static void Reset() => count = 0;
}
