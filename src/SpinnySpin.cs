/*
 * Orbits every direct child of this object around the world Y axis through originPos, turning each
 * by a number of degrees per second that may depend on its distance from that point. Children are
 * collected once in Start, so ones added later stay still.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpinnySpin : MonoBehaviour
{
    [SerializeField] private float maxSpeed = 1.0f;
    [SerializeField] private float minSpeed = 1.0f;

    [SerializeField] private float size = 10.0f;

    List<Transform> childrenObjects = new List<Transform>();

    [SerializeField] private Transform originPos; // Set this to the same containing Object if null

    private bool doLerp = false;
    private void Start()
    {
        if (maxSpeed != minSpeed)
        {
            doLerp = true;
        }

        if (originPos == null)
        {
            originPos = transform;
        }

        childrenObjects.Clear();

        foreach (Transform item in transform)
        {
            childrenObjects.Add(item.transform);
        }
    }

    void Update()
    {
        foreach (Transform item in childrenObjects)
        {
            item.position = GetRotatedPos(item.position);
        }
    }

    Vector3 GetRotatedPos(Vector3 currentPos)
    {
        float dist = originPos.InverseTransformPoint(currentPos).magnitude;

        float timeMultiplier = Time.deltaTime;

        if (doLerp)
        {
            // Distance 0 gives maxSpeed and size or more gives minSpeed; with size 10, minSpeed 1
            // and maxSpeed 5, a child 5 units away turns 3 degrees per second.
            timeMultiplier *= Mathf.Lerp(minSpeed, maxSpeed, Mathf.InverseLerp(size, 0, dist));
        }
        else
        {
            timeMultiplier *= maxSpeed;
        }

        return (Quaternion.Euler(0, timeMultiplier, 0) * (currentPos - originPos.position) + originPos.position);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(originPos.position, size);
    }
}
