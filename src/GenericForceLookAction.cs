/*
 * Turns the main camera toward a target object over timeUntilFullyLocked seconds, decoupling the
 * camera from the player for that time and optionally freezing movement. The decoupling only ends
 * by itself when stopByItself is set, and otherwise StopForce has to release it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.AI;

public class GenericForceLookAction : MonoBehaviour
{
    [InfoBox("NOT TO BE CONFUSED FOR ForceLookAction which changes ForceLook.cs", EInfoBoxType.Normal)]
    [SerializeField] private AnimationCurve lookCurve;
    [SerializeField] private float timeUntilFullyLocked = 1f;
    [SerializeField] private GameObject objectToLookAt;
    [SerializeField] private bool stopByItself = false;
    [SerializeField] private bool alsoDisablePlayerMovement;

    public void InvokeAction()
    {
        StartCoroutine(MakePlayerLookAtObject(objectToLookAt));
    }

    public void InvokeAction(GameObject objectToLookAt)
    {
        StartCoroutine(MakePlayerLookAtObject(objectToLookAt));
    }


    private IEnumerator MakePlayerLookAtObject(GameObject objectToLookAt)
    {
        float elapsedTime = 0;
        Transform cameraTransform = MainCameraMover.instance.transform;
        Vector3 startingForward = cameraTransform.forward;
        
        PlayerData.instace.cameraDecoupled = true;
        if (alsoDisablePlayerMovement) {  PlayerData.instace.canMove = false; }
        while (elapsedTime < timeUntilFullyLocked)
        {
            elapsedTime += Time.deltaTime;

            // The direction is recomputed every frame, so a moving target stays tracked while the
            // blend weight from lookCurve rises, e.g. halfway through t is 0.5 and the weight is
            // lookCurve at 0.5.
            Vector3 fwrd = (objectToLookAt.transform.position - cameraTransform.position).normalized;
            float t = elapsedTime / timeUntilFullyLocked;
            Vector3 direction = Vector3.Slerp(startingForward, fwrd, lookCurve.Evaluate(t));
            
            MainCameraMover.instance.SetCameraForward(direction);
            yield return null;
        }
        // Movement comes back when the blend ends, whatever stopByItself is set to.
        if (alsoDisablePlayerMovement) { PlayerData.instace.canMove = true; }

        if (stopByItself)
        {
            PlayerData.instace.cameraDecoupled = false;
        }
        
    }

    public void StopForce()
    {
        PlayerData.instace.cameraDecoupled = false;
    }
}
