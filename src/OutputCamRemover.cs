/*
 * Destroys its own GameObject on Awake, removing it from the scene at load.
 */
using UnityEngine;

public class OutputCamRemover : MonoBehaviour
{
    private void Awake()
    {
        Destroy(this.gameObject);
    }
}
