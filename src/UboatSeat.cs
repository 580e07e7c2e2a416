using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Moves the main camera into the seat over timeToSit, then holds it there and pins the player to
/// the seat point every frame. On exit, control is handed back, after a second lerp if exitPos is
/// set.
/// </summary>
public class UboatSeat : MonoBehaviour
{
    //-| Feel free to edit!
    [SerializeField] private AnimationCurve curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f); // A custom animation curve that defines the camera's interpolation behavior, traditional starts and ends are 0,0 and 1,1.
    /// <summary>
    /// The minimum keeps timer / timeToSit from dividing by zero.
    /// </summary>
    [MinValue(0.001f), SerializeField] private float timeToSit = 1f; // The time in seconds it takes for the camera to reach the seat position (the interpolation duration).
    [ShowIf("useDifferentTimeToExit"), SerializeField] private float timeToExit = 1f;
    [SerializeField] private bool allowCameraMovement = true; // If true, allows the player to move the camera while seated with their mouse (normal camera movement).
    
    
    [SerializeField] private bool disableInteract; // If true, disables the ability to interact with the seat while already in it, good if you wanna lock yourself down to press a button or something for decoupling.
    
    [SerializeField] private bool RespectPlayerGravity; // If true, the camera will respect the player's gravity, otherwise, it will ignore the player's gravity and gravity will become relative.

    [SerializeField] private bool useCustomClamp; // If true, allows you to set custom clamp values for the horizontal and vertical axes while seated, in degrees (e.g., 30 for 30 degrees).
    [ShowIf("useCustomClamp"), SerializeField, Range(0, 180)]
    private float horizontalclamp = 89.9f; // The horizontal clamp value in degrees (e.g., 30 for 30 degrees). This limits how far the player can turn their camera left or right while seated.
    
    [ShowIf("useCustomClamp"), SerializeField, Range(0, 180)]
    private float verticalClamp = 89.9f; // The vertical clamp value in degrees (e.g., 30 for 30 degrees). This limits how far the player can look up or down while seated.
    
    [SerializeField] private Vector3 cameraOffset; // The offset from the center of the seat to where the camera should be positioned while seated. This allows you to adjust the camera's position slightly.
    
    [SerializeField] private bool useDifferentTimeToExit; // If true, timeToExit is used for the exit lerp instead of timeToSit.
    
    [SerializeField] private bool useLateUpdate; // If true, the seat will use LateUpdate() instead of Update() to update the camera position and rotation. This can help reduce player desync.
    
    [SerializeField] private Transform exitPos; // If an exit position is set, the player's camera will lerp to this position when exiting the seat, otherwise it will just teleport them to their current camera position.
    
    /// <summary>
    /// cameraOffset is added along world axes, so it does not turn with the seat.
    /// </summary>
    private Vector3 pos => transform.position + cameraOffset;
    private Vector3 startPos; // The starting position of the camera when you enter or exit the seat.
    private Quaternion startRot; // This is just the starting rotation of the camera.
    private Quaternion baseGravityAlignedRotation; //The rotation that aligns with player gravity without the seat rotation, used to clamp the player's movement.
    
    private float timer; // This is the timer that keeps track of how long you have been in the seat.

    private bool updating; // This is the flag that indicates whether the seat is updating or not.

    private bool isLerping; // This is the flag that indicates if the camera is lerping to the seat.
    
    private bool exitLerped; // This is the flag that indicates if the camera has lerped to the exit position when exiting the seat.


    
    #region Methods

    #region Enter/Exit seats
    [Button("Enter Seat", EButtonEnableMode.Playmode)]
    public void EnterSeat()
    {
        if(disableInteract) PlayerData.instace.canInteract = false;
        timer = 0; 
        startPos = MainCameraMover.instance.transform.position; 
        startRot = MainCameraMover.instance.transform.rotation; 
        PlayerData.instace.cameraDecoupled = true;
        PlayerData.instace.canMove = false;
        isLerping = true; 
        updating = true;
        
        // The other seat is only stopped, not exited, so the camera is not recoupled and stays
        // decoupled for this seat.
        if(PlayerData.isInSeat && PlayerData.CurrentSeat != this)
            PlayerData.CurrentSeat.ForceExitSeat();
        PlayerData.CurrentSeat = this;
    }

    [Button("Exit Seat", EButtonEnableMode.Playmode)]
    public void ExitSeat()
    {
        if(disableInteract) PlayerData.instace.canInteract = true;
        
        // This gives a two-step exit. The first call only starts ExitLerp and returns. ExitLerp
        // calls ExitSeat again when done, and exitLerped then skips this block. canInteract is
        // restored on the first call.
        if (exitPos != null && !exitLerped) // this is so we can set the exit so it can lerp back to the exit position.
        {
            startPos = MainCameraMover.instance.transform.position;
            startRot = MainCameraMover.instance.transform.rotation;
            timer = 0;
            exitLerped = true;
            return;
        }
        
        
        var lookDir = MainCameraMover.instance.transform.forward;
        // Recoupling uses the camera's current forward, so the player keeps facing where they
        // looked.
        MainCameraMover.instance.RecoupleAndTeleportPlayer(lookDir, true);
        updating = false; //we just do this so the camera stops couple rotating and teleporting the player, which we do when we recouple.
        PlayerData.instace.canMove = true;
        exitLerped = false; //confirms the player has finished the exit lerp, or no exit lerp is set.
        
        if (PlayerData.isInSeat && PlayerData.CurrentSeat == this)
        {
            PlayerData.CurrentSeat = null;
        }
    }

    public void ForceExitSeat()
    {
        // Only per-frame updates stop here. Movement and camera coupling are left alone for the
        // seat that takes over.
        updating = false;
        exitLerped = false;
    }
    
    #endregion

    #region Gravity
    private Quaternion GetGravityAlignedRotation(Quaternion originalRotation)
    {
        // This keeps the forward direction and replaces up with the opposite of the player's
        // gravity.
        if (!RespectPlayerGravity)
            return originalRotation;

        // Get the forward direction from the original rotation
        Vector3 forward = originalRotation * Vector3.forward;

        // Get the current gravity direction
        Vector3 up = -PlayerController.Instance.Gravity.normalized;

        // Create a new rotation that aligns forward with the seat's forward
        // and up with the gravity direction
        return Quaternion.LookRotation(forward, up);
    }
    #endregion
    #region Logic
    
    public void SetExitPos(Transform newExitPos)
    {
        exitPos = newExitPos;
    }
    //Logic for lerping to seat
    private void Update()
    {
        if (!updating) return;
        // Update and LateUpdate mirror each other; exactly one of them runs per seat, chosen by
        // useLateUpdate.
        if (useLateUpdate) return;
        if (exitLerped)
        {
            ExitLerp();
            return;
        }
        LerpLogic();
    }

    private void LateUpdate()
    {
        if (!updating) return;
        if (!useLateUpdate) return;
        if (exitLerped)
        {
            ExitLerp();
            return;
        }
        LerpLogic();
    }

    //Used for exiting the seat and lerping to any exit pos
    private void ExitLerp()
    {
        timer += Time.deltaTime;
        var finalRot = GetGravityAlignedRotation(exitPos.rotation);
        // Clamp01 keeps the curve sampled within 0..1. timeToExit is read only when
        // useDifferentTimeToExit is set.
        var t = useDifferentTimeToExit ? curve.Evaluate(Mathf.Clamp01(timer / timeToExit)) : curve.Evaluate(Mathf.Clamp01(timer / timeToSit));
        MainCameraMover.instance.transform.position = Vector3.Lerp(startPos, exitPos.position, t);
        MainCameraMover.instance.transform.rotation = Quaternion.Slerp(startRot, finalRot, t);
        // The exit ends only once the curve value reaches 1, so the curve has to end at 1 or
        // above.
        if (t>=1) ExitSeat();
    }
    
    //Used for lerping into the seat and maintaining the seats camera position and view constraints
    private void LerpLogic()
    {
        if (isLerping)
        {
            timer += Time.deltaTime;
            var t = curve.Evaluate(Mathf.Clamp01(timer / timeToSit));
            var finalRot = GetGravityAlignedRotation(transform.rotation);
            MainCameraMover.instance.transform.position = Vector3.Lerp(startPos, pos, t);
            MainCameraMover.instance.transform.rotation = Quaternion.Slerp(startRot, finalRot, t);
        
            // The same rule applies here: entering finishes only when the curve value reaches 1.
            if (t>=1)
            {
                //Cache for when we use this normally.
                baseGravityAlignedRotation = finalRot;
                
                // Without gravity alignment, the camera mover's own forward is set to the seat's,
                // so mouse look starts from it.
                if(!RespectPlayerGravity) MainCameraMover.instance.SetCameraForward(transform.forward);
                isLerping = false;
            }
            else
                return;
        }

        //Normal camera behavior while in seat
        MainCameraMover.instance.transform.position = pos;
        
        // This is recomputed every frame so a gravity change while seated takes effect.
        if(RespectPlayerGravity)
            baseGravityAlignedRotation = GetGravityAlignedRotation(transform.rotation);
        
        if (!allowCameraMovement)
        {
            if(RespectPlayerGravity)
                MainCameraMover.instance.transform.rotation = baseGravityAlignedRotation;
        }
        else
        {
            if(RespectPlayerGravity)
                MainCameraMover.instance.transform.rotation = baseGravityAlignedRotation;
            
            //Allow the player to look around while seated, but within the seat's constraints
            MainCameraMover.instance.ForceHandleMouseLook(useCustomClamp ? verticalClamp : 89.9f, useCustomClamp ? horizontalclamp : 89.9f, transform.forward, transform);
        }
        
        // Keeps the player's body at the seat point each frame while the camera is decoupled.
        PlayerController.Instance.TeleportToPointInstant(pos);
    }
    #endregion
    #endregion
}
