/*
 * Moves a list of objects through the portal along with the player. When the Portal on the same
 * object raises onTeleport, each object keeps its offset from this portal but is placed around the
 * paired portal, and its old position is saved so ResetPositions can undo the move.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

public class PortalObjectMover : MonoBehaviour
{
    [SerializeField]
    [InfoBox("This script will move the objects when the player walks trough the portal. The objects will have the same relative position to the portal when they get teleported")]
    private List<GameObject> objectsToMove = new List<GameObject>();

    /// <summary>
    /// Filled by TeleportObjects with one entry per object, in the same order; ResetPositions
    /// relies on that index match.
    /// </summary>
    [SerializeField]
    private List<Vector3> startPositions = new List<Vector3>();

    Portal portal;

    private void Start()
    {
        portal = gameObject.GetComponent<Portal>();

        if (portal == null)
        {
            Debug.LogWarning("PortalObjectMover could not find its portal. Make sure it has a portal on the same object", this);
            return;
        }

        portal.onTeleport.AddListener(() =>
        {
            TeleportObjects();
        });
    }

    public void ResetPositions()
    {
        // The counts differ if no teleport has happened yet or the object list has changed size
        // since, and then nothing is reset.
        if (startPositions.Count != objectsToMove.Count)
            return;

        for (int i = 0; i < objectsToMove.Count; i++)
        {
            objectsToMove[i].transform.position = startPositions[i];
        }
    }

    public void TeleportObjects()
    {
        startPositions.Clear();

        Vector3 difference;
        for (int i = 0; i < objectsToMove.Count; i++)
        {
            startPositions.Add(objectsToMove[i].transform.position);

            // Example: an object at (5,0,2) with this portal at (4,0,0) has an offset of (1,0,2),
            // so with the pair at (10,0,0) it lands at (11,0,2).
            difference = objectsToMove[i].transform.position - transform.position;
            objectsToMove[i].transform.position = portal.pairPortal.transform.position + difference;
        }
    }
}
