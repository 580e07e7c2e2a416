using UnityEngine;

/// <summary>
/// Copies the parent's rotation to obj1 and a mirrored version of it to the other three objects.
/// </summary>
public class kaleidoscope : MonoBehaviour
{
    [SerializeField] private Transform parent;
    [SerializeField] private Transform obj1;
    [SerializeField] private Transform obj2;
    [SerializeField] private Transform obj3;
    [SerializeField] private Transform obj4;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        obj1.transform.rotation = parent.transform.rotation;
        obj2.transform.rotation = FlipRotation(parent.transform.rotation, true, false, true);
        obj3.transform.rotation = FlipRotation(parent.transform.rotation, false, true, true);
        obj4.transform.rotation = FlipRotation(parent.transform.rotation, true, true, false);
    }
    
    /// <summary>
    /// Parameter order is X, Z, Y. So obj2 negates X and Y, obj3 negates Z and Y, and obj4 negates
    /// X and Z.
    /// </summary>
    private Quaternion FlipRotation(Quaternion originalRotation, bool flipX, bool flipZ, bool flipY)
    {
        // Convert the quaternion to Euler angles for easier manipulation
        Vector3 eulerRotation = originalRotation.eulerAngles;

        // Flip the desired components
        if (flipX) eulerRotation.x = -eulerRotation.x;
        // eulerAngles are in 0–360, so 330 becomes -330, which is the same angle as 30.
        if (flipZ) eulerRotation.z = -eulerRotation.z;
        if (flipY) eulerRotation.y = -eulerRotation.y;

        // Convert back to a quaternion
        return Quaternion.Euler(eulerRotation);
    }
}
