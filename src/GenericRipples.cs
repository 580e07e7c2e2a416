/*
 * Every spawnFreq seconds, spawns a copy of rippleObject at rippleSpawnPos and destroys it at the
 * end of that same frame, so each copy exists for a single frame.
 */
using System.Collections;
using UnityEngine;

public class GenericRipples : MonoBehaviour
{
    [SerializeField] float spawnFreq = 1f;
    [SerializeField] float destroyTime = 0.01f;

    [SerializeField] GameObject rippleObject;
    [SerializeField] Transform rippleSpawnPos;

    GameObject objectToDestroy;
    float timer;

    void Start()
    {

    }

    void Update()
    {
        timer += Time.deltaTime;
        // The timer is reset to zero rather than reduced, so leftover time is dropped and the real
        // period is slightly longer than spawnFreq.
        if (timer > spawnFreq)
        {
            timer = 0;
            StartCoroutine(SpawnRippleObject());
        }
    }

    IEnumerator SpawnRippleObject()
    {
        if (rippleObject != null)
        {
            objectToDestroy = Instantiate(rippleObject, rippleSpawnPos.position, Quaternion.identity);
        }

        yield return new WaitForEndOfFrame();

        if (objectToDestroy != null) Destroy(objectToDestroy);

        yield return null;
    }
}
