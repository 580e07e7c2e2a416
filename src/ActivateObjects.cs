/*
 * Hides every listed object when the scene starts, then shows all of them again when EnableObjects
 * is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivateObjects : MonoBehaviour
{
    public List<GameObject> objectList;
    private void Start()
    {
        foreach(GameObject obj in objectList)
        {
            obj.SetActive(false);
        }
    }
    public void EnableObjects()
    {
        foreach (GameObject obj in objectList)
        {
            obj.SetActive(true);
        }
    }
}
