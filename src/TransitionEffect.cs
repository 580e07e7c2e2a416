/*
 * Plays a transition between two reference points. A curve fades in a raw image's material while a
 * second camera copies the player camera's pose from ReferencepointFrom into ReferencepointTo's
 * frame. At the end the player is teleported to the matching spot and facing. StartTransition
 * starts TransitionCoroutine, which calls UpdateTransitionCamPosition every frame and clears
 * isTransitioning at the end.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;


public class TransitionEffect : MonoBehaviour
{
    [SerializeField] private Transform ReferencepointFrom;
    [SerializeField] private Transform ReferencepointTo;
    [SerializeField] private Transform TransitionCam;
    [SerializeField] private AnimationCurve TransitionCurve;
    [SerializeField] private float TransitionTime = 1f;
    
    private RawImage TransitionRawImage;
    private bool isTransitioning = false;

    public UnityEvent onTrigger;
    public UnityEvent onFinish;
    
    private void Start()
    {
        TransitionCam.gameObject.SetActive(false);
        // The image is looked up once here and cached. If it is null now, StartTransition tries
        // the lookup again.
        TransitionRawImage = GlobalLogicData.Instance.transitionTexture;
        if (TransitionRawImage != null) TransitionRawImage.enabled = false; // Make sure the transition effect is disabled at the start
    }

    public void StartTransition()
    {
        if (TransitionRawImage != null)
        {
            if (isTransitioning)
            {
                Debug.LogWarning("Trying to start a transition while a transition is already in progress.");
                return;
            }
            else{
                StartCoroutine(TransitionCoroutine());
                // StartCoroutine runs the coroutine up to its first yield before returning, so
                // onTrigger listeners already see the image enabled and the first frame's opacity
                // set.
                onTrigger.Invoke();
            }
        }
        else{
            // The catch turns a failed singleton access into a logged error. If the lookup
            // succeeds but still gives null, nothing starts and nothing is logged.
            try
            {
                TransitionRawImage = GlobalLogicData.Instance.transitionTexture;
            }
            catch (System.Exception)
            {
                Debug.LogError("TransitionRawImage is NULL. Assign the transition rawimage in global logic data");
                return;
            }
            
            if (TransitionRawImage != null)
            {
                StartCoroutine(TransitionCoroutine());
                onTrigger.Invoke();
            }
        }
    }


    private IEnumerator TransitionCoroutine()
    {
        isTransitioning = true;
        TransitionRawImage.enabled = true;
        TransitionCam.gameObject.SetActive(true);

        Material transMat = TransitionRawImage.material;
        
        // Offsets are world-space differences from ReferencepointFrom and are recomputed on every
        // loop frame. These first values reach the teleport only when TransitionTime is zero or
        // less and the loop never runs.
        Vector3 playerCamOffsetPosition = PlayerData.instace.playerCameraTransform.position - ReferencepointFrom.position;
        Quaternion playerCamOffsetRotation = Quaternion.Inverse(ReferencepointFrom.rotation) * PlayerData.instace.playerCameraTransform.rotation;
        Vector3 playerBodyOffsetPosition = PlayerData.instace.playerTransform.position - ReferencepointFrom.position; // Store initial offset

        float time = 0f;

        while (time < TransitionTime)
        {
            time += Time.deltaTime;

            playerCamOffsetPosition = PlayerData.instace.playerCameraTransform.position - ReferencepointFrom.position;
            playerCamOffsetRotation = Quaternion.Inverse(ReferencepointFrom.rotation) * PlayerData.instace.playerCameraTransform.rotation;
            playerBodyOffsetPosition = PlayerData.instace.playerTransform.position - ReferencepointFrom.position; // Update body offset

            UpdateTransitionCamPosition(playerCamOffsetPosition, playerCamOffsetRotation);

            float progress = TransitionCurve.Evaluate(time / TransitionTime);
            transMat.SetFloat("_Opacity", progress);

            yield return null;
        }

        // The last body offset is taken into From's local frame and re-expressed in To's. Example:
        // From at the origin with no rotation, To at (10,0,0) turned 90° about Y, and offset
        // (0,1,1). The rotated offset is (1,1,0), so the player lands at (11,1,0).
        Vector3 finalPlayerPosition = ReferencepointTo.position + (ReferencepointTo.rotation * Quaternion.Inverse(ReferencepointFrom.rotation) * playerBodyOffsetPosition);
        
        Vector3 playerForward = PlayerData.instace.playerCameraTransform.forward;
        Vector3 forwardDirection = ReferencepointTo.rotation * Quaternion.Inverse(ReferencepointFrom.rotation) * playerForward;

        PlayerData.instace.playerController.TeleportToPointInstant(finalPlayerPosition);
        PlayerData.instace.playerController.SetCameraForward(forwardDirection,true);

        TransitionRawImage.enabled = false;
        TransitionCam.gameObject.SetActive(false);

        isTransitioning = false;
        
        onFinish.Invoke();
    }

    private void UpdateTransitionCamPosition(Vector3 playerCamOffsetPosition, Quaternion playerCamOffsetRotation)
    {
        // Same mapping as the teleport target: the camera's offset from From is rotated by
        // To.rotation * inverse(From.rotation) and added to To's position. Its rotation relative
        // to From is re-applied relative to To.
        TransitionCam.position = ReferencepointTo.position + ReferencepointTo.rotation * Quaternion.Inverse(ReferencepointFrom.rotation) * playerCamOffsetPosition;
        TransitionCam.rotation = ReferencepointTo.rotation * playerCamOffsetRotation;

        if (!TransitionCam.gameObject.activeSelf)
        {
            TransitionCam.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Editor aid drawn when the object is selected: a red line joins the two points, with 0.5-unit
    /// spheres in green at the source and blue at the destination.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (ReferencepointFrom != null && ReferencepointTo != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(ReferencepointFrom.position, ReferencepointTo.position);
            
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(ReferencepointFrom.position, 0.5f);
            
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(ReferencepointTo.position, 0.5f);
        }
    }
}
