/*
 * About every five real-time seconds, appends a line with the clock time, the last loaded scene's
 * name and the frame rate to a text file. The file is named once in Awake under
 * persistentDataPath.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FPS_TRACKER : MonoBehaviour
{
    const float writeInterval = 5f;
    const string folderName = "Bridezo";
    string filePath;
    float timer;
    string lastLoadedScene;

    void Awake()
    {
        string folder = Path.Combine(Application.persistentDataPath, folderName);
        Directory.CreateDirectory(folder);
        filePath = Path.Combine(folder, "FPS_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".txt");
        lastLoadedScene = SceneManager.GetActiveScene().name;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        lastLoadedScene = scene.name;
    }

    void Update()
    {
        // Unscaled time keeps the interval steady when timeScale is paused or slowed. Setting the
        // timer back to 0 drops any overshoot past five seconds.
        timer += Time.unscaledDeltaTime;
        if (timer < writeInterval) return;
        timer = 0;
        WriteEntry();
    }

    void WriteEntry()
    {
        // The rate comes from the current frame alone, not an average: a 0.02 s frame logs 50.
        File.AppendAllText(filePath, System.DateTime.Now.ToString("HH:mm:ss") + " " + lastLoadedScene + " FPS: " + Mathf.RoundToInt(1f / Time.unscaledDeltaTime) + "\n");
    }
}
