/*
 * Works a lever that sets which of a rail's afterRails carts take, choosing index 1 or 0. Each
 * interaction flips state, recolours two wire groups to show the route, plays a click and animates
 * the lever. Presses during the animation are ignored, so the route cannot flip twice in the
 * middle of a swing.
 */
using System.Collections;
using UnityEngine;

public class RailSwitch : Interactable
{
    public Rail railToSwitch;
    [SerializeField]  AudioClip switchInteractSound;

    [SerializeField] GameObject leverObject;
    [SerializeField] GameObject[] wireState1;
    [SerializeField] GameObject[] wireState2;
    [SerializeField] float animateTime;
    [SerializeField] float addedConstant;
    [SerializeField] float rotationDistance;

    [SerializeField] Material onMat;
    [SerializeField] Material offMat;

    /// <summary>
    /// True maps to output index 1 on railToSwitch, false to index 0.
    /// </summary>
    [SerializeField] bool state;
    [SerializeField] bool reverseWires = false;
    bool animating = false;
    public override void Interact()
    {
        base.Interact();
        if (animating)
            return;

        state = !state;

        railToSwitch.currentOutputIndex = state ? 1 : 0;
        ColorWires();
        SoundManager.Instance.PlayAudioOnLocation(switchInteractSound, transform.position, 1f, 500f, 1f, AudioRolloffMode.Logarithmic);
        if(!animating)
            StartCoroutine(AnimateLever(state ? -1f : 1f));
    }

    /// <summary>
    /// With reverseWires off, state true lights the second group and darkens the first;
    /// reverseWires swaps which group is lit.
    /// </summary>
    void ColorWires(){
        bool targetWireState = state;

        if(reverseWires){
            targetWireState = !targetWireState;
        }

        if(targetWireState){
            for (int i = 0; i < wireState1.Length; i++)
            {
                wireState1[i].GetComponent<MeshRenderer>().material = offMat;
            }

            for (int i = 0; i < wireState2.Length; i++)
            {
                wireState2[i].GetComponent<MeshRenderer>().material = onMat;
            }
        }
        else{
            for (int i = 0; i < wireState1.Length; i++)
            {
                wireState1[i].GetComponent<MeshRenderer>().material = onMat;
            }

            for (int i = 0; i < wireState2.Length; i++)
            {
                wireState2[i].GetComponent<MeshRenderer>().material = offMat;
            }
        }
    }

    /// <summary>
    /// Points the lever's forward along a unit vector in the world XY plane at angle π ×
    /// (addedConstant + rotationDistance × offset). With targetState -1 the offset runs from 0 to
    /// -1, and with +1 it runs from -1 to 0, so the two swings exactly reverse each other. For
    /// example, with addedConstant 0.5 and rotationDistance 0.25, one swing goes from 90 to 45
    /// degrees and the other from 45 back to 90.
    /// </summary>
    private IEnumerator AnimateLever(float targetState)
    {
        float timeAnimating = 0;

        animating = true;
        Debug.Log(targetState);
        while (timeAnimating < animateTime)
        {
            timeAnimating += Time.deltaTime;

            float percentageDone = timeAnimating / animateTime;

            if (targetState < 0)
            {
                leverObject.transform.forward = new Vector3(Mathf.Cos(addedConstant * Mathf.PI + Mathf.PI * (rotationDistance * percentageDone * targetState)),
                Mathf.Sin(addedConstant * Mathf.PI + Mathf.PI * (rotationDistance * targetState * percentageDone)), 0);
            }
            else
            {
                leverObject.transform.forward = new Vector3(Mathf.Cos(addedConstant * Mathf.PI + Mathf.PI * (rotationDistance * (percentageDone -1) * targetState)),
                Mathf.Sin(addedConstant * Mathf.PI +Mathf.PI * (rotationDistance * targetState * ((percentageDone -1) ))), 0);
            }

            yield return null;
        }

        // The last loop frame can push percentageDone past 1, so the lever is snapped to the exact
        // end angle.
        if (targetState < 0)
        {
            leverObject.transform.forward = new Vector3(Mathf.Cos(addedConstant * Mathf.PI + Mathf.PI * rotationDistance * targetState), Mathf.Sin(addedConstant * Mathf.PI + Mathf.PI * rotationDistance * targetState), 0);
        }
        else
        {
            leverObject.transform.forward = new Vector3(Mathf.Cos(addedConstant * Mathf.PI),Mathf.Sin(addedConstant * Mathf.PI), 0);
        }
        
        animating = false;
    }
}
