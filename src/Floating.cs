/*
 * Makes an object bob in water by integrating a vertical speed, totalForce, each frame from a
 * random jitter and the difference between a buoyant push and gravity. While the object stays
 * inside a collider that carries WaterLogic, the push grows with how far the water surface lies
 * above the object's pivot. Leaving any trigger sets the push back to zero.
 */
using UnityEngine;

public class Floating : MonoBehaviour
{
    [SerializeField] private float buoyancy = 1.0f;
    [SerializeField] private float randomForceAppliedStrength;
    [SerializeField] private float gravity = 9.81f;

    private float downForce;
    private float upForce;
    private float totalForce;

    private void Start()
    {
        downForce = gravity;
    }

    public void Update()
    {
        totalForce += Random.Range(-1f, 1f) * randomForceAppliedStrength * Time.deltaTime;
        totalForce += (upForce - downForce) * Time.deltaTime;
                
        transform.position += new Vector3(0, totalForce * Time.deltaTime, 0);
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.GetComponent<WaterLogic>() != null)
        {
            downForce = gravity;

            if (totalForce < 0.0f)
            {
                // Damps downward speed in proportion to that speed, so the faster the object
                // sinks, the more it is slowed.
                totalForce += buoyancy * Mathf.Abs(totalForce) * Time.deltaTime;
            }

            float surfaceSubmergeMin = Mathf.Min(other.gameObject.transform.position.y - transform.position.y, transform.localScale.y);
            Vector3 localUp = transform.up;
            
            // Length of the up axis stretched by local scale; an upright object with a scale of
            // (1,3,1) gives 3.
            float scaledLocalUpMag = new Vector3(localUp.x * transform.localScale.x, localUp.y * transform.localScale.y, localUp.z * transform.localScale.z).magnitude;

            // With the surface 1 unit above the pivot, gravity 9.81, buoyancy 1 and a scaled
            // magnitude of 3, upForce = 1 * 9.81 * 1 / 3 ≈ 3.27.
            upForce = surfaceSubmergeMin * gravity * buoyancy / scaledLocalUpMag;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        upForce = 0;
    }
}
