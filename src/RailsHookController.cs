/*
 * Lets the player ride a hook along a rail. When the main camera enters this trigger, the camera
 * is eased onto the hook point and parented to it, and player movement is turned off. Each frame
 * after that, the view turns gradually toward the direction of travel within fixed look limits.
 * Release undoes this, teleporting the player below the last drop point and starting a cooldown;
 * DropPlayer calls it once the reported spline position reaches its end value. Static fields hold
 * the active hook and the cooldown time, so at most one hook is ridden at a time across all
 * instances.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;


[RequireComponent(typeof(Collider))]
public class RailsHookController : MonoBehaviour
{
    /// <summary>
    /// Set in Hook and cleared in Release only when it still refers to this instance; while it is
    /// non-null, every other hook refuses to attach.
    /// </summary>
    public static RailsHookController PlayerHook { get; private set; }

    #region Inspector

    [Header("Hook Settings")]
    [SerializeField] private Transform hookPoint;
    [Range(0, 0.5f), SerializeField] private float moveToHookTime = 0.1f;
    [SerializeField] private bool canLookAround;
    [SerializeField] private PerlinShake.Params hookShakeParams;
    [SerializeField] private float hookShakeMaxAmplitude = 1f;
    private PerlinShake hookShakeEffect;
    [SerializeField] private PerlinShake.Params dropShakeParams;
    
    [Header("PLAYER SETTINGS")]
    [SerializeField] private float maxHorizontalAngle = 15f;
    [SerializeField] private float maxVerticalAngle = 45f;
    [SerializeField, Range(0f, 0.9f)] private float lookAroundFactor = 0.1f;
    
    [Header("Drop Settings")]
    [Tooltip("How fast the player accelerates downward")]
    [SerializeField] private float dropGravityMultiplier = 1.5f;
    [SerializeField] private float dropShakeMaxAmplitude = 1f;
    
    [Header("Hook Cooldown")]
    [Tooltip("Seconds after release/drop during which the hook is disabled")]
    [SerializeField] private float hookCooldown = 1f;
    
    [Header("Events")]
    [SerializeField] private UnityEvent onHooked;
    [SerializeField] private UnityEvent onReleased;

	#endregion

	#region Runtime

	private static RailsHookController _currentHook;
    /// <summary>
    /// Shared by all hooks, so releasing one blocks every hook until the cooldown ends.
    /// </summary>
    private static float _nextHookTime = 0f;
    [HideInInspector] public bool isHooked;

    private Coroutine _moveRoutine;
    private Vector3 _splinePoint;
    private float _splineTangent;
    private Vector3 moveVelocity;
    private Quaternion initialCameraWorldRot; 
    private Vector3 currentForward;
    private bool canBeHooked = true;
    private PerlinShake dropShakeEffect;
	#endregion
	/// <summary>
	/// When set, the direction of travel comes from this spline data instead of frame-to-frame
	/// displacement, and GetNormalizedProgress reads it.
	/// </summary>
	[HideInInspector] public SplineMover.MovingObjectData myModData;

	private Vector3 dir, lastDir, lastPos;
    private float nextHookTime = 0;
    private MeshRenderer mesh;
    

    void Awake()
    {
        var col = GetComponent<Collider>();
        // Forced to a trigger so the camera passes through and OnTriggerEnter fires.
        col.isTrigger = true;
        mesh = GetComponent<MeshRenderer>();
    }

    void Update()
    {
        if (!isHooked) return;

        // The tangent is sampled at the fraction of the container's length already travelled; for
        // example, 25 of 100 units gives 0.25.
        if (myModData != null)
            dir = (myModData.container.EvaluateTangent(myModData.distanceTraveled / myModData.containerLength));
        else
            dir = transform.position - lastPos;

        // Normalizing a zero displacement yields the zero vector, which LookAround treats as no
        // turn.
        dir = dir.normalized;
        
        lastPos = transform.position;

        LookAround();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("MainCamera")) return;
        // Only colliders tagged MainCamera attach, and not during the shared cooldown or while any
        // hook holds the player.
        if (Time.time < _nextHookTime) return;
        if (PlayerHook != null) return;
        Hook();
    }

    private void Hook()
    {
        if (isHooked) return;
        if (PlayerHook != null)
        {
            Debug.Log("Cant hook, player is already hooked");
            return;
        }

        PlayerHook = this;
        isHooked = true;
        _currentHook = this;
        onHooked?.Invoke();
        ToggleMesh(false);

        // Movement is locked, the camera decoupled and head bob disabled for the ride; Release
        // turns all three back.
        PlayerData.instace.canMove = false;
        PlayerData.instace.cameraDecoupled = true;
        var headBob = MainCameraMover.instance.GetComponent<HeadBobingController>();
        if (headBob) headBob.enabled = false;

        // Capture the camera rotation relative to the hook point
        Quaternion worldRot = MainCameraMover.instance.transform.rotation;
        initialCameraWorldRot = Quaternion.Inverse(hookPoint.rotation) * worldRot;
        
        lastPos = transform.position;
        lastDir = hookPoint.forward;
        
        // The coroutine handle is kept so Release can stop the approach if the player is dropped
        // before the camera arrives.
        _moveRoutine = StartCoroutine(SmoothMoveToHook());
        hookShakeEffect = new PerlinShake(hookShakeParams, hookShakeMaxAmplitude);
        CameraShaker.Shake(hookShakeEffect);
        
    }

    private IEnumerator SmoothMoveToHook()
    {
        var camT = MainCameraMover.instance.transform;
        PlayerController.Instance.SetCameraForward(hookPoint.forward, true);
		
		// The loop stops within about 0.03 units (the square root of 0.001), measured after the
		// hook's latest movement is carried over. Because a fixed fraction is covered per frame,
		// the speed depends on frame rate.
		var prevHookPos = hookPoint.position;
		while ((camT.position - prevHookPos).sqrMagnitude > 0.001f)
        {
            // Carry the camera along with the hook's own movement so the gap keeps shrinking.
            camT.position += hookPoint.position - prevHookPos;
            prevHookPos = hookPoint.position;
            camT.position = Vector3.Slerp(
                camT.position,
                hookPoint.position,
                moveToHookTime
            );
            yield return null;
        }

        // Parenting makes the camera follow the hook from here on without per-frame copying;
        // Release unparents it.
        camT.SetParent(hookPoint);
        camT.position = hookPoint.position;
        
        lastPos = transform.position;
        lastDir = hookPoint.forward;
	}

    public void Release()
    {
        if (isHooked == false) return;
        onReleased?.Invoke();
        
        ToggleMesh(true);
        isHooked = false;
        nextHookTime = Time.time + hookCooldown;
        var camera = MainCameraMover.instance;
        var camT = camera.transform;

        if (_moveRoutine != null)
        {
            StopCoroutine(_moveRoutine);
            _moveRoutine = null;
        }

        // The camera is unparented before the teleport, so moving the player no longer drags it
        // along with the hook.
        camera.transform.SetParent(null);

        PlayerData.instace.canMove = true;
        PlayerData.instace.cameraDecoupled = false;
        // The player lands 1.84 units below the point last passed to DropPlayer.
        var fallPos = _splinePoint + Vector3.down * 1.84f;
        PlayerController.Instance.TeleportToPointInstant(fallPos);
        
        dropShakeEffect = new PerlinShake(dropShakeParams, dropShakeMaxAmplitude);
        CameraShaker.Shake(dropShakeEffect);

        var headBob = camera.GetComponent<HeadBobingController>();
        if (headBob) headBob.enabled = true;
        
        // Resets the hook point's local rotation so the next ride starts from its default
        // orientation.
        hookPoint.localRotation = Quaternion.identity;

        _nextHookTime = Time.time + hookCooldown;
        if (PlayerHook == this)
            PlayerHook = null;
    }

    /// <summary>
    /// Always records zonePoint as the drop point, but releases only once currPos has reached tEnd;
    /// for example, 0.98 against 1 keeps the player riding.
    /// </summary>
    public void DropPlayer(float currPos, float tEnd, Vector3 zonePoint)
    {	
        if (!isHooked) return;		
        _splinePoint = zonePoint;
        if (currPos >= tEnd)
        {
            Debug.Log($"Dropping player at {currPos} on spline");
            Release();
        }
	}

    public float GetNormalizedProgress()
    {
        if (myModData == null) return 0f;

        // Open splines clamp, so 1.25 becomes 1; closed splines keep only the fractional part, so
        // 1.25 becomes 0.25 and -0.25 becomes 0.75.
        float progress = myModData.distanceTraveled / myModData.containerLength;

        // If the spline is not closed, clamp to 0–1
        if (!myModData.container.Spline.Closed)
            return Mathf.Clamp01(progress);

        // If closed, loop the progress between 0 and 1
        return progress - Mathf.Floor(progress);
    }

    private void LookAround()
    {
        Vector3 newForward = MainCameraMover.instance.transform.forward;
        if (dir != Vector3.zero)
        {
            // newForward lies only a small fraction of the way from last frame's direction toward
            // this frame's, namely Time.deltaTime × lookAroundFactor: about 0.0017 at 60 fps with
            // 0.1.
            var rotation = Quaternion.Slerp(
                Quaternion.LookRotation(lastDir), 
                Quaternion.LookRotation(dir), 
                Time.deltaTime * lookAroundFactor
            );
            newForward = rotation * Vector3.forward;
        }

        // The angle limits and the computed forward are passed to the camera's mouse-look handling
        // every frame while hooked.
        MainCameraMover.instance.ForceHandleMouseLook(
            maxVerticalAngle,
            maxHorizontalAngle,
            newForward
        );
        lastDir = dir;
    }

    void ToggleMesh(bool active)
    {
        if (mesh == null) return;
        mesh.enabled = active;
    }

    void OnDrawGizmosSelected()
    {
        if (!isHooked) return;
        // Green when the hook is within 1 unit of the last drop point, red otherwise.
        Gizmos.color = Vector3.Distance(_splinePoint, gameObject.transform.position) <= 1f ? Color.green : Color.red;
        Gizmos.DrawLine(gameObject.transform.position, _splinePoint);
    }
}
