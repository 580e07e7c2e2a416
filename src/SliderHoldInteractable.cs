using UnityEngine;
using NaughtyAttributes;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// An interactable where the player can hold down on it and drag it across a defined direction. 
/// It is recommended the interactable should only be allowed to move on 1 axis.
/// It is up to the other scripts to make sure that this is implemented.
/// </summary>
public class SliderHoldInteractable : HoldInteractable
{
    /// <summary>
    /// Smoothing time in seconds for the Mathf.SmoothDamp that pulls sliderValue toward the
    /// pointed-at value. It only applies when useVelocity is on.
    /// </summary>
    [ShowIf("useVelocity")][SerializeField] private float dialVelocityInfluence = 0.1f;

    /// <summary>
    /// Smoothing time in seconds for the Mathf.SmoothDamp that pulls the dial output toward the
    /// snapped segment stop. It applies whether or not useVelocity is on.
    /// </summary>
    [ShowIf("useVelocity")][SerializeField] private float outputVelocityInfluence = 0.1f;

    [SerializeField] private int numberOfSegments = 5; // Default 5 segments, adjustable in inspector
    /// <summary>
    /// Starts at -1 so the first processed frame always counts as a crossing: it sets
    /// currentSliderSegment and plays a click.
    /// </summary>
    private int previousSegmentIndex = -1; // Track which segment the slider was in last frame
    [ReadOnly] public float sliderValue; // The overall progress from 0 (First Segment) to 1 (Last Segment).
    [ReadOnly] public float segmentSliderValue; // Progress within the current segment.
    [ReadOnly] public int currentSliderSegment; // The index of the segment the slider is currently in.
    
    [ReadOnly] public float sliderValueUsingVelocity; // Progress within the current segment using velocity.
    [SerializeField] private GameObject positionDial;
    [SerializeField] private Transform minPosition;
    [SerializeField] private Transform maxPosition;
    [SerializeField] private bool useVelocity;
    [SerializeField] private bool SpringBackAfterRelease;

    /// <summary>
    /// ShowIf refers to the methods below by name, so renaming them only breaks the inspector
    /// display.
    /// </summary>
    [ShowIf("HasMultipleSegments")][SerializeField] private AudioClip[] satisfyingClick;

    [ShowIf("HasSatisfyingClick")][SerializeField] private bool PitchScaledWithProgress;
    [SerializeField] private float OriginT;
    private float targetSliderValue;
    private float currentVelocity;
    private float initialDistance;
    private float velocityToSegment;

    private void Start()
    {
        currentVelocity = 0;
        sliderValue = OriginT;
        sliderValue = Mathf.Clamp01(sliderValue);
        sliderValueUsingVelocity = sliderValue;
        // The dial starts at the raw OriginT, not snapped to a segment stop.
        positionDial.transform.position = ValueToPosition(sliderValue);
    }

    public override void StartInteract()
    {
        Vector3 pos = PlayerData.instace.playerTransform.position;
        currentVelocity = 0f; // Reset velocity at interaction start

        initialDistance = Vector3.Distance(pos, transform.position);

        // Mouse sensitivity is halved while dragging; EndInteract restores it.
        PlayerData.instace.playerController.ForceMouseSensitivity(.5f);
        // Stops a running spring-back so it does not fight the drag for sliderValue.
        StopAllCoroutines();
    }

    public override void HoldingInteractUpdate()
    {
        ProcessLogic();
        if (IsInteractionCancelled())
        {
            // Cancels when the player looks too far away from the slider.
            forceCancel = true;
        }
    }
    
    public void ResetPosition()
    {
        // Restarting is safe because any previous spring-back is stopped first.
        StopAllCoroutines();
        targetSliderValue = OriginT;
        StartCoroutine(SpringBackCoroutine());
    }

    protected override void EndInteract()
    {
        PlayerData.instace.playerController.UpdateMouseSensitivity();
        if (SpringBackAfterRelease)
        {
            targetSliderValue = OriginT;
            StartCoroutine(SpringBackCoroutine());
        }
    }

    private System.Collections.IEnumerator SpringBackCoroutine()
    {
        float springVelocity = 0f;
        float springTime = 0.3f;

        // The loop ends on the raw sliderValue coming within 0.01 of OriginT, not on the dial
        // position.
        while (Mathf.Abs(sliderValue - OriginT) > 0.01f)
        {
            sliderValue = Mathf.SmoothDamp(sliderValue, OriginT, ref springVelocity, springTime);
            // Min keeps a value of exactly 1 in the last segment. With 5 segments, 1 * 5 = 5
            // becomes index 4.
            int newSegmentIndex = Mathf.Min(Mathf.FloorToInt(sliderValue * numberOfSegments), numberOfSegments - 1);
            
            // if its 0 its the first
            if (numberOfSegments <= 1) {
                segmentSliderValue = 0;
            } else {
                // Each segment maps to an evenly spaced stop, so the first is 0 and the last is 1.
                // With 5 segments, index 2 gives 2/4 = 0.5.
                segmentSliderValue = (float)newSegmentIndex / (numberOfSegments - 1);
            }

            sliderValueUsingVelocity = Mathf.SmoothDamp(sliderValueUsingVelocity, segmentSliderValue, ref velocityToSegment, outputVelocityInfluence, Mathf.Infinity, Time.deltaTime); // Smoothly clamp output within segment

            if (newSegmentIndex != previousSegmentIndex) {
                OnSegmentCrossed(newSegmentIndex);
                previousSegmentIndex = newSegmentIndex;
            }
            positionDial.transform.position = ValueToPosition(sliderValueUsingVelocity);
            yield return null;
        }
        // Snaps exactly once the 0.01 tolerance is reached.
        sliderValue = OriginT;

        int finalSegmentIndex = Mathf.Min(Mathf.FloorToInt(sliderValue * numberOfSegments), numberOfSegments - 1);
        
        // if its 0 its the first
        if (numberOfSegments <= 1) {
            segmentSliderValue = 0;
        } else {
            segmentSliderValue = (float)finalSegmentIndex / (numberOfSegments - 1);
        }

        // This final snap sets currentSliderSegment directly, so it plays no click and leaves
        // previousSegmentIndex unchanged.
        sliderValueUsingVelocity = segmentSliderValue; // No lerping since it's instant
        positionDial.transform.position = ValueToPosition(sliderValueUsingVelocity);
        currentSliderSegment = finalSegmentIndex;
    }


    private void ProcessLogic()
    {
        Vector3 pos = PlayerData.instace.playerCameraTransform.position;
        Vector3 dir = PlayerData.instace.playerCameraTransform.forward.normalized;

        // The plane has the slider's local right as its normal. The look ray is intersected with
        // it, then projected onto the min-to-max line.
        Plane planetodragon = new Plane(transform.right, transform.position);

        Ray playerRay = new Ray(pos, dir);

        // use the raycast to determine the distance the plane is away
        float enter;
        
        // if the ray hits the plane
        if (planetodragon.Raycast(playerRay, out enter))
        {
            // then get the relevant points
            Vector3 relevantPointOnPlane = playerRay.GetPoint(enter);
            
            // If the ray misses the plane (parallel or pointing away), this is skipped and the
            // previous target is kept.
            float newTargetValue = Mathf.Clamp01(PositionToValue(relevantPointOnPlane));
            
            // if we are not using velocity, set the slider value directly
            if (useVelocity)
            {
                targetSliderValue = newTargetValue;
            }
            else
            {
                sliderValue = newTargetValue;
                targetSliderValue = newTargetValue;
            }
        }
        
        // if we are using velocity, apply velocity influence - separate so it is delayed a frame for velocity
        if (useVelocity)
        {
            // Runs on every frame, including frames where the ray missed, so the dial keeps easing
            // toward the last target.
            sliderValue = Mathf.SmoothDamp(sliderValue, targetSliderValue, ref currentVelocity, dialVelocityInfluence, Mathf.Infinity, Time.deltaTime);
        }

        // Calculate segment progress
        int newSegmentIndex = Mathf.Min(Mathf.FloorToInt(sliderValue * numberOfSegments), numberOfSegments - 1);

        // if its the first it should still be 0, if its 0 it should still be first (0)
        if (numberOfSegments <= 1) {
            segmentSliderValue = 0;
        } else {
            segmentSliderValue = (float)newSegmentIndex / (numberOfSegments - 1);
        }
        
        // smoothly towards the segment value that was calculated
        sliderValueUsingVelocity = Mathf.SmoothDamp(sliderValueUsingVelocity, segmentSliderValue, ref velocityToSegment, outputVelocityInfluence, Mathf.Infinity, Time.deltaTime); // Smoothly clamp output within segment

        // Check if it crossed into a new segment
        if (newSegmentIndex != previousSegmentIndex) {
            OnSegmentCrossed(newSegmentIndex);
            previousSegmentIndex = newSegmentIndex;
        }

        // Clamp both input and output within bounds
        sliderValue = Mathf.Clamp01(sliderValue);
        // The output follows the snapped stop, not the raw value, so the dial comes to rest only
        // on segment stops.
        sliderValueUsingVelocity = Mathf.Clamp01(sliderValueUsingVelocity);

        // Update dial position based on smoothly transitioned value and clamp it within segment
        positionDial.transform.position = ValueToPosition(sliderValueUsingVelocity);
    }
    
    /// <summary>
    /// The player's look point is projected horizontally at the distance recorded on grab. If it
    /// lands more than 2 units from the slider, the hold is cancelled.
    /// </summary>
    private bool IsInteractionCancelled()
    {
        Vector3 pos = PlayerData.instace.playerTransform.position;

        Vector3 directionToplanemiddle = PlayerData.instace.playerCameraTransform.forward;
        // Flattening ignores looking up or down, so only yaw and player movement can cancel the
        // hold.
        directionToplanemiddle.y = 0;
        directionToplanemiddle.Normalize();

        Vector3 targetPosition = pos + (directionToplanemiddle * initialDistance);

        return Vector3.Distance(transform.position, targetPosition) > 2;
    }

    /// <summary>
    /// Maps 0 to minPosition and 1 to maxPosition, with the easing applied inside each segment.
    /// </summary>
    private Vector3 ValueToPosition(float value)
    {
        float adjusted = AdjustValueTowardsSegmentEdges(value);
        return Vector3.Lerp(minPosition.position, maxPosition.position, adjusted); // Keep movement within bounds
    }

    /// <summary>
    /// Only the component along the min-to-max line counts; any offset to the side of it is
    /// ignored.
    /// </summary>
    private float PositionToValue(Vector3 position)
    {
        Vector3 movingLine = maxPosition.position - minPosition.position;
        float length = movingLine.magnitude;
        Vector3 direction = movingLine.normalized;
        // Guarded only by the clamp: minPosition and maxPosition must not coincide, or length is
        // zero.
        float rawValue = Mathf.Clamp01(Vector3.Dot(position - minPosition.position, direction) / length); // Raw linear value, Clamped
        return InverseAdjustValueTowardsSegmentEdges(rawValue);
    }
    
    // Smoothly adjusts values towards segment edges.
    private float AdjustValueTowardsSegmentEdges(float value)
    {
        // With the cosine curve, the dial moves slowly near each segment edge and quickly in the
        // middle. With 5 segments, 0.25 becomes 0.2 + 0.146 * 0.2 ≈ 0.229.
        float segmentSize = 1f / numberOfSegments;
        // Value 1 stays in the last segment, giving normalizedT 1 and a result of exactly 1.
        float segmentStart = Mathf.Min(Mathf.FloorToInt(value * numberOfSegments), numberOfSegments - 1) * segmentSize;
        float normalizedT = (value - segmentStart) / segmentSize; // Normalize within segment (0 to 1)

        // S-curve easing function (cosine-based smoothstep)
        float adjustedT = -0.5f * (Mathf.Cos(Mathf.PI * normalizedT) - 1);

        return segmentStart + adjustedT * segmentSize; // Map back to full range
    }

    // Inverse function to calculate original value from position.
    private float InverseAdjustValueTowardsSegmentEdges(float adjustedValue)
    {
        float segmentSize = 1f / numberOfSegments;
        float segmentStart = Mathf.Min(Mathf.FloorToInt(adjustedValue * numberOfSegments), numberOfSegments - 1) * segmentSize;
        float adjustedT = (adjustedValue - segmentStart) / segmentSize; // Normalize within segment (0 to 1)

        // Inverse of the cosine smoothstep function
        float normalizedT = Mathf.Acos(Mathf.Clamp(1 - 2 * adjustedT, -1f, 1f)) / Mathf.PI;

        // The clamp keeps Acos inside its [-1, 1] domain. This undoes the easing: 0.229 gives
        // adjustedT 0.146, acos(0.707) / π = 0.25, and the result is 0.25.
        return segmentStart + normalizedT * segmentSize; // Map back to full range
    }
    private void OnSegmentCrossed(int newSegmentIndex)
    {
        // Update currentSliderSegment
        currentSliderSegment = newSegmentIndex;

        // Pitch stays within 0.9 to 1.0. currentVelocity only changes when useVelocity is on, so
        // otherwise the non-progress branch always gives 0.9.
        float pitch;

        // Determine pitch adjustment method
        if (PitchScaledWithProgress) {
            // Scale with sliderValue instead of velocity
            pitch = Mathf.Clamp(Mathf.Lerp(0.9f, 1.0f, sliderValue), 0.9f, 1.0f);
        } else {
            // Adjust pitch based on speed (0.9 at slow speed, 1.0 at fast speed)
            float velocityMagnitude = Mathf.Abs(currentVelocity) / 2;
            // A velocity of 1 per second gives a lerp factor of 0.5, so the pitch is 0.95.
            pitch = Mathf.Clamp(Mathf.Lerp(0.9f, 1.0f, velocityMagnitude), 0.9f, 1.0f);
        }

        // Placed after the pitch calculation but before playback, so currentSliderSegment is still
        // updated when no clips are assigned.
        if (satisfyingClick == null || satisfyingClick.Length == 0) {
            ErrorLog.Log("No audio assigned to SliderHoldInteractable", false);
            return;
        }

        // The integer Random.Range excludes its max, so every index is reachable and none is out
        // of range.
        AudioClip randomAudio = satisfyingClick[Random.Range(0, satisfyingClick.Length)];

        SoundManager.Instance.PlayPitchedAudioOnLocation(randomAudio, positionDial.transform.position, 0.2f, pitch);
    }

    private bool HasMultipleSegments()
    {
        return numberOfSegments > 1;
    }

    private bool HasSatisfyingClick()
    {
        return satisfyingClick != null && satisfyingClick.Length != 0;
    }
}
