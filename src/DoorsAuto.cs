using UnityEngine;

public class DoorsAuto : TriggerableForce
{
    [SerializeField] private float targetDistance = 2f;
    [SerializeField] bool isAutomatic = false;

    /// <summary>
    /// If the player stands exactly at the door's position, the direction normalizes to zero and
    /// the target is the door itself.
    /// </summary>
    public void SetAuto()
    {
        Vector3 direction = PlayerController.Instance.transform.position - transform.position;
        direction.Normalize();

        // Target point lies targetDistance away from the door, on the side opposite the player
        targetPoint = transform.position - direction * targetDistance;

        ApplyImpulse();
    }
}
