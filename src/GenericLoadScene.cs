/*
 * Loads the scene with the serialized build index either when an object tagged Player enters the
 * trigger or when LoadScene is called. useEvent chooses which of the two paths works.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GenericLoadScene : MonoBehaviour
{
    [SerializeField] int scene; 
    [SerializeField] bool useEvent; 

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !useEvent)
        {
            SceneManager.LoadScene(scene);
        }
    }

    public void LoadScene()
    {
        if (useEvent)
        {
            SceneManager.LoadScene(scene);
        }
    }
}
