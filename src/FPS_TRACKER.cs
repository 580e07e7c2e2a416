using UnityEngine;

public class FPS_TRACKER : MonoBehaviour
{
    /// <summary>
    /// Interval in seconds between entries. folderName names the output folder.
    /// </summary>
    const float writeInterval = 5f;
    const string folderName = "Bridezo";
    string filePath;
    float timer;
    string lastLoadedScene;

    void Awake()
    {
    }

    void OnDestroy()
    {
    }

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
    }

    void Update()
    {
    }

    void WriteEntry()
    {
    }
}
