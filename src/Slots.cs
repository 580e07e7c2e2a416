/*
 * Runs a timed sequence on three slot objects each time B is pressed: an Exit trigger, each slot
 * tilted in turn to rotationAngle on its local X axis, then all restored and a Spin trigger.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using Unity.VisualScripting;
using UnityEngine;

public class Slots : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject slot1, slot2, slot3;

    /// <summary>
    /// Saved in Start; Gamba keeps their Y and Z while tilting and restores them whole afterwards.
    /// </summary>
    private Vector3 initialRotation1, initialRotation2, initialRotation3;

    [SerializeField] private float rotationAngle = -70;

    private void Start()
    {
        initialRotation1 = slot1.transform.localEulerAngles;
        initialRotation2 = slot2.transform.localEulerAngles;
        initialRotation3 = slot3.transform.localEulerAngles;
        animator.SetTrigger("Spin");
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.B))
        {
            StartCoroutine(Gamba());
        }
    }

    IEnumerator Gamba()
    {
        animator.SetTrigger("Exit");
        
        // Tilts land 0.2 s apart; the restore and the Spin trigger follow 0.85 s after the key
        // press.
        slot1.transform.localEulerAngles = new Vector3(rotationAngle, initialRotation1.y, initialRotation1.z);
        yield return new WaitForSeconds(0.2f);
        slot2.transform.localEulerAngles = new Vector3(rotationAngle, initialRotation2.y, initialRotation2.z);
        yield return new WaitForSeconds(0.2f);
        slot3.transform.localEulerAngles = new Vector3(rotationAngle, initialRotation3.y, initialRotation3.z);

        yield return new WaitForSeconds(0.45f);
        slot1.transform.localEulerAngles = initialRotation1;
        slot2.transform.localEulerAngles = initialRotation2;
        slot3.transform.localEulerAngles = initialRotation3;
        animator.SetTrigger("Spin");
    }

}
