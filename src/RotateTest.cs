/*
 * Spins this object's Euler angles by lookingSpeed degrees per second while enabled; ToggleEnabled
 * flips that.
 */
using UnityEngine;

public class RotateTest : MonoBehaviour
{
    [SerializeField] private Vector3 lookingSpeed;
    [SerializeField] private bool isEnabled = true;

    private void Update()
    {
        if (isEnabled)
            transform.eulerAngles += lookingSpeed * Time.deltaTime;
    }

    public void ToggleEnabled()
    {
        isEnabled = !isEnabled;
    }
}
