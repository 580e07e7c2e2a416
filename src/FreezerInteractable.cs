/*
 * Plays a looping freezer hum at this spot from the start, and on each interaction swings the door
 * open or shut in a coroutine. isRotating blocks new swings until the current one ends, and isOpen
 * picks the sign, so opens and closes alternate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreezerInteractable : Interactable
{
    [SerializeField] private AudioClip freezerSound;
    [SerializeField] private Transform fridgeDoorTransform;
    [SerializeField] private float rotationSpeed = 90f;
    [SerializeField] private float rotationAngle = 90f;
    [SerializeField] private bool isRotating = false;
    [SerializeField] private bool isOpen = false;

    private void Start()
    {
        SoundManager.Instance.PlayLoopingAudioOnLocation(freezerSound, gameObject.transform.position, 0.3f);
        
    }

    /// <summary>
    /// Override method to interact.
    /// </summary>
    public override void Interact()
    {
        base.Interact();

        if (!isRotating)
        {
            StartCoroutine(RotateFridgeDoor());
        }

        Debug.Log("Interacted");
    }

    /// <summary>
    /// Rotates the freezer doors.
    /// </summary>
    private IEnumerator RotateFridgeDoor()
    {
        float finalRotationAngle = 0;

        if (isOpen)
        {
            finalRotationAngle = -rotationAngle;
        }

        if (!isOpen)
        {
            finalRotationAngle = rotationAngle;
        }

        // The state flips before the swing starts, so a second interaction after the swing ends
        // always goes the other way.
        isOpen = !isOpen;

        isRotating = true;

        // The target is taken relative to the door's rotation at the start, so with rotationAngle
        // 90 an open adds 90 degrees and the next close removes them.
        Quaternion targetRotation = fridgeDoorTransform.rotation * Quaternion.Euler(0, finalRotationAngle, 0);

        // RotateTowards never overshoots, so the loop ends within 0.01 degrees after about
        // rotationAngle / rotationSpeed seconds, one second with the defaults.
        while (Quaternion.Angle(fridgeDoorTransform.rotation, targetRotation) > 0.01f)
        {
            fridgeDoorTransform.rotation = Quaternion.RotateTowards(fridgeDoorTransform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
            yield return null;
        }

        isRotating = false;
    }
}
