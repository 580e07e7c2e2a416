using UnityEngine;

/// <summary>
/// Needs a Rigidbody on the same GameObject, fetched in Awake.
/// </summary>
public class SwingInteractable : MonoBehaviour
{
    // Force applied when player pushes
    public float pushForce = 5f;

    // Internal references
    private Rigidbody swingRigidbody;
    public Transform player;
    void Awake()
    {
        // Get the Rigidbody component
        swingRigidbody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        // The player is looked up lazily and retried each frame until found. The frame it is found
        // does nothing else.
        if(player == null)
        {
            player = PlayerData.instace.playerController.gameObject.transform;
            return;
        }
    }
    // Called when player interacts
    public void PushSwing()
    {
        Vector3 forceDirection;
        
        if (player != null)
        {
            // Calculate direction from player to swing
            float dot = Vector3.Dot(transform.position - player.position, transform.forward);
            // Within 0.1 units of the swing's plane the side is ambiguous, so velocity decides.
            // The same 0.1 is reused as the speed threshold.
            float threshold = 0.1f;
            
            // If player is exactly in the middle, check swing's current velocity
            if (Mathf.Abs(dot) < threshold)
            {
                // Use swing's current velocity direction if it has one
                float velocityDot = Vector3.Dot(swingRigidbody.velocity, transform.forward);
                if (Mathf.Abs(velocityDot) > threshold)
                {
                    dot = velocityDot; // Push in the direction it's already moving
                }
                else
                {
                    // If no velocity, default to positive direction
                    dot = threshold; // Any positive value works for default
                }
            }
            
            // Determine push direction based on calculated dot product
            forceDirection = dot > 0 ? transform.forward : -transform.forward;
        }
        else
        {
            // If player reference is missing, use the swing's forward direction
            forceDirection = transform.forward;
        }

        // Apply force directly without normalization
        swingRigidbody.AddForce(forceDirection * pushForce, ForceMode.Impulse);
    }
}
