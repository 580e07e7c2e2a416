using UnityEngine;

/// <summary>
/// Spins a parent object and a child object every frame. It can also bob the parent on a sine wave
/// around the height it had at Start.
/// </summary>
public class BiologicalStretch : MonoBehaviour
{

    [SerializeField] private Vector3 parentRotateSpeed = new Vector3(0, 5.0f, 3f); // Rotation speed of the parent object.
    [SerializeField] private Vector3 stretchObjectRotateSpeed = new Vector3(3f, 5f, 0);
    [SerializeField] private GameObject parentObject; // The parent object to move and rotate.
    [SerializeField] private GameObject stretchObject; // The child object to rotate.
    [SerializeField] private GameObject rotationTarget; // The object that dynamically controls the stretchObject's rotation.
    [SerializeField] private bool enableWaveMovement; // Enables the wave-like motion of the parent object.
    [SerializeField] private float amplitude = 0.5f; // The height of the wave (how far up and down the object moves).
         [SerializeField] private float frequency = 1.0f; // The speed of the wave (how fast the object moves up and down).


    /// <summary>
    /// Wave centre. It is captured once, so vertical moves made by anything else are overwritten
    /// each frame while the wave is on.
    /// </summary>
    private float originalY; // The initial Y position of the parent object for wave motion.

    private void Start()
    {
        // Record the starting Y position of the parent object for the wave motion.
        originalY = parentObject.transform.position.y;
    }

    /// <summary>
    /// stretchObject copies rotationTarget's world rotation before rotationTarget is stepped, so it
    /// always shows the previous frame's rotation.
    /// </summary>
    private void Update()
    {
        
        // If all references are set, update the stretchObject's rotation.
        if (stretchObject != null && rotationTarget != null)
        {
            // Keep the stretchObject's rotation identity but follow rotationTarget's local rotation.
            stretchObject.transform.rotation = (Quaternion.identity) * rotationTarget.transform.rotation;

            // Rotate the rotationTarget continuously, which in turn affects the stretchObject.
            rotationTarget.transform.Rotate(stretchObjectRotateSpeed * Time.deltaTime);
        }

        // If the parent object reference exists, rotate it continuously.
        if (parentObject != null)
        {
            // Euler degrees per second in local space. The default (0, 5, 3) turns 5°/s about Y
            // and 3°/s about Z.
            parentObject.transform.Rotate(parentRotateSpeed * Time.deltaTime);
        }

        // If wave movement is enabled, move the parent object in a sine wave along the Y axis.
        if (enableWaveMovement)
        {
            MoveInSineWave();
        }
    }

    /// <summary>
    /// This uses Time.time, so the phase is global rather than counted from enable. With amplitude
    /// 0.5 and frequency 1, Y swings ±0.5 around originalY, and one cycle takes 2π ≈ 6.28 s.
    /// </summary>
    private void MoveInSineWave()
    {
        // Calculate the new Y position based on a sine wave formula.
        float newY = originalY + Mathf.Sin(Time.time * frequency) * amplitude;

        // Update the parent object's position along the Y axis to create a wave motion.
        parentObject.transform.position = new Vector3(
            parentObject.transform.position.x, // Keep X position unchanged.
            newY, // Update the Y position.
            parentObject.transform.position.z // Keep Z position unchanged.
        );
    }
}
