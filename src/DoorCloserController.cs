/*
 * A scene-wide singleton that counts forced door closes and keeps a list of ScaryDoorCloser
 * objects. A second instance logs an error in Awake and destroys its own GameObject, leaving the
 * first as Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorCloserController : MonoBehaviour
{
    public static DoorCloserController Instance;

    [SerializeField] private List<ScaryDoorCloser> scaryDoorClosers;
    public int timesDoorForceClosed = 0;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogError("More than one DoorCloseController in scene");
            Destroy(this.gameObject);
        }
    }

    public void OnDoorForceClosed()
    {
        timesDoorForceClosed++;
        foreach (ScaryDoorCloser door in scaryDoorClosers)
        {
        }
    }

    public void AddDoorToList(ScaryDoorCloser scaryDoorCloser)
    {
        if (scaryDoorClosers == null)
        {
            // The list is created here if it is still null when a door registers.
            scaryDoorClosers = new List<ScaryDoorCloser>();
        }
        // No duplicate check, so a door added twice appears twice.
        scaryDoorClosers.Add(scaryDoorCloser);
    }
}
