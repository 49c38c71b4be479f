// Not engine API: the stand-in's own entry points for the program that hosts it (the example host,
// the tests). In Unity the engine itself runs frames and reads the devices; here the host does.
namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Runs one frame of the player loop that lasts the given real seconds.</summary>
        public static void RunFrame(float seconds) => PlayerLoop.Frame(seconds);

        /// <summary>Holds a key down; GetKeyDown reads it in the next frame only.</summary>
        public static void Press(KeyCode key)
        {
            if (Input.held.Add(key)) Input.down.Add(key);
        }

        public static void Release(KeyCode key) => Input.held.Remove(key);

        /// <summary>Sets an input axis, such as "Mouse ScrollWheel", until it is set again.</summary>
        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;
    }
}
