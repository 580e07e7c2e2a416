/*
 * Starts asynchronous unloading of a scene, looked up by its name, when Invoke is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TEMPUnloadSceneAction : MonoBehaviour
{
    [SerializeField]
    private string nameOfSceneToUnload;

    public void Invoke()
    {
        SceneManager.UnloadSceneAsync(nameOfSceneToUnload);
    }

}
