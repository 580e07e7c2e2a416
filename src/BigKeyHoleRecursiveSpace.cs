/*
 * Each LateUpdate checks whether the player's position changed since the last frame and fires
 * OnStartMoving or OnStopMoving only when that state changes. It then turns this object about its
 * z axis to follow the player's down direction and keeps it offset units ahead of the player in z.
 */
using UnityEngine;
using UnityEngine.Events;

public class BigKeyHoleRecursiveSpace : MonoBehaviour
{

    public float offset = 20;
    public float rotationOffset = 180;
    [SerializeField] private UnityEvent OnStartMoving;
    [SerializeField] private UnityEvent OnStopMoving;

    private Vector3 lastPlayerPosition;
    private bool wasMoving;
    

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerData.instace?.playerTransform != null)
        {
            lastPlayerPosition = PlayerData.instace.playerTransform.position;
        }
    }

    void LateUpdate()
    {
        if (PlayerData.instace?.playerTransform == null)
            return;

        Vector3 currentPlayerPosition = PlayerData.instace.playerTransform.position;
        // This is Unity's approximate vector equality, so very small position changes count as
        // standing still.
        bool isMoving = currentPlayerPosition != lastPlayerPosition;

        if (isMoving && !wasMoving)
        {
            OnStartMoving?.Invoke();
        }
        else if (!isMoving && wasMoving)
        {
            OnStopMoving?.Invoke();
        }

        wasMoving = isMoving;
        lastPlayerPosition = currentPlayerPosition;

        // the rotation of the key hole
        Vector3 interpolated = Vector3.ProjectOnPlane(-PlayerData.instace.playerTransform.up, transform.forward).normalized;
        // Atan2 of the projected down vector gives its angle in the plane; rotationOffset then
        // shifts that result.
        float angle = -Mathf.Atan2(interpolated.x, interpolated.y) * Mathf.Rad2Deg + rotationOffset;

        Vector3 currentRot = transform.eulerAngles;
        currentRot.z = angle;
        transform.eulerAngles = currentRot;


        //keep the key hole on screen
        transform.position = new Vector3(transform.position.x, transform.position.y, PlayerData.instace.playerTransform.position.z + offset);
    }
}
