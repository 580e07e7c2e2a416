/*
 * On a Player-tagged entry, teleports the player either by a fixed displacement or, with reference
 * transforms, to the destination plus the player's offset from the reference point. If either
 * transform is unassigned, the fixed displacement is used even when the flag is on. The gizmo
 * previews the target box and, in reference mode, the two points.
 */
using UnityEngine;
using NaughtyAttributes;


public class RelativeTeleportTrigger : MonoBehaviour
{
    [BoxGroup("Teleport Method"), HideIf("UseTransformsAsReference"), SerializeField]
    private Vector3 RelativeTeleportDistance = Vector3.zero;
    
    [BoxGroup("Teleport Method"), SerializeField]
    private bool UseTransformsAsReference = false;
    
    [BoxGroup("Transform References"), ShowIf("UseTransformsAsReference"), Required, SerializeField]
    private Transform ReferenceTransform;
    
    [BoxGroup("Transform References"), ShowIf("UseTransformsAsReference"), Required, SerializeField]
    private Transform DestinationTransform;
    
    
    // Applies a teleport when entered by the player.
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Vector3 targetPosition;
            
            // calculate the teleport when using transforms as references
            if (UseTransformsAsReference && ReferenceTransform != null && DestinationTransform != null)
            {
                // calculate the player's offset from the reference transform
                Vector3 offsetFromReference = PlayerData.instace.playerTransform.position - ReferenceTransform.position;
                
                // apply this same offset to the destination transform position
                targetPosition = DestinationTransform.position + offsetFromReference;
            }
            else
            {
                // original relative teleport method
                targetPosition = PlayerData.instace.playerTransform.position + RelativeTeleportDistance;
            }
            
            PlayerData.instace.playerController.TeleportToPointInstant(targetPosition);
        }
    }

    // draw the teleporter gizmo
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        BoxCollider bc = GetComponent<BoxCollider>();
        
        if (bc == null)
            return;
        Gizmos.DrawWireCube(transform.position + bc.center, bc.size);

        // In the editor without a running player, the trigger center stands in, so the preview
        // shows where a player at the center would land.
        Vector3 playerPos = (PlayerData.instace != null && PlayerData.instace.playerTransform != null) 
            ? PlayerData.instace.playerTransform.position 
            : transform.position + bc.center;

        
        Vector3 targetPos;
        
        if (UseTransformsAsReference && ReferenceTransform != null && DestinationTransform != null)
        {
            Vector3 offsetFromRef = playerPos - ReferenceTransform.position;
            targetPos = DestinationTransform.position + offsetFromRef;
        }
        else
        {
            // In fixed mode the preview is drawn from the trigger center rather than from the
            // player position.
            targetPos = transform.position + bc.center + RelativeTeleportDistance; // just rel distance
        }

        
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(targetPos, bc.size);
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position + bc.center, targetPos);

        // only if ref trxs are used
        if (UseTransformsAsReference)
        {
            if (ReferenceTransform != null)
            {
                Gizmos.color = Color.blue;
                Gizmos.DrawSphere(ReferenceTransform.position, 0.2f);
                Gizmos.DrawLine(ReferenceTransform.position, playerPos);
            }
            
            if (DestinationTransform != null)
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawSphere(DestinationTransform.position, 0.2f);
            }
        }
    }
}
