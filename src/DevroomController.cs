/*
 * Pressing E spawns a random room prefab 500 units above this object and links its door portal
 * with elevatorDoor. If a room is already open, E closes both doors and destroys the room after 3
 * s. isClosing blocks a second despawn during that wait, and spawnedIndices ensures each prefab is
 * used once before any repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DevroomController : MonoBehaviour
{
    [SerializeField] private List<GameObject> Devrooms;
    [SerializeField] private DevroomElevatorDoor elevatorDoor;

    private bool isOpen;
    private bool isClosing;
    private GameObject currentRoom;

    private List<int> spawnedIndices = new List<int>();

    void Start()
    {

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            if (isOpen)
            {
                if (!isClosing)
                {
                    StartCoroutine(DespawnRoom());
                }
            }
            else
            {
                SpawnRoom();
            }
        }
    }

    void SpawnRoom()
    {
        if (Devrooms.Count == 0)
        {
            // With no prefabs, nothing spawns and isOpen stays false.
            return;
        }

        if (spawnedIndices.Count == Devrooms.Count)
        {
            // Once every prefab has been used, the cycle starts over.
            spawnedIndices.Clear();
        }

        int randomRoom;

        // Redraws until an unused index comes up: with 3 rooms and indices 0 and 2 used, only a
        // draw of 1 ends the loop.
        do
        {
            randomRoom = Random.Range(0, Devrooms.Count);
        }
        while (spawnedIndices.Contains(randomRoom));

        spawnedIndices.Add(randomRoom);

        currentRoom = Instantiate(Devrooms[randomRoom], transform.position + Vector3.up * 500, Quaternion.identity);

        DevroomPrefabInstance instancedRoom = currentRoom.GetComponent<DevroomPrefabInstance>();

        if (instancedRoom != null)
        {
            instancedRoom.OpenElevatorPortal(elevatorDoor);
        }

        isOpen = true;
    }

    IEnumerator DespawnRoom()
    {
        isClosing = true;

        DevroomPrefabInstance instance = currentRoom.GetComponent<DevroomPrefabInstance>();

        if (instance != null)
        {
            instance.CloseElevatorPortal();
        }

        // Gives the doors time to close before the room is removed.
        yield return new WaitForSeconds(3f);

        if (currentRoom != null)
        {
            Destroy(currentRoom);
            currentRoom = null; // Reset reference
        }

        isOpen = false;
        isClosing = false;
    }
}
