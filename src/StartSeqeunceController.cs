/*
 * Plays the wake-up intro. Awake creates a temporary root at the player's position with the
 * camera's rotation, puts this object under it, and turns the eyelid object on, taking its
 * Animator. WakeUpSeq locks movement and rotation, parents the main camera under this object,
 * triggers the eyelid and player animations, lowers the viewmodel and starts BlinkEffect. While
 * updateForward is set, LateUpdate re-applies the camera's parent every frame. After 4 s control
 * and the viewmodel return; after 1 more second the camera is detached, its physics disabled, and
 * the root and this object destroyed.
 */
using DG.Tweening;
using FMODUnity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

[System.Serializable]
public class StartSeqeunceController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject eyeLids; // Used outside preloaded scene for intro
    [SerializeField] private Animator fadeAnim;  // Used outside preloaded scene for intro
    private Animator playerAnim;
    private Transform cameraNewParent;

    [Header("Additional Features")]
    [SerializeField] private UnityEvent onWakingUp;
    [SerializeField] private UnityEvent afterWakeUp;

    private Vector3 lastRotation;

    GameObject sequenceParent;

    bool updateForward;

    private void Awake()
    {
        playerAnim = GetComponent<Animator>();
        cameraNewParent = transform;

        sequenceParent = new GameObject("Start SequenceParent");
        sequenceParent.transform.parent = MainCameraMover.instance.transform;
        // The root ends with no parent, and its world position and rotation are set directly
        // below.
        sequenceParent.transform.parent = null;
        sequenceParent.transform.position = PlayerController.Instance.transform.position;
        sequenceParent.transform.rotation = MainCameraMover.instance.transform.rotation;

        gameObject.transform.SetParent(sequenceParent.transform);

        // If eyelids set to off for some reason
        eyeLids = GrabsiumViewmodelController.Instance.GetComponentInChildren<EyelidsReferenceScript>(true).gameObject;
        eyeLids.SetActive(true);
        fadeAnim = eyeLids.GetComponent<Animator>();
    }

    private void LateUpdate()
    {
        if (updateForward && MainCameraMover.instance != null)
        {
            // Re-applies the parent after each frame's updates, undoing any other reparenting of
            // the camera during the sequence.
            MainCameraMover.instance.transform.parent = cameraNewParent;
        }
    }

    public void WakeUpSeq()
    {
        updateForward = true;

        PlayerData.instace.canMove = false;
        PlayerData.instace.canRotate = false;
        MainCameraMover.instance.transform.SetParent(cameraNewParent);
        // Sets local position and rotation, relative to the temporary root.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        // Animation wakeup
        fadeAnim.SetTrigger("wakeUp");
        playerAnim.SetTrigger("WakeUp");

        GrabsiumViewmodelController.Instance.viewbob.SetViewModelLowered(true, 0);

        onWakingUp.Invoke();

        StartCoroutine(BlinkEffect());
    }

    IEnumerator BlinkEffect()
    {
        yield return new WaitForSeconds(4);

        GrabsiumViewmodelController.Instance.viewbob.SetViewModelLowered(false, 1);

        // Control resumes facing wherever the wake-up animation left the camera.
        MainCameraMover.instance.SetCameraForward(MainCameraMover.instance.transform.forward);

        PlayerData.instace.canMove = true;
        PlayerData.instace.canRotate = true;

        afterWakeUp.Invoke();

        yield return new WaitForSeconds(1);
        
        updateForward = false;

        MainCameraMover.instance.DisablePhysics();

        MainCameraMover.instance.transform.SetParent(null);

        if(sequenceParent != null)
            Destroy(sequenceParent);
        if (gameObject != null)
            Destroy(gameObject);
    }

    private void OnDisable()
    {
        // Stops LateUpdate's reparenting and removes the temporary root if the sequence ends
        // early.
        updateForward = false;

        if (sequenceParent != null)
            Destroy(sequenceParent);
    }

}
