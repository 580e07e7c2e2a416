/*
 * Steps a shed door open around its local y axis and turns a tap handle half a turn around its
 * local z axis, each in timed increments run by coroutines. The door's total rotation is tracked
 * across calls. Once that total reaches maxAllowedDoorRotation, the tap handle's
 * GenericInteractable is switched off. ResetDoor restores the starting angle, clears the total and
 * makes the tap handle interactable again.
 */
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CuckShedController : MonoBehaviour
{
    [SerializeField] private float rotateAmount;
    [SerializeField] private int rotateStepsAmountDoor;
    [SerializeField] private float delayBetweenStepsDoor;

    [SerializeField] private int rotateStepsAmountTapHandle;
    [SerializeField] private float delayBetweenStepsTapHandle;

    [SerializeField] private float maxAllowedDoorRotation = 110f;

    [SerializeField] private GameObject door;
    [SerializeField] private GameObject tapHandle;

    private Vector3 initDoorRot;
    private float amountDoorRotated;

    void Start()
    {
        Nullchecks();

        initDoorRot = door.transform.localEulerAngles;
    }

    /// <summary>
    /// Logs only the first missing reference it finds and then returns; the caller carries on
    /// either way.
    /// </summary>
    private void Nullchecks()
    {
        // Nullchecks
        if (door == null)
        {
            Debug.LogError("door missing reference on : " + gameObject.name, this);
            return;
        }
        if (tapHandle == null)
        {
            Debug.LogError("tapHandle missing reference on : " + gameObject.name, this);
            return;
        }
        if (tapHandle.GetComponent<GenericInteractable>() == null)
        {
            Debug.LogError("tapHandle missing GenericInteractable component on : " + tapHandle.name, tapHandle.gameObject);
            return;
        }
    }

    public void RotateDoor()
    {
        Nullchecks();

        // rotate door
        StartCoroutine(RotateDoorAnim());
        // StartCoroutine runs the animation up to its first wait, so this check sees earlier calls
        // plus one step. Example: rotateAmount 10 with 3 steps adds 30 per call. The fifth call
        // sees 120+10=130, which is at least 110, and locks the tap handle while its remaining
        // steps still run.
        if (amountDoorRotated >= maxAllowedDoorRotation)
        {
            tapHandle.GetComponent<GenericInteractable>().CanInteract = false;
            return;
        }
    }

    private IEnumerator RotateDoorAnim()
    {
        for (int i = 0; i < rotateStepsAmountDoor; i++)
        {
            Vector3 doorRot = door.transform.localEulerAngles;
            door.transform.localEulerAngles = new Vector3(doorRot.x, doorRot.y + rotateAmount, doorRot.z);

            amountDoorRotated += rotateAmount;
            yield return new WaitForSeconds(delayBetweenStepsDoor);
        }
        Debug.Log("Door rotated");
    }

    public void RotateTapHandle()
    {
        Nullchecks();

        // rotate taphandle

        StartCoroutine(RotateTapHandleAnim());
    }

    private IEnumerator RotateTapHandleAnim()
    {
        // The half turn is split evenly across the steps, for example 4 steps of 45 degrees.
        float rotateAmount = (180f / rotateStepsAmountTapHandle);
        for (int i = 0; i < rotateStepsAmountTapHandle; i++)
        {
            Vector3 taphandleRot = tapHandle.transform.localEulerAngles;
            tapHandle.transform.localEulerAngles = new Vector3(taphandleRot.x, taphandleRot.y, taphandleRot.z + rotateAmount);

            yield return new WaitForSeconds(delayBetweenStepsTapHandle);
        }
        Debug.Log("TapHandle rotated");
    }

    public void ResetDoor()
    {
        door.transform.localEulerAngles = initDoorRot;
        amountDoorRotated = 0f;
        tapHandle.GetComponent<GenericInteractable>().CanInteract = true;
    }
}
