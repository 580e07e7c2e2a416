/*
 * Turns the main camera toward a target, then hands control back, as a two-phase sequence driven
 * from Update or LateUpdate. StartMoonPlacement records the start and look-at rotations, decouples
 * the camera and freezes movement through PlayerData. The rotation phase slerps along a curve; the
 * stagger phase then waits before firing OnPlaceMoon and restoring control. StopMoonPlacement ends
 * the sequence early through the same restore path.
 */
using UnityEngine;
using UnityEngine.Events;

public class MoonController : MonoBehaviour
{
    [SerializeField] private Transform lookAtTarget;
    /// <summary>
    /// Chooses whether Update or LateUpdate drives the sequence; the other returns at once, so the
    /// sequence advances once per frame.
    /// </summary>
    [SerializeField] private bool useLateUpdate;
    
    [SerializeField] private AnimationCurve rotationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField] private float rotationTime = 2f;
    [SerializeField] private float staggerTime = 1f;
    
    // Events for specific moon placement timing
    public UnityEvent OnPlaceMoon;
    public UnityEvent OnStartPlaceMoon;
    
    private Quaternion startRotation;
    private Quaternion targetRotation;
    private float timer;
    private bool isUpdating;
    private bool isRotating;
    private bool isStaggering;
    
    public void StartMoonPlacement()
    {
        if (lookAtTarget == null)
        {
            Debug.LogWarning("MoonController: lookAtTarget is not assigned!");
            return;
        }
        
        OnStartPlaceMoon?.Invoke();
        
        startRotation = MainCameraMover.instance.transform.rotation;
        
        // The target rotation is fixed here, so moving the camera or the target during the turn
        // does not change where it ends.
        Vector3 directionToTarget = (lookAtTarget.position - MainCameraMover.instance.transform.position).normalized;
        
        targetRotation = Quaternion.LookRotation(directionToTarget);
        
        PlayerData.instace.cameraDecoupled = true;
        
        PlayerData.instace.canMove = false;
        
        timer = 0f;
        isRotating = true;
        isStaggering = false;
        isUpdating = true;
    }
    
    private void Update()
    {
        if (!isUpdating || useLateUpdate)
            return;
            
        HandleMoonSequence();
    }
    
    private void LateUpdate()
    {
        if (!isUpdating || !useLateUpdate)
            return;
            
        HandleMoonSequence();
    }
    
    private void HandleMoonSequence()
    {
        if (isRotating)
        {
            RotationPhase();
        }
        else if (isStaggering)
        {
            StaggerPhase();
        }
    }
    
    private void RotationPhase()
    {
        timer += Time.deltaTime;
        // The phase ends when the curve output reaches 1. With the default ease curve and
        // rotationTime 2, that happens once timer reaches 2 seconds.
        float rotationProgress = rotationCurve.Evaluate(Mathf.Clamp01(timer / rotationTime));
        
        MainCameraMover.instance.transform.rotation = Quaternion.Slerp(startRotation, targetRotation, rotationProgress);
        
        if (rotationProgress >= 1f)
        {
            isRotating = false;
            isStaggering = true;
            timer = 0f;
        }
    }
    
    private void StaggerPhase()
    {
        timer += Time.deltaTime;
        
        if (timer >= staggerTime)
        {
            OnPlaceMoon?.Invoke();
            RestorePlayerControl();
        }
    }
    
    private void RestorePlayerControl()
    {
        // Passes the camera's final facing to MainCameraMover, so the player's look continues from
        // where the turn ended.
        Vector3 currentForward = MainCameraMover.instance.transform.forward;
        
        MainCameraMover.instance.SetCameraForward(currentForward);
        
        PlayerData.instace.cameraDecoupled = false;
        
        PlayerData.instace.canMove = true;

        isUpdating = false;
        isStaggering = false;
        timer = 0f;
    }
    
    public void StopMoonPlacement()
    {
        // Restores control only while a sequence runs; OnPlaceMoon is not invoked on this path.
        if (isUpdating)
        {
            RestorePlayerControl();
        }
    }
}
