/*
 * Removes its own GameObject immediately as soon as it wakes.
 */
using UnityEngine;

public class DestroyOnPlay : MonoBehaviour
{
    void Awake()
    {
        DestroyImmediate(gameObject);
    }
}
