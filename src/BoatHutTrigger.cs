/*
 * Reports to the assigned BoatSequance whether an object tagged Player is inside this object's box
 * trigger, sending true when it enters and false when it leaves.
 */
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(BoxCollider))]
public class BoatHutTrigger : MonoBehaviour
{
    [SerializeField] private BoatSequance boatController;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            boatController.UpdatePlayerInHut(true);
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            boatController.UpdatePlayerInHut(false);
        }
    }
}
