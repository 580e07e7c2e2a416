/*
 * Shifts the player's gravity between four preset directions and keeps a water pivot and listed
 * objects rotated so their up axis points away from gravity. ChangeUboatGravity goes through
 * SetGravity to a coroutine that eases gravity and rotation over timeToShiftGravity seconds.
 * ShiftInstant applies the result in one step and stops any running shift. Between shifts, Update
 * tilts the same objects around baseRotation when bobbing is allowed, with isGravityChanging and
 * canBob coordinating the two.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class UboatGravityController : MonoBehaviour
{ 
    [SerializeField] private float timeToShiftGravity = 5.0f;
    [SerializeField] private AnimationCurve gravityShiftCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [Header("Shake settings")]
    [SerializeField] PerlinShake.Params rotateShakeParam;

    [SerializeField] private bool shiftOnStart;
    [SerializeField, ShowIf("shiftOnStart")] private UboatGravityType startingGraivtyType;

    [SerializeField] private List<GameObject> otherObjectsToRotate;
    [SerializeField] private GameObject waterPivot;

    [Header("Water Bobbing Settings")]
    [SerializeField] private bool useBobbing;
    [SerializeField, ReadOnly] UboatGravityType currentGravityType;
    [InfoBox("If the water is bobbing", EInfoBoxType.Normal)]
    [SerializeField, ReadOnly] private bool canBob;
    [SerializeField] private float bobTiltDegrees = 2.0f;
    [SerializeField] private float bobSpeed = 1.0f;
    [SerializeField] private float shiftDuration;
    
    /// <summary>
    /// The player controller gets these vectors as given, each about 32 long; left is sqrt(9.34² +
    /// 30.6²) ≈ 32.0, tilted about 17° from straight down. Physics.gravity receives only their
    /// direction, scaled to 9.81.
    /// </summary>
    Vector3 middleGravity = new Vector3(0.0f, -32.0f, 0f);
    Vector3 leftGravity = new Vector3(9.34f, -30.6f, 0f);
    Vector3 rightGravity = new Vector3(-9.34f, -30.6f, 0f);
    Vector3 upsidedownGravity = new Vector3(0.0f, 0, 32.0f);
    Vector3 finalGravity = new Vector3(0.0f, -32.0f, 0f);

    [Header("Final sequence")]
    [SerializeField] private AnimationCurve finalGravityShiftCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    private Coroutine gravityCoroutine;
    private bool isGravityChanging = false;

    private float bobTimer;
    private Quaternion baseRotation = Quaternion.identity;

    

    /// <summary>
    /// These parameterless wrappers let the enum-based methods be hooked to UnityEvent callbacks.
    /// </summary>
    public void ChangeUboatGraivtyMiddle()
    {
        ChangeUboatGravity(UboatGravityType.middle);
    }

    public void ChangeUboatGraivtyLeft()
    {
        ChangeUboatGravity(UboatGravityType.left);
    }

    public void ChangeUboatGraivtyRight()
    {
        ChangeUboatGravity(UboatGravityType.right);
    }

    public void ChangeUboatGraivtyUpsidedown()
    {
        ChangeUboatGravity(UboatGravityType.upsidedown);
    }

    public void ShiftInstantMiddle()
    {
        ShiftInstant(UboatGravityType.middle);
    }

    public void ShiftInstantLeft()
    {
        ShiftInstant(UboatGravityType.left);        
    }

    public void ShiftInstantRight()
    {
        ShiftInstant(UboatGravityType.right);
    }

    public void ShiftInstantUpsidedown()
    {
        ShiftInstant(UboatGravityType.upsidedown);
    }

    public void EnableBobbing()
    {
        canBob = true;
    }

    public void DisableBobbing()
    {
        canBob = false;
    }

    public void SetBobTiltDegrees(float degrees)
    {
        bobTiltDegrees = degrees;
    }

    public void SetBobSpeed(float speed)
    {
        bobSpeed = speed;
    }

    void Start()
    {
        if (shiftOnStart)
        {
            ChangeUboatGravity(startingGraivtyType);
        }
        else
        {
            // Without a start shift, the pivot's placed rotation becomes the pose that bobbing
            // swings around.
            baseRotation = waterPivot.transform.rotation;
        }
    }

    void Update()
    {
        if(canBob && !isGravityChanging)
        {
            Bob();
        }
    }

    void Bob()
    {
        bobTimer += Time.deltaTime * bobSpeed;
        // The tilt is a sine around the local Z axis of baseRotation. With bobSpeed 1 and
        // bobTiltDegrees 2, it swings ±2° once every 2π ≈ 6.3 s.
        float tiltAngle = Mathf.Sin(bobTimer) * bobTiltDegrees; 
        Quaternion wobbleRotation = Quaternion.Euler(new Vector3(0, 0, tiltAngle));
        Quaternion finalRotation = baseRotation * wobbleRotation;

        waterPivot.transform.rotation = finalRotation;

        foreach (GameObject obj in otherObjectsToRotate)
        {
            if (obj != null)
            {
                obj.transform.rotation = finalRotation;
            }
        }
    }

    public void ChangeUboatGravity(UboatGravityType newGravity)
    {
        switch(newGravity)
        {
            case UboatGravityType.middle:
                Debug.Log("Changing to middle gravity");
                currentGravityType = UboatGravityType.middle;
                SetGravity(middleGravity);
                break;
            case UboatGravityType.left:
                Debug.Log("Changing to left gravity");
                currentGravityType = UboatGravityType.left;
                SetGravity(leftGravity);
                break;
            case UboatGravityType.right:
                Debug.Log("Changing to right gravity");
                currentGravityType = UboatGravityType.right;
                SetGravity(rightGravity);
                break;
            case UboatGravityType.upsidedown:
                Debug.Log("Changing to upsidedown gravity");
                currentGravityType = UboatGravityType.upsidedown;
                SetGravity(upsidedownGravity);
                break;
            // Any other enum value only logs an error and leaves gravity unchanged.
            default:
                Debug.LogError("Invalid UboatGravityType! " + this);
                break;
        }
    }

    public void ShiftInstant(UboatGravityType newGravity)
    {
        // Stopping the coroutine skips its own clean-up, so isGravityChanging is cleared here to
        // let bobbing resume.
        if (gravityCoroutine != null) 
        {
            StopCoroutine(gravityCoroutine);
            isGravityChanging = false;
        }

        if(useBobbing) 
        {
            canBob = true;
        }

        Vector3 newGravityVector;

        switch (newGravity)
        {
            case UboatGravityType.middle:
                Debug.Log("Instant shift to middle gravity");
                currentGravityType = UboatGravityType.middle;
                newGravityVector = middleGravity;
                break;

            case UboatGravityType.left:
                Debug.Log("Instant shift to left gravity");
                currentGravityType = UboatGravityType.left;
                newGravityVector = leftGravity;
                break;

            case UboatGravityType.right:
                Debug.Log("Instant shift to right gravity");
                currentGravityType = UboatGravityType.right;
                newGravityVector = rightGravity;
                break;

            case UboatGravityType.upsidedown:
                Debug.Log("Instant shift to to upsidedown gravity");
                currentGravityType = UboatGravityType.upsidedown;
                newGravityVector = upsidedownGravity;
                break;

            default:
                Debug.LogError("Invalid UboatGravityType! " + this);
                return;
        }

        PlayerController.Instance.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;
        
        PlayerData.instace.playerController.Gravity = newGravityVector;
        Physics.gravity = newGravityVector.normalized * 9.81f;

        // The sky is opposite to gravity, and FromToRotation turns world up onto it, so middle
        // gravity gives the identity rotation.
        Vector3 SkyDirection = -newGravityVector.normalized;
        Quaternion finalRotation = Quaternion.FromToRotation(Vector3.up, SkyDirection);

        baseRotation = finalRotation;
        waterPivot.transform.rotation = finalRotation;

        foreach (GameObject obj in otherObjectsToRotate)
        {
            if (obj != null)
            {
                obj.transform.rotation = finalRotation;
            }
        }
    }

    public void SetGravity(Vector3 newGravity)
    {
        PlayerController.Instance.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;
        // Bobbing is held off during the shift. GravityTransitionRoutine turns it back on at the
        // end only if useBobbing is set.
        canBob = false;
        // Stop any current gravity transition and start a new one
        if (gravityCoroutine != null)
        {
            // The new routine starts from the pivot's current rotation and the player's
            // UnscaledGravity rather than from a preset.
            StopCoroutine(gravityCoroutine);
        }
        gravityCoroutine = StartCoroutine(GravityTransitionRoutine(newGravity));
    }

    private IEnumerator GravityTransitionRoutine(Vector3 targetGravity)
    {
        isGravityChanging = true;

        PlayerController player = PlayerData.instace.playerController;
        Vector3 initialGravity = player.UnscaledGravity;
        Quaternion initialRotation = waterPivot.transform.rotation;

        Vector3 SkyDirection = -targetGravity.normalized;
        Quaternion targetRotation = Quaternion.FromToRotation(Vector3.up, SkyDirection);
        
        float timeElapsed = 0.0f;

        while (timeElapsed < timeToShiftGravity)
        {
            // t is taken before timeElapsed advances, so the first frame applies the curve at 0.
            // The assignments after the loop snap to the exact target, and a duration of zero or
            // less skips the loop and shifts at once.
            float t = timeElapsed / timeToShiftGravity;
            float curveValue = gravityShiftCurve.Evaluate(t);

            // Gravity is blended as a vector, not by angle, so its length dips mid-way. At curve
            // value 0.5 between left and right, it is (0, -30.6, 0), while Physics.gravity is
            // still renormalised to 9.81.
            Vector3 interpolatedGravity = Vector3.Lerp(initialGravity, targetGravity, curveValue);
            player.Gravity = interpolatedGravity;
            Physics.gravity = interpolatedGravity.normalized * 9.81f;

            Quaternion interpolatedRotation = Quaternion.Slerp(initialRotation, targetRotation, curveValue);
            baseRotation = interpolatedRotation;
            waterPivot.transform.rotation = interpolatedRotation;
            foreach (GameObject obj in otherObjectsToRotate)
            {
                if (obj != null)
                {
                    obj.transform.rotation = interpolatedRotation;
                }
            }

            timeElapsed += Time.deltaTime;
            yield return null;
        }

        player.Gravity = targetGravity;
        Physics.gravity = targetGravity.normalized * 9.81f;
        baseRotation = targetRotation;
        waterPivot.transform.rotation = targetRotation;

        foreach (GameObject obj in otherObjectsToRotate)
        {
            if (obj != null)
            {
                obj.transform.rotation = targetRotation;
            }
        }

        isGravityChanging = false;

        if(useBobbing) 
        {
            canBob = true;
        }
    }

    public void UboatShake()
    {
        // Starts a camera shake built from rotateShakeParam.
        CameraShaker.Shake(new  PerlinShake(rotateShakeParam));
    }
    
    public void FinalTurn()
    {
        
        // The curve and duration are replaced for good, so any later ChangeUboatGravity call uses
        // them too.
        gravityShiftCurve = finalGravityShiftCurve;
        timeToShiftGravity = shiftDuration;
        // This coroutine is not stored in gravityCoroutine, so SetGravity and ShiftInstant do not
        // stop it. With shiftDuration left at 0, the loop is skipped and the final gravity applies
        // at once.
        StartCoroutine(GravityTransitionRoutine(finalGravity));
        
    }
}
