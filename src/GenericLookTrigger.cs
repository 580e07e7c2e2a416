/*
 * Fires events when the main camera's object, while inside this trigger volume, sees a target
 * collider. The target's bounds must lie in the camera frustum and, unless line of sight is
 * ignored, a raycast must reach at least one of nine sample points. Start caches the camera and
 * builds the raycast mask. OnTriggerStay then runs the checks each physics step and accumulates a
 * dwell timer before marking the look. OnPlayerLook and OnPlayerLookAway apply the trigger-once
 * and cooldown rules, and OnTriggerExit ends a look when the camera object leaves.
 */
using NaughtyAttributes;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class GenericLookTrigger : MonoBehaviour
{

    [Header("Settings")]
    [SerializeField]
    private bool canLook = true;
    [Header("Events")]
    public UnityEvent onLook;
    public UnityEvent onLookAway;
    public UnityEvent onLookToggle;
    public UnityEvent onLookStay;

    [SerializeField]
    private GameObject targetObject; // The object whose collider will be checked  
    [InfoBox("Choose which layers RayCast should ignore (IgnoreMainCam is automatically on)")]
    [SerializeField]
    private LayerMask exclusionLayers; // Layers to exclude

    /// <summary>
    /// With shouldTriggerOnce set, triggerOnceMode picks whether look and look-away share one flag
    /// or each get their own.
    /// </summary>
    [SerializeField] private bool shouldTriggerOnce;
    [SerializeField] private TriggerOnceMode triggerOnceMode;

    [SerializeField] private bool ignoreIfInRange;
    [SerializeField] private bool requireStigmata;
    /// <summary>
    /// Seconds of continuous qualifying view needed before the look counts; any failed check resets
    /// the count.
    /// </summary>
    [SerializeField]
    private float requiredTime;

    [SerializeField] private bool ignoreLineOfSight;

    [ShowIf(nameof(ignoreIfInRange))]
    [SerializeField]
    private float radius;

    [Header("Cooldown")]
    [SerializeField] private bool hasCooldown;
    [ShowIf(nameof(hasCooldown))]
    [SerializeField]
    private float cooldown;


    [Header("State")]
    private LayerMask detectionLayer; // Combined mask of all detectable layers  
    private Camera mainCamera;
    private bool isBeingLookedAt = false;
    private bool hasTriggeredOnce = false; // Tracks if the Look event was triggered
    private bool hasTriggeredLookOnce = false;
    private bool hasTriggeredLookAwayOnce = false;
    /// <summary>
    /// Set by CooldownRoutine; while it is true, both look and look-away are swallowed.
    /// </summary>
    private bool cooldownActive = false;

    private float timer;
    void Start()
    {
        // Requires MainCameraMover.instance to exist when Start runs.
        mainCamera = MainCameraMover.instance.getCamera;
        if (mainCamera == null)
        {
            Debug.LogWarning("Main Camera not found", this.gameObject);
        }
        if (targetObject == null)
        {
            Debug.LogError("LookTrigger Target Object not assigned on: " + gameObject.name, gameObject);
        }
        else if (targetObject.GetComponent<Collider>() == null)
        {
            Debug.LogError("LookTrigger Target Object does not have a Collider", gameObject);
        }

        detectionLayer = CalculateDetectionLayer();
    }

    private LayerMask CalculateDetectionLayer()
    {
        // Example: with IgnoreMainCam on layer 8 and exclusionLayers holding layer 9, the mask is
        // every layer except 8 and 9. If the layer name is missing, only the exclusions are
        // removed.
        int mainCameraLayer = LayerMask.NameToLayer("IgnoreMainCam");
        if (mainCameraLayer >= 0)
        {
            // Remove main camera layer and apply exclusion
            return ~(1 << mainCameraLayer) & ~exclusionLayers.value;
        }
        return ~exclusionLayers.value;
    }

    void OnTriggerStay(Collider other)
    {
        if (!canLook)
            return;

        // Only the object on MainCameraMover.instance counts as the viewer; other colliders in the
        // volume are ignored.
        if (other.gameObject != MainCameraMover.instance.gameObject) return;

        //Check if in radius bool (if on) else ignore
        if (ignoreIfInRange && IsPlayerWithinRadius())
        {
            // Being within radius returns without touching the timer or the look state, so a look
            // in progress is neither advanced nor ended here.
            return;
        }
        //ignore if raycast fails (collider)
        if (IsInCameraView() && (ignoreLineOfSight || IsUnobstructed()))
        {
            // The else-if binds to the inner if. Without the stigmata viewmodel the timer resets;
            // with it, the timer still resets unless its animation index is 1.
            if(requireStigmata)
                if (!GrabsiumViewmodelController.Instance.HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_Stigmata)))
                {
                    timer = 0;
                    return;
                }
                else if(!IsStigmataInIdleState())
                {
                    timer = 0;
                    return;
                }
            // Example: requiredTime 1 at a fixed step of 0.02 s takes about 50 qualifying steps,
            // while requiredTime 0 passes on the first step.
            if (requiredTime > timer) //if it didnt pass the seconds amount yet, return
            {
                timer += Time.deltaTime; return;
            }
            
            // isBeingLookedAt flips before OnPlayerLook's cooldown check. A look that begins
            // during cooldown therefore fires nothing and stays marked until a look-away.
            if (!isBeingLookedAt)
            {
                isBeingLookedAt = true; OnPlayerLook(); 
            }
            // Fires on every step while the look is held, with no cooldown or once check.
            onLookStay?.Invoke();
        }
        else
        {
            // Leaving view resets the dwell timer, so requiredTime must be met again on the next
            // look.
            timer = 0;
            if (isBeingLookedAt)
            {
                isBeingLookedAt = false; OnPlayerLookAway();
            }
            
        }
    }
    private bool IsStigmataInIdleState()
    {
        var stigmatapierce = GrabsiumViewmodelController.Instance.GetActiveViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_Stigmata));

        if (stigmatapierce == null)
        {
            return false;
        }

        // Index 1 is what counts as idle here; a missing active viewmodel counts as not idle.
        return stigmatapierce.currentAnimationIndex == 1;
    }
    void OnTriggerExit(Collider other)
    {
        if (!canLook)
            return;
        // Ends a held look when the camera object leaves the volume, since OnTriggerStay stops
        // running for it.
        if (other.gameObject == mainCamera.gameObject && isBeingLookedAt)
        {
            isBeingLookedAt = false;
            OnPlayerLookAway();
        }
    }

    private IEnumerator CooldownRoutine()
    {
        cooldownActive = true;
        // WaitForSeconds uses scaled time, so the cooldown stretches when time scale drops.
        yield return new WaitForSeconds(cooldown);
        cooldownActive = false;
    }

    private void OnDisable()
    {
        // Disabling stops the cooldown coroutine, so its flag would otherwise never clear.
        cooldownActive = false;
    }
    private bool IsInCameraView()
    {
        if (targetObject == null)
        {
            return false;
        }

        // Tests the collider's world AABB against the frustum, so a partly visible box counts as
        // in view.
        var planes = GeometryUtility.CalculateFrustumPlanes(mainCamera);
        var collider = targetObject.GetComponent<Collider>();
        return GeometryUtility.TestPlanesAABB(planes, collider.bounds);
    }

    private bool IsPlayerWithinRadius()
    {
        if (targetObject == null || mainCamera == null)
        {
            return false;
        }

        Vector3 playerPosition = mainCamera.transform.position;
        Vector3 targetPosition = targetObject.transform.position;
        float distance = Vector3.Distance(playerPosition, targetPosition);

        // Distance runs from the camera position to the target's pivot, not to its collider
        // surface.
        return distance <= radius;
    }
    private bool IsUnobstructed()
    {
        if (targetObject == null)
        {
            return false;
        }

        Collider objectCollider = targetObject.GetComponent<Collider>();
        if (objectCollider == null)
        {
            return false;
        }

        // Multiple validation points (corners + center + midpoints)
        Vector3[] validationPoints = new Vector3[]
        {
            objectCollider.bounds.center,
            objectCollider.bounds.min,
            objectCollider.bounds.max,
            objectCollider.bounds.center + new Vector3(objectCollider.bounds.extents.x, 0, 0),
            objectCollider.bounds.center - new Vector3(objectCollider.bounds.extents.x, 0, 0),
            objectCollider.bounds.center + new Vector3(0, objectCollider.bounds.extents.y, 0),
            objectCollider.bounds.center - new Vector3(0, objectCollider.bounds.extents.y, 0),
            objectCollider.bounds.center + new Vector3(0, 0, objectCollider.bounds.extents.z),
            objectCollider.bounds.center - new Vector3(0, 0, objectCollider.bounds.extents.z),
        };

        // The nine samples are the box center, its min and max corners, and the six face centers;
        // any one of them reaching the camera is enough.
        int visiblePoints = 0;

        foreach (Vector3 point in validationPoints)
        {
            Vector3 direction = (point - mainCamera.transform.position).normalized;
            float distance = Vector3.Distance(mainCamera.transform.position, point);

            // Each ray stops at its sample point. A hit counts only when the first collider struck
            // belongs to the target object itself, not to a child.
            if (Physics.Raycast(mainCamera.transform.position, direction, out RaycastHit hit, distance, detectionLayer))
            {
                if (hit.collider.gameObject == targetObject)
                {
                    visiblePoints++;
                }
            }
        }

        return visiblePoints > 0; // At least one corner/point is visible
    }

    private void OnPlayerLook()
    {
        if (cooldownActive)
        {
            return;
        }

        if (shouldTriggerOnce)
        {
            // In Both mode one flag is shared with OnPlayerLookAway, so whichever of look or
            // look-away comes first is the only event ever fired.
            if (triggerOnceMode == TriggerOnceMode.Both)
            {
                if (!hasTriggeredOnce)
                {
                    onLook?.Invoke();
                    hasTriggeredOnce = true;
                }
            }
            else if (triggerOnceMode == TriggerOnceMode.Separate)
            {
                if (!hasTriggeredLookOnce)
                {
                    onLook?.Invoke();
                    hasTriggeredLookOnce = true;
                }
            }
        }
        else
        {
            onLook?.Invoke();
            // onLookToggle fires only when shouldTriggerOnce is off.
            onLookToggle?.Invoke();
        }

        // The cooldown starts after every look that passes the cooldown check, even when a once
        // flag has already suppressed the event.
        if (hasCooldown)
        {
            StartCoroutine(CooldownRoutine());
        }
    }

    private void OnPlayerLookAway()
    {
        if (cooldownActive)
        {
            return;
        }

        if (shouldTriggerOnce)
        {
            if (triggerOnceMode == TriggerOnceMode.Both)
            {
                if (!hasTriggeredOnce)
                {
                    onLookAway?.Invoke();
                    hasTriggeredOnce = true;
                }
            }
            else if (triggerOnceMode == TriggerOnceMode.Separate)
            {
                if (!hasTriggeredLookAwayOnce)
                {
                    onLookAway?.Invoke();
                    hasTriggeredLookAwayOnce = true;
                }
            }
        }
        else
        {
            onLookAway?.Invoke();
        }

        if (hasCooldown)
        {
            StartCoroutine(CooldownRoutine());
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (ignoreIfInRange)
        {
            // Visualize the radius in play mode
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }

    /// <summary>
    /// Adds 5 to the target's local x and y scale on each call; for example, (1,1,1) becomes
    /// (6,6,1).
    /// </summary>
    public void IncreaseSize()
    {
        if (targetObject == null) return;


        Vector3 newScale = targetObject.transform.localScale;
        newScale.y += 5f;
        newScale.x += 5f;
        targetObject.transform.localScale = newScale;

    }
    public void HideObject()
    {
        if (targetObject == null) return;
 
            targetObject.SetActive(false);
    }

    public enum TriggerOnceMode
    {
        Both,
        Separate
    }

    public void setCanLook(bool canLook)
    {
        this.canLook = canLook;
        // Also re-reads the camera from MainCameraMover, so later frustum and raycast checks use
        // the current one.
        mainCamera = MainCameraMover.instance.getCamera;
    }
}
