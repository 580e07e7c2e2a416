/*
 * While held, sets the rigidbody's velocity toward a point one unit in front of the player camera,
 * at ten times the distance. An object 0.5 units away therefore moves at 5. After 600 hold updates
 * it sets forceCancel.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class GrabbablePhysObject : HoldInteractable
{
    private Rigidbody rb;
    private void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    public override void StartInteract()
    {
        ErrorLog.Log("Started Interact", true);
    }

    protected override void EndInteract()
    {
        ErrorLog.Log("Cancelling", true);
    }

    /// <summary>
    /// This counts hold updates across holds; it resets only when it passes 600, not when a hold
    /// ends.
    /// </summary>
    int i;
    public override void HoldingInteractUpdate()
    {
        rb.velocity = ((PlayerData.instace.playerCameraTransform.position + (PlayerData.instace.playerCameraTransform.forward * 1)) - transform.position) * 10;

        i++;
        if(i > 600)
        {
            i = 0;
            forceCancel = true;
        }
    }
}
