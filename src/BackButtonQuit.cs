/*
 * Quits the application on the frame Escape is pressed.
 */
using UnityEngine;

public class BackButtonQuit : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
