/*
 * Exits the application; in the editor Application.Quit does nothing.
 */
using UnityEngine;

public class QuitOnClick : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
