/*
 * Closes the application with exit code 0 when QuitTheGame is called.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour
{
    private const int EXIT_CODE_DEFAULT = 0;

    public void QuitTheGame()
    {
        Application.Quit(EXIT_CODE_DEFAULT);
    }
}
