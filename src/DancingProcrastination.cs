/*
 * Turns the object through endless random yaw swings. Each swing slerps from the current rotation
 * to that rotation turned about its own local up axis over rotationDuration seconds, and then the
 * next swing is picked.
 */
using UnityEngine;

public class DancingProcrastination : MonoBehaviour
{
    public float rotationSpeed = 60f;
    public float rotationDuration = 3f;

    private float elapsedRotationTime;
    private Quaternion startRotation;
    private Quaternion targetRotation;

    private void Start()
    {
        startRotation = transform.rotation;
        GenerateRandomTargetRotation();
    }

    private void Update()
    {
        elapsedRotationTime += Time.deltaTime;

        if (elapsedRotationTime < rotationDuration)
        {
            float t = elapsedRotationTime / rotationDuration;
            transform.rotation = Quaternion.Slerp(startRotation, targetRotation, t);
        }
        else
        {
            // The new swing starts from where the object actually is, because the last
            // interpolated frame stops just short of the target.
            startRotation = transform.rotation;
            GenerateRandomTargetRotation();
            elapsedRotationTime = 0f;
        }
    }

    private void GenerateRandomTargetRotation()
    {
        // The int overload gives whole degrees from 0 to 359. Slerp takes the shorter arc, so 270
        // turns as -90.
        float randomYRotation = Random.Range(0, 360);
        Vector3 randomAxis = Vector3.up;
        targetRotation = startRotation * Quaternion.AngleAxis(randomYRotation, randomAxis);
    }
}
