/*
 * Tells the UnderwaterController when the player comes within 4 units of this collider's world
 * bounds and when they leave.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class IsOnBridgeChecker : MonoBehaviour
{
    [SerializeField]
    UnderwaterController underwaterController;
    Collider col;
    bool isOnBridge = false;

    private void Start()
    {
        col = gameObject.GetComponent<Collider>();
    }

    private void Update()
    {
        // ClosestPoint returns the player's own position when they are inside the bounds, so the
        // distance is 0. The OnBridge check means EnterBridge is called once per approach, not
        // every frame.
        if (Vector3.Distance(PlayerData.instace.playerTransform.position, col.bounds.ClosestPoint(PlayerData.instace.playerTransform.position)) < 4 && !underwaterController.OnBridge)
        {
            underwaterController.EnterBridge();
            isOnBridge = true;
        }
        else if (Vector3.Distance(PlayerData.instace.playerTransform.position, col.bounds.ClosestPoint(PlayerData.instace.playerTransform.position)) > 4 && underwaterController.OnBridge)
        {
            isOnBridge = false;
            underwaterController.ExitBridge();
        }
    }
}
