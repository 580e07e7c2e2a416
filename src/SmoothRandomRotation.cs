using UnityEngine;

public class SmoothRandomRotation : MonoBehaviour
{
    [SerializeField] private float RandomRotationSpeedMin = -10.0f;  // Minimum random rotation speed
    [SerializeField] private float RandomRotationSpeedMax = 10.0f;   // Maximum random rotation speed

    private Vector3 currentRotationSpeed;     // Current rotation speed
    private Vector3 targetRotationSpeed;      // Target rotation speed to lerp toward
    private float timeToNextChange;           // Time until next random change

    void Start()
    {
        // Initialize the current and target rotation speeds
        currentRotationSpeed = Vector3.zero;
        // The current speed starts at zero, so the object eases into its first random spin.
        targetRotationSpeed = GetRandomRotationSpeed();
        timeToNextChange = GetRandomChangeTime();
    }

    /// <summary>
    /// Each frame the current speed moves toward the target by a fraction deltaTime of the
    /// remaining gap, about 1.7% per frame at 60 fps. Rotate then applies it in degrees per second
    /// about the object's local axes.
    /// </summary>
    void Update()
    {
        // Smoothly lerp between current and target rotation speeds
        currentRotationSpeed = Vector3.Lerp(currentRotationSpeed, targetRotationSpeed, Time.deltaTime);

        // Apply the rotation to the object
        transform.Rotate(currentRotationSpeed * Time.deltaTime);

        // Update time for next random change
        timeToNextChange -= Time.deltaTime;

        // If the timeToNextChange hits zero, choose a new target rotation speed
        if (timeToNextChange <= 0f)
        {
            targetRotationSpeed = GetRandomRotationSpeed();  // Set a new random target
            timeToNextChange = GetRandomChangeTime();       // Reset the time for the next change
        }
    }

    // Generate a random rotation speed vector
    Vector3 GetRandomRotationSpeed()
    {
        // Each axis is drawn independently, so the spin axis changes as well as the speed.
        float randomX = Random.Range(RandomRotationSpeedMin, RandomRotationSpeedMax);
        float randomY = Random.Range(RandomRotationSpeedMin, RandomRotationSpeedMax);
        float randomZ = Random.Range(RandomRotationSpeedMin, RandomRotationSpeedMax);

        return new Vector3(randomX, randomY, randomZ);
    }

    // Generate a random time for the next change in rotation speed
    float GetRandomChangeTime()
    {
        return Random.Range(2, 5);  // Use a random time between 2 and 5 seconds to vary changes
    }
}
