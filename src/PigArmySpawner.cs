/*
 * Spawns spawnAmount pigs one at a time at random points on a flat disc of spawnRadius around this
 * object, cycling through pigPrefabs in order. It waits a random spawnInterval delay between
 * spawns inside a coroutine, and a selection gizmo draws the disc's edge.
 */
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PigArmySpawner : MonoBehaviour
{
    [SerializeField, BoxGroup("Refrences")] private GameObject[] pigPrefabs;
    [SerializeField, BoxGroup("Settings"), MinValue(1)] private int spawnAmount = 1;
    [SerializeField, BoxGroup("Settings"), MinValue(0)] private float spawnRadius = 1;
    [SerializeField, BoxGroup("Settings"), MinMaxSlider(0f, 10)] private Vector2 spawnInterval = new Vector2(0.5f, 1f);
    [SerializeField, BoxGroup("Debug")] private bool debug;
    /// <summary>
    /// Set by the coroutine itself, so Activate is ignored while a run is in progress and allowed
    /// again once it finishes or is deactivated.
    /// </summary>
    private bool isActive = false;
    /// <summary>
    /// Kept across runs, so the next activation continues the rotation where the last one stopped.
    /// </summary>
    int prefabNum = 0;

    Coroutine spawnLogic;

    [Button("Activate", EButtonEnableMode.Playmode)]
    public void ActivateSpawning()
    {
        if (isActive == false)
        {
            spawnLogic = StartCoroutine(SpawnLogic());
        }
    }

    [Button("Deactivate", EButtonEnableMode.Playmode)]
    public void DeactivateSpawning()
    {
        if (isActive == true)
        {
            StopCoroutine(spawnLogic);
            isActive = false;
        }
    }

    GameObject GetPigPrefab()
    {
        // With three prefabs, successive calls return indexes 0, 1, 2, then 0 again.
        GameObject newPigPrefab = pigPrefabs[prefabNum];
        prefabNum += 1;
        if (prefabNum >= pigPrefabs.Length)
        {
            prefabNum = 0;
        }
        return newPigPrefab;
    }

    IEnumerator SpawnLogic()
    {
        isActive = true;
        int spawned = 0;
        float cooldown = 0;
        while (spawned < spawnAmount)
        {
            GameObject spawningPigPrefab = GetPigPrefab();
            // The circle's x and y map to world x and z, so every pig spawns at this object's
            // height.
            Vector2 randomInsideCircle = Random.insideUnitCircle * spawnRadius;
            Vector3 newPigPosition = this.transform.position + new Vector3(randomInsideCircle.x, 0 , randomInsideCircle.y);
            Instantiate(spawningPigPrefab, newPigPosition, spawningPigPrefab.transform.rotation);
            spawned++;
            cooldown = Random.Range(spawnInterval.x, spawnInterval.y);
            // There is no wait after the final pig, and a zero cooldown spawns the next pig in the
            // same frame. The debug log prints after the wait.
            if (spawned < spawnAmount && cooldown != 0)
            {
                yield return new WaitForSeconds(cooldown);
            }
            if (debug)
            {
                Debug.Log("spawn cooldown: " + cooldown.ToString());
            }
        }
        isActive = false;
    }

    private void OnDrawGizmosSelected()
    {
        #region basic drawers

        Gizmos.color = Color.green;
        // Forty segments of 9 degrees each, so the last point, at 360 degrees, closes the circle
        // at the starting point.
        int steps = 40; // number of line segments
        float angleStep = 360f / steps;

        Vector3 center = transform.position;

        // Initial point
        Vector3 prevPoint = center + new Vector3(Mathf.Cos(0), 0, Mathf.Sin(0)) * spawnRadius;

        for (int i = 1; i <= steps; i++)
        {
            float angle = i * angleStep * Mathf.Deg2Rad;
            Vector3 newPoint = center + new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * spawnRadius;
            Gizmos.DrawLine(prevPoint, newPoint);
            prevPoint = newPoint;
        }
        #endregion
    }
}
