/*
 * Waits seven seconds after Start, then loads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MenuIntro : MonoBehaviour
{
    void Start()
    {
        Invoke("nextScene", 7);
    }

    public void nextScene()
    {
        SceneManager.LoadScene(0);
    }
}
