/*
 * Deactivates every object in objectsToLoad when a Player-tagged collider enters the trigger, or
 * when UnloadObjects is called.
 */
using UnityEngine;

public class Unload : MonoBehaviour
{
    [SerializeField] public GameObject[] objectsToLoad;

    public void UnloadObjects()
    {
        foreach (GameObject go in objectsToLoad)
        {
            go.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            UnloadObjects();
        }
    }
}
