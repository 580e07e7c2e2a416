using UnityEngine;

public class WaterRotate : MonoBehaviour
{
    [SerializeField] private float rotationSpeed = 5f; // Speed of rotation
    // Update is called once per frame
    void Update()
    {
        // rotationSpeed is degrees per second about Y; 5 makes a full turn in 72 s.
        transform.eulerAngles += new Vector3(0, rotationSpeed, 0) * Time.deltaTime;
    }
}
