/*
 * Gives the mesh renderer huge bounds at start, so camera culling effectively never hides it.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class ExtendCullingBounds : MonoBehaviour
{
    void Start()
    {
        GetComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(99999, 99999, 99999));
    }
}
