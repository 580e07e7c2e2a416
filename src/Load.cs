/*
 * Activates every object in objectsToLoad when a Player-tagged collider enters the trigger, or
 * when LoadObjects is called directly.
 */
using UnityEngine;

public class Load : MonoBehaviour 
{
    [SerializeField] public GameObject[] objectsToLoad;

    public void LoadObjects()
    {
        foreach (GameObject go in objectsToLoad)
        {
            go.SetActive(true);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            LoadObjects();
        }
    }
}
