/*
 * Sets a target transform's world rotation to fixed Euler angles, in degrees, when SetRotation is
 * called.
 */
using UnityEngine;

public class TEMPChangeObjectRotation : MonoBehaviour
{
    [SerializeField]
    private Transform rotationToSet;

    [SerializeField]
    private Vector3 rotationToSetTo = new Vector3(0f, 0f, 0f);

    public void SetRotation()
    {
        rotationToSet.rotation = Quaternion.Euler(rotationToSetTo.x, rotationToSetTo.y, rotationToSetTo.z);
    }
}
