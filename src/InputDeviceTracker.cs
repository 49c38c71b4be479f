using System.Linq;
using UnityEngine;

/// <summary>
/// Polled singleton-style helper that figures out whether the player last
/// pressed a keyboard key or an Xbox controller button / stick.
///
/// Use it from any UI element that has to switch its prompt art:
/// <code>
/// InputDeviceTracker.Poll();
/// image.sprite = InputDeviceTracker.Current == InputDeviceTracker.Device.Controller
///     ? controllerSprite
///     : keyboardSprite;
/// </code>
///
/// Polling is idempotent within a single frame via <see cref="Poll"/>, so call
/// it as often as you like (Update + every redraw) without worrying about
/// double work.
/// </summary>
public static class InputDeviceTracker
{
    public enum Device
    {
        Keyboard,
        Controller,
    }

    private const float StickThreshold = 0.5f;

    /// <summary>Last device the player pressed. Only flips when one of
    /// <see cref="Poll"/>'s probes detects the corresponding device.</summary>
    public static Device Current { get; private set; } = Device.Keyboard;

    private static int lastPollFrame = -1;

    /// <summary>
    /// Checks whether any Xbox / joystick button is currently down or any
    /// controller axis is past the threshold, then any keyboard key.
    /// Whichever probe succeeds first wins. Safe to call many times per frame.
    /// </summary>
    public static void Poll()
    {
        if (lastPollFrame == Time.frameCount) return;
        lastPollFrame = Time.frameCount;

        // Controller is probed first, so a frame with a pad button and a key both held reports
        // Controller.
        if (DetectController())
        {
            Current = Device.Controller;
            return;
        }

        if (DetectKeyboard())
        {
            Current = Device.Keyboard;
        }
    }

    /// <summary>Button 0=A, 1=B, 2=X, 3=Y, 4/5=LB/RB on a standard Xbox layout.</summary>
    private static bool DetectController()
    {
        // Relies on JoystickButton0 to 19 being consecutive KeyCode values; buttons from any
        // joystick count.
        for (int code = (int)KeyCode.JoystickButton0;
             code <= (int)KeyCode.JoystickButton19;
             code++)
        {
            if (Input.GetKey((KeyCode)code)) return true;
        }

        // Only these three named axes are probed; the 0.5 threshold ignores small drift, so 0.3
        // does not switch device.
        if (Mathf.Abs(SafeAxis("AimHorizontal")) > StickThreshold) return true;
        if (Mathf.Abs(SafeAxis("AimVertical")) > StickThreshold) return true;
        if (Mathf.Abs(SafeAxis("RightTrigger")) > StickThreshold) return true;
        return false;
    }

    /// <summary>Letters, space, escape, modifier and arrow keys.</summary>
    private static bool DetectKeyboard()
    {
        // Relies on A to Z being consecutive KeyCode values.
        for (int code = (int)KeyCode.A; code <= (int)KeyCode.Z; code++)
        {
            if (Input.GetKey((KeyCode)code)) return true;
        }
        // Digits, function keys and mouse buttons never switch the device to Keyboard.
        return Input.GetKey(KeyCode.Space) ||
               Input.GetKey(KeyCode.Escape) ||
               Input.GetKey(KeyCode.LeftShift) ||
               Input.GetKey(KeyCode.RightShift) ||
               Input.GetKey(KeyCode.LeftControl) ||
               Input.GetKey(KeyCode.RightControl) ||
               Input.GetKey(KeyCode.UpArrow) ||
               Input.GetKey(KeyCode.DownArrow) ||
               Input.GetKey(KeyCode.LeftArrow) ||
               Input.GetKey(KeyCode.RightArrow);
    }

    /// <summary>Throws when an axis is missing from InputManager — fall back to 0.</summary>
    private static float SafeAxis(string name)
    {
        // The catch returns 0 for any exception, not only a missing axis.
        try { return Input.GetAxisRaw(name); }
        catch { return 0f; }
    }
}
