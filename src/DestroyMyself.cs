/*
 * Destroys its own GameObject timeToDestroy seconds after it wakes.
 */
using UnityEngine;

public class DestroyMyself : MonoBehaviour
{
    [SerializeField] float timeToDestroy = 0.05f;

    private void Awake()
    {
       
        Destroy(gameObject, timeToDestroy);
    }


}
