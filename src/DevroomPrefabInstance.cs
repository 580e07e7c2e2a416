/*
 * Links the spawned room's door and the elevator door by setting each door's portal to lead to the
 * other door's point. It then opens both doors after one second, and closing shuts both at once.
 * OpenElevatorPortal must run before CloseElevatorPortal, which uses the stored elevator door.
 */
using System.Collections;
using UnityEngine;

public class DevroomPrefabInstance : MonoBehaviour
{
    public DevroomElevatorDoor instanceDoor;
    private DevroomElevatorDoor elevatorDoor;

    public void OpenElevatorPortal(DevroomElevatorDoor elevatorDoor)
    {
        this.elevatorDoor = elevatorDoor;

        elevatorDoor.portal.pairPortal = instanceDoor.portalPoint;
        instanceDoor.portal.pairPortal = elevatorDoor.portalPoint;

        StartCoroutine(OpenDoorsWithDelay());
    }

    private IEnumerator OpenDoorsWithDelay()
    {
        yield return new WaitForSeconds(1);

        elevatorDoor.OpenDoor();
        instanceDoor.OpenDoor();
    }

    public void CloseElevatorPortal()
    {
        elevatorDoor.CloseDoor();
        instanceDoor.CloseDoor();
    }
}
