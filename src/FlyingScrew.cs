/*
 * Holds a screw in place until LaunchScrew frees all Rigidbody constraints, fires it along its
 * local down axis with an impulse of forceApplied and destroys it ten seconds later.
 */
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(Rigidbody))]
public class FlyingScrew : MonoBehaviour
{
    Rigidbody rb;
    [SerializeField]
    float forceApplied = 5;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    public void LaunchScrew()
    {
        rb.constraints = RigidbodyConstraints.None;
        Vector3 force = -transform.up * forceApplied;
        rb.AddForce(force, ForceMode.Impulse);
        Destroy(gameObject, 10);
    
    }
    
}
