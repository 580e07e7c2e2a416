/*
 * Runs the telescope interaction. StartTelescopeInteract takes control from the player and starts
 * a two-stage camera move onto cameraEndPoint. Between the stages the telescope model hides and a
 * 12 fps viewmodel flipbook starts in parallel. Its start frames end by switching from the player
 * camera to the telescope camera, whose render texture feeds an on-screen image. While that view
 * is on, Update pans the image with mouse-driven velocity and ends the view on any of five
 * configured keys. The flipbook then plays back out, restores the player camera and controls, and
 * re-enables the interactable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Telescope : MonoBehaviour
{
    [SerializeField] private Interactable telescopeInteractable;
    [SerializeField] private GameObject telescopeObject;
    [SerializeField] private float lerptoAboveTime = 2f;
    [SerializeField] private float lerptoActualPos = 0.5f;
    [SerializeField] private Transform cameraEndPoint;
    [SerializeField] private AnimationCurve animationCurve;
    [SerializeField] private float extraHeight = 0.3f;
    [SerializeField] private List<Texture> viewmodelStartAnimation;
    [SerializeField] private List<Texture> viewmodelTransitionAnimation;
    [SerializeField] private List<Texture> viewmodelLoopAnimation;
    [SerializeField] private List<Texture> viewmodelEndAnimation;
    /// <summary>
    /// A raw image owned by GrabsiumViewmodelController and fetched in Start; every flipbook writes
    /// its frames into it.
    /// </summary>
    private RawImage tempViewmodelRawImage;
    private bool inTelescopeView;
    [SerializeField] private Camera telescopeCamera;
    private Camera playerCamera;
    [SerializeField] private RenderTexture screenTex;
    [SerializeField] private GameObject telescopeImage;
    /// <summary>
    /// Captured in Start; each frame the pan offset is added to this value rather than accumulated
    /// into the transform.
    /// </summary>
    private Vector3 teleScopeImageStartPos;
    private Vector2 mouseOffsetVector;
    private Vector2 teleScopeVelocity;
    [SerializeField] private float telescopeMovementSpeed = 5f;
    [SerializeField] private float acceleration = 5f;
    [SerializeField] private float friction = 5f;
    [SerializeField] private float teleScopeMovementBounds;
    [SerializeField] private float springConstant = 20f;
    [SerializeField] private float telescopeResetSpeed = 1f;
    /// <summary>
    /// The pan offset from the start position, limited to a circle of radius
    /// teleScopeMovementBounds.
    /// </summary>
    private Vector2 teleScopePosition;
    [SerializeField] private bool isStatic;
    /// <summary>
    /// Null until the first interaction loads it, so Update skips the exit-key check before then.
    /// </summary>
    private OptionsData optionsData;

    private void Update()
    {
        if (optionsData != null)
        {
            // Stored key bindings are cast to KeyCode. Forward is not among them, so only right,
            // left, backwards, jump and interact end the view.
            if (inTelescopeView == true && (Input.GetKeyDown((KeyCode)optionsData.control_right) || Input.GetKeyDown((KeyCode)optionsData.control_left) ||
                                            Input.GetKeyDown((KeyCode)optionsData.control_backwards) || Input.GetKeyDown((KeyCode)optionsData.control_jump) ||
                                            Input.GetKeyDown((KeyCode)optionsData.control_Interact))) 
                
            {
                // Clearing the flag is what lets PlayViewModelAnimation leave its loop and play
                // the exit frames.
                inTelescopeView = false;
            }
        }
        if (inTelescopeView == true && isStatic == false)
        {
            Vector2 mouseOffsetVector = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
            Vector2 targetVelocity = mouseOffsetVector * telescopeMovementSpeed;
            // Exponential smoothing: with acceleration 5 and a 0.02 s frame, velocity moves 10% of
            // the way toward the target each frame.
            teleScopeVelocity = Vector2.Lerp(teleScopeVelocity, targetVelocity, acceleration * Time.deltaTime);
            if (mouseOffsetVector.magnitude < Mathf.Epsilon)
            {
                // With no mouse movement the target is already zero, and friction adds a second
                // pull toward zero.
                teleScopeVelocity = Vector2.Lerp(teleScopeVelocity, Vector2.zero, friction * Time.deltaTime);
            }
            float magnitude = teleScopePosition.magnitude;
            if (magnitude > teleScopeMovementBounds)
            {
                float overflow = magnitude - teleScopeMovementBounds;
                // The pull back grows with the overshoot: bounds 1, magnitude 1.2 and spring 20
                // give a strength of 4.
                Vector2 restoringForce = -teleScopePosition.normalized * (overflow * springConstant);
                teleScopeVelocity += restoringForce * Time.deltaTime;
            }
            teleScopePosition += teleScopeVelocity * Time.deltaTime;
            // A hard limit after the spring step, so the offset never ends a frame outside the
            // bounds.
            teleScopePosition = Vector2.ClampMagnitude(teleScopePosition, teleScopeMovementBounds);
            telescopeImage.transform.position = teleScopeImageStartPos + new Vector3(teleScopePosition.x, teleScopePosition.y, 0);
        }
    }

    private void Start()
    {
        tempViewmodelRawImage = GrabsiumViewmodelController.Instance.extraViewmodelAnim;
        telescopeCamera.enabled = false;
        // The telescope camera renders only into screenTex and stays off until the view switches.
        telescopeCamera.targetTexture = screenTex;
        teleScopeImageStartPos = telescopeImage.transform.position;
        telescopeImage.SetActive(false);
    }

    public void StartTelescopeInteract()
    {
        PreparePlayer(false);
        telescopeInteractable.CanInteract = false;
        optionsData = OptionsData.LoadData();
        // Started by its string name, which StopCoroutine can also use to stop it.
        StartCoroutine("TelescopeStartSequence");
    }

    public void EndTelescopeInteract()
    {
        telescopeInteractable.CanInteract = true;
    }

    private IEnumerator PlayViewModelAnimation()
    {
        Debug.Log("Playing viewmodel animation");
        // With no start frames the coroutine ends at once, before any view switch.
        if (viewmodelStartAnimation == null)
            yield break;
        if (viewmodelStartAnimation.Count == 0)
            yield break;

        //start anim
        foreach (Texture tex in viewmodelStartAnimation)
        {
            tempViewmodelRawImage.texture = tex;
            // Every flipbook frame holds for 1/12 s, so 12 frames take one second.
            yield return new WaitForSeconds(1f / 12f);
        }

        //transition anim
        SwitchToTelescopeView();
        foreach (Texture tex in viewmodelTransitionAnimation)
        {
            tempViewmodelRawImage.texture = tex;
            yield return new WaitForSeconds(1f / 12f);
        }

        //while is in telescope view play the idle
        while (inTelescopeView)
        {
            // An empty loop list waits one frame per pass instead of spinning within a single
            // frame.
            if (viewmodelLoopAnimation.Count == 0)
                yield return null;
            foreach (Texture tex in viewmodelLoopAnimation)
            {
                tempViewmodelRawImage.texture = tex;
                yield return new WaitForSeconds(1f / 12f);
                // Checked after each frame, so the exit starts without finishing the current
                // cycle.
                if (inTelescopeView == false)
                    break;
            }
        }

        //transition back
        viewmodelTransitionAnimation.Reverse();
        foreach (Texture tex in viewmodelTransitionAnimation)
        {
            tempViewmodelRawImage.texture = tex;
            yield return new WaitForSeconds(1f / 12f);
        }
        SwitchToNormalView();
        // The telescope model reappears only after the camera has switched back.
        SetTelescopeVisibility(true);

        //end anim
        viewmodelTransitionAnimation.Reverse();
        foreach (Texture tex in viewmodelEndAnimation)
        {
            tempViewmodelRawImage.texture = tex;
            yield return new WaitForSeconds(1f / 12f);
        }
        // The shared image is handed back before interaction is re-enabled.
        GrabsiumViewmodelController.Instance.ResetExtraViewmodelAnim();
        EndTelescopeInteract();
    }

    private IEnumerator TelescopeStartSequence()
    {
        float timer = 0f;
        Vector3 startPosition = PlayerData.instace.playerCameraTransform.position;
        Quaternion startRotation = PlayerData.instace.playerCameraTransform.rotation;
        // The first stage aims extraHeight above the end point and takes lerptoAboveTime, with the
        // curve shaping its progress.
        Vector3 endPosition = cameraEndPoint.position + new Vector3(0, 1, 0) * extraHeight;
        Quaternion endRotation = cameraEndPoint.rotation;
        while (timer < lerptoAboveTime)
        {
            timer += Time.deltaTime;
            float curveEvalVal = animationCurve.Evaluate(timer / lerptoAboveTime);
            PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(startPosition, endPosition, curveEvalVal);
            PlayerData.instace.playerCameraTransform.rotation = Quaternion.Lerp(startRotation, endRotation, curveEvalVal);
            yield return null;
        }
        timer = 0f;
        // From here the model hides and the flipbook runs alongside the second stage.
        SetTelescopeVisibility(false);
        StartCoroutine(PlayViewModelAnimation());
        startPosition = PlayerData.instace.playerCameraTransform.position;
        startRotation = PlayerData.instace.playerCameraTransform.rotation;
        // The second stage ends 0.1 units in front of the end point over lerptoActualPos, starting
        // wherever the first stage stopped.
        endPosition = cameraEndPoint.position + cameraEndPoint.forward * 0.1f;
        endRotation = cameraEndPoint.rotation;
        while (timer < lerptoActualPos)
        {
            timer += Time.deltaTime;
            float curveEvalVal = animationCurve.Evaluate(timer / lerptoActualPos);
            PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(startPosition, endPosition, curveEvalVal);
            PlayerData.instace.playerCameraTransform.rotation = Quaternion.Lerp(startRotation, endRotation, curveEvalVal);
            yield return null;
        }
    }

    private void SwitchToTelescopeView()
    {
        inTelescopeView = true;
        // Looked up on each switch and kept for SwitchToNormalView.
        playerCamera = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();
        if (playerCamera != null)
        {
            playerCamera.enabled = false;
            telescopeCamera.enabled = true;
        }
        else
        {
            Debug.LogError("Player camera not found");
            // Without a Camera the player's control is returned, yet the flag and image still
            // switch on.
            PreparePlayer(true);
        }
        telescopeImage.SetActive(true);
    }

    private void SwitchToNormalView()
    {
        inTelescopeView = false;
        if (playerCamera != null)
        {
            playerCamera.enabled = true;
            telescopeCamera.enabled = false;
            // Both branches return control, so the player is restored even when no camera was
            // found.
            PreparePlayer(true);
        }
        else
        {
            Debug.LogError("Player camera not found");
            PreparePlayer(true);
        }
        telescopeImage.SetActive(false);
    }

    private void SetTelescopeVisibility(bool state)
    {
        telescopeObject.SetActive(state);
    }

    private void PreparePlayer(bool state)
    {
        // true hands control back: the camera is re-coupled, interaction and movement are enabled
        // and the viewmodel is raised. false does the reverse.
        PlayerData.instace.cameraDecoupled = !state;
        PlayerData.instace.canInteract = state;
        PlayerData.instace.canMove = state;
        if (state == true)
        {
            // Raising uses lerptoActualPos and lowering uses lerptoAboveTime, matching the
            // durations of the second and first camera stages.
            GrabsiumViewmodelController.Instance.viewbob.SetViewModelLowered(!state, lerptoActualPos);
        }
        else
        {
            GrabsiumViewmodelController.Instance.viewbob.SetViewModelLowered(!state, lerptoAboveTime);
        }
    }
}
