using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// A 'Spawner' that only holds 1 item right now.
/// </summary>
public class Spawner : MonoBehaviour
{
    /// <summary>
    /// Must hold at least one element; only index 0 is ever spawned.
    /// </summary>
    [SerializeField] private List<GameObject> objectToSpawn;
    [SerializeField] private bool spawnRepeatedly;
    [SerializeField] private float spawnCooldown = 5;
    [SerializeField] private Transform spawnPos;
    private bool canSpawn = false;

    void Start()
    {
        // With spawnRepeatedly on, this first call starts a chain in which every Spawn schedules
        // the next.
        if (spawnRepeatedly)
        {
            Spawn();
        }
    }

    public void ToggleSpawn()
    {
        canSpawn = !canSpawn;
        // Stops a running chain, so toggling off stops it and toggling on starts only one.
        CancelInvoke("Spawn");

        if (canSpawn)
        {
            Spawn();
        }
    }

    public void Spawn()
    {
        Instantiate(objectToSpawn[0], spawnPos.position, Quaternion.identity);

        if (spawnRepeatedly)
        {
            // Invoked by method name, so renaming Spawn silently stops the chain.
            Invoke("Spawn", spawnCooldown);
        }
    }
}
