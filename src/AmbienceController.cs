/*
 * When the player enters this trigger, starts the baby room's looping cry sound and stops the
 * lower deck ambience if that controller is assigned.
 */
using UnityEngine;

public class AmbienceController : MonoBehaviour
{
    [SerializeField] private BabyRoomController babyRoomController;
    [SerializeField] private LowerDeckController lowerDeckController;
    void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("Player")) {
            Debug.Log("BabyRoomEntered");
            babyRoomController.PlayAmbience();
            // The lower deck controller is optional; if it is left unassigned, only the baby room
            // sound starts.
            if (lowerDeckController != null) {
                lowerDeckController.StopAmbience();
                Debug.Log("Stopping Ambience");
            } else
                Debug.Log("babyRoomController is NULL");
        }
    }
}
