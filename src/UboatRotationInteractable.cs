using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A held lever that turns around its local X axis to follow the point where the camera's forward
/// ray crosses the lever's rotation plane. Zone hover events fire while it is held, and OnActivate
/// and OnDeactivate fire only on release.
/// </summary>
public class UboatRotationInteractable : HoldInteractable
{
    [System.Serializable]
    public class LeverZone
    {
        public string label;
        /// <summary>
        /// x is the lower bound and y the upper, in signed degrees. This is the same -180..180
        /// space as the lever angle after it is unwrapped.
        /// </summary>
        [AllowNesting, MinMaxSlider(-180f, 180f)]
        public Vector2 rotationClamp;
        public UnityEvent OnActivate;
        public UnityEvent OnDeactivate;
        public UnityEvent OnHover;
        public Material emissionMat;
        public Color zoneColor = Color.green;
    }

    [SerializeField]
    private float rotationSpeed = 5f;

    [SerializeField] private float minRotationX = -135f;
    [SerializeField] private float maxRotationX = 135f;
    
    /// <summary>
    /// Zones are tested in array order and the first match wins. Where ranges overlap or share an
    /// edge, the earlier zone takes the angle.
    /// </summary>
    public LeverZone[] zones;
    
    [SerializeField] private GameObject rotatingObject;
    [SerializeField] private Renderer emissionRenderer;

    [SerializeField] private bool setDefaultState;
    [SerializeField, ShowIf("setDefaultState")] private float defaultRotation;
    /// <summary>
    /// Start reads zones[defaultIndex] directly, so this must be a valid index whenever
    /// setDefaultState is on.
    /// </summary>
    [SerializeField, ShowIf("setDefaultState"), ElementDropdown(nameof(zones))] private int defaultIndex;
    [SerializeField, ShowIf("setDefaultState")] private bool triggerDefaultStateEvent;
    private Vector3 initialRotation;
    

    private void Start()
    {
        if (rotatingObject != null)
        {
            
            initialRotation = rotatingObject.transform.localEulerAngles;
        }
        // Taken before any zone material is assigned, so CheckZones has a material to fall back to
        // when no zone matches.
        defaultEmissionMat = emissionRenderer.material;
        
        //Cache the projected xy plane in world space
        Vector3 rotationAxisWorld = rotatingObject.transform.TransformDirection(Vector3.right);
        
        Vector3 objectUpWorld = rotatingObject.transform.TransformDirection(Vector3.up);

        // This is the zero-degree reference for the drag angle: the object's up, flattened onto
        // the plane across the rotation axis. It is taken before the default rotation below is
        // applied, so it reflects the scene pose.
        projectedUp = Vector3.ProjectOnPlane(objectUpWorld, rotationAxisWorld).normalized;
        if (!setDefaultState)
        {
            // Angle 0 with no hover or activate events, so only the emission material for the zone
            // containing 0 is set.
            CheckZones(0, false);
        }
        else
        {
            // This sets the material and optional OnActivate directly instead of going through
            // CheckZones, so currentZone is only set here when OnActivate fires.
            LeverZone newZone = zones[defaultIndex];
    
            if (emissionRenderer != null && defaultEmissionMat != null)
            {
                if (newZone != null && newZone.emissionMat != null)
                {
                    emissionRenderer.material = newZone.emissionMat;
                }
                else
                {
                    emissionRenderer.material = defaultEmissionMat;
                }
            }

            if (triggerDefaultStateEvent)
            {
                // Invoke the new zone's OnActivate event.
                newZone.OnActivate?.Invoke();
                currentZone = newZone;
            }
        }

        if (setDefaultState)
        {
            
            // Y and Z are forced to 0 here, while dragging keeps the Y and Z it started with.
            rotatingObject.transform.localEulerAngles = new Vector3(defaultRotation, 0, 0);
            initialRotation = new Vector3(defaultRotation, 0, 0);
        }

        lastFinalAngle = initialRotation.x > 180f ? initialRotation.x - 360f : initialRotation.x;
    }

    private Material defaultEmissionMat;

    private float lastFinalAngle;
    public override void HoldingInteractUpdate()
    {
        if (rotatingObject == null || MainCameraMover.instance.getCamera == null)
            return;

        //Ray-plane intersection
        Vector3 rotationAxis = rotatingObject.transform.TransformDirection(Vector3.right);
        Vector3 planePoint = rotatingObject.transform.position;
        Vector3 planeNormal = rotationAxis;
        Vector3 rayOrigin = MainCameraMover.instance.getCamera.transform.position;
        Vector3 rayDirection = MainCameraMover.instance.getCamera.transform.forward;

        float denom = Vector3.Dot(planeNormal, rayDirection);
        // A ray almost parallel to the plane gives a huge or unstable t, so the frame is skipped
        // and the lever keeps its angle.
        if (Mathf.Abs(denom) < 0.0001f)
            return; // No good intersection.

        float numer = Vector3.Dot(planePoint - rayOrigin, planeNormal);
        float t = numer / denom;
        // A hit behind the camera would pull the lever the opposite way to where the player is
        // looking.
        if (t < 0)
            return; // Intersection is behind the camera.

        Vector3 intersectionPoint = rayOrigin + rayDirection * t;

        //Project onto rotating plane
        Vector3 currentDirection = (intersectionPoint - rotatingObject.transform.position);
        Vector3 currentDirectionInPlane = Vector3.ProjectOnPlane(currentDirection, rotationAxis).normalized;

        //Compute rotation
        float angle = Vector3.SignedAngle(projectedUp, currentDirectionInPlane, rotationAxis); //-180 to 180 degres

        //Update rotation
        Vector3 newEuler = initialRotation; //starting Y and Z are kept
        float currentAngle = lastFinalAngle;
        // The tracked angle is kept signed. Any value above 180, for example 350, becomes -10 so
        // it can be compared against the signed target.
        if (currentAngle > 180f)
            currentAngle -= 360f;

        float targetAngle = Mathf.Clamp(angle, minRotationX, maxRotationX);

        float finalAngle = GetSafeConstrainedRotation(currentAngle, targetAngle);
        
        newEuler.x = finalAngle;
        rotatingObject.transform.localEulerAngles = newEuler;
        // Hover only; activation is committed in EndInteract from lastFinalAngle.
        CheckZones(finalAngle, triggerHoverEvents: true);

        lastFinalAngle = finalAngle;
    }


    /// <param name="currentAngle">Last angle, lerped from</param>
    /// <param name="targetAngle">Target angle that is continuously updated</param>
    private float GetSafeConstrainedRotation(float currentAngle, float targetAngle)
    {
        currentAngle = Mathf.Clamp(currentAngle, minRotationX, maxRotationX);
        targetAngle = Mathf.Clamp(targetAngle, minRotationX, maxRotationX);

        // The lever moves Time.deltaTime * rotationSpeed of the remaining gap each frame. With
        // speed 5 at 60 fps that is about 8% per frame. Within 1 degree it snaps to the target to
        // cut off the slow tail. Lerp clamps its factor to 1, so frames of 0.2 s or longer at
        // speed 5 jump straight to the target.
        if (Mathf.Abs(targetAngle - currentAngle) > 1f)
        {
            return Mathf.Lerp(currentAngle, targetAngle, Time.deltaTime * rotationSpeed);
        }
        else
        {
            return targetAngle;
        }

    }

    // Cache the projected xy plane in world space
    private Vector3 projectedUp;

    /// <summary>
    /// currentZone is the last activated zone; hoveredZone is the last zone that fired OnHover.
    /// </summary>
    private LeverZone currentZone;
    private LeverZone hoveredZone;
    
    private void CheckZones(float currentAngle, bool triggerActivateEvents = false, bool triggerHoverEvents = false)
    {
        // Determine which zone the currentAngle belongs to (if any).
        LeverZone newZone = null;
        foreach (LeverZone zone in zones)
        {
            if (IsAngleInRange(currentAngle, zone.rotationClamp.x, zone.rotationClamp.y))
            {
                newZone = zone;
                break;
            }
        }

        // Update the emission renderer's material.
        if (emissionRenderer != null && defaultEmissionMat != null)
        {
            if (newZone != null && newZone.emissionMat != null)
            {
                emissionRenderer.material = newZone.emissionMat;
            }
            else
            {
                emissionRenderer.material = defaultEmissionMat;
            }
        }

        // OnHover fires once when the lever enters a zone. Passing through an angle with no zone
        // resets hoveredZone to null, so re-entering the same zone fires OnHover again.
        if (triggerHoverEvents == true && newZone != hoveredZone)
        {
            hoveredZone = newZone;
            if (newZone != null)
            {
                newZone.OnHover?.Invoke();
            }
        }

        // The old zone is deactivated before the new one activates, and nothing fires if the zone
        // did not change.
        if (triggerActivateEvents == true && newZone != currentZone)
        {
            LeverZone oldZone = currentZone;
            currentZone = newZone;

            // Invoke the old zone's OnDeactivate event.
            if (oldZone != null)
            {
                oldZone.OnDeactivate?.Invoke();
            }

            // Invoke the new zone's OnActivate event.
            if (newZone != null)
            {
                newZone.OnActivate?.Invoke();
            }
        }
    }

    /// <summary>
    /// Returns true if minAngle <= angle <= maxAngle.
    /// </summary>
    private bool IsAngleInRange(float angle, float minAngle, float maxAngle)
    {
        // Both ends are inclusive.
        return angle <= maxAngle && angle >= minAngle;
    }

    public override void StartInteract()
    {
        // Cleared so the zone under the lever fires OnHover at the start of every hold.
        hoveredZone = null;
    }

    protected override void EndInteract()
    {
        // The release commits the zone from the last angle reached while held.
        CheckZones(lastFinalAngle, triggerActivateEvents: true);
        hoveredZone = null;
    }
}
