/*
 * While the player stays inside the trigger, this adds the force, scaled by frame time, to the
 * player's velocity. The gizmo draws the force five times longer.
 */
using UnityEngine;

public class ForceTrigger : MonoBehaviour
{
    public Vector3 force;
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerData.instace.playerController.AddVelocity(force * Time.deltaTime);
        }
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, transform.position + force * 5);
    }
}
