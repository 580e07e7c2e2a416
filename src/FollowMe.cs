/*
 * When it enters a trigger tagged Clay, the object's velocity is set to zero and a fixed upward
 * force is applied. It can also spawn a ripple object, which is destroyed at the end of the same
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FollowMe : MonoBehaviour
{
    Rigidbody myRigidbody;

    [SerializeField] float minJumpForceAdded = 250, maxJumpForceAdded = 375;
    [SerializeField] float minJumpDelay = 0.25f;
    [SerializeField] private bool shouldRipple = true;
    [SerializeField] private GameObject rippleObject;
    [SerializeField] Transform rippleSpawnPos;

    GameObject objectToDestroy;

    // Start is called before the first frame update
    void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
    }

    private IEnumerator AddJumpForce()
    {
        float forceMultiplier = Random.Range(minJumpForceAdded, maxJumpForceAdded);
        forceMultiplier = 250f; // anitmated this
        myRigidbody.AddForce(Vector3.up * forceMultiplier);

        yield return null;
    }
  
    void HitGround()
    {
        // Clearing the velocity makes each bounce start from rest, so the upward push is not
        // fighting the fall speed.
        myRigidbody.velocity = Vector3.zero;
        StartCoroutine(AddJumpForce());
        if (shouldRipple)
        {
            StartCoroutine(SpawnRippleObject());
        }
    }

    IEnumerator SpawnRippleObject()
    {
        if (rippleObject != null)
        {
            objectToDestroy = Instantiate(rippleObject, rippleSpawnPos.position, Quaternion.identity);
        }

        // The ripple is removed once this frame ends, so it shows for a single frame.
        yield return new WaitForEndOfFrame();

        if (objectToDestroy != null)
        {
            Destroy(objectToDestroy);
        }
        yield return null;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Clay"))
        {
            HitGround();
        }
    }
}
