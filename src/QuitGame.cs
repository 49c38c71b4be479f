/*
 * Exits the application when Quit is called; Unity ignores this in the editor.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
