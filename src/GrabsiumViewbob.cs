/*
 * Drives the screen-space sway of two hand images on a 320x180 reference grid. Update only
 * accumulates raw mouse deltas and elapsed time. The hands move only when a caller invokes Tick,
 * which consumes and resets those totals, so several frames between ticks count as one step. Each
 * tick refreshes the left hand's slide-in state from the viewmodel controller, advances lowering
 * and shake, and derives acceleration from the player's velocity. For each hand it then builds a
 * target offset from mouse, acceleration, footstep and shake terms, pulls it toward an origin,
 * clamps it, and rounds it to whole grid units before scaling to canvas pixels.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;

public class GrabsiumViewbob : MonoBehaviour
{
    [SerializeField] private RawImage rightHandRef;
    [SerializeField] private RawImage leftHandRef;
    [SerializeField] private float offsetInfluence = 5f;
    [SerializeField] private float offsetStrength = 5f;
    [SerializeField] private int margin;
    [SerializeField] private AnimationCurve LowerHandWhenLookingUpCurve;
    [SerializeField] private bool enableMouseInput = true;
    [SerializeField] private int leftHaandTransitionFrames = 4;
    [SerializeField] private int leftHandEnterDelayFrames = 1;

    private Vector3 lastVelocity;
    /// <summary>
    /// Reference grid that all offsets use. scaleX and scaleY convert it to canvas units; for
    /// example, a 1920x1080 canvas gives 6 for both.
    /// </summary>
    private readonly Vector2 screenSize = new(320, 180);
    private RectTransform canvasRect;
    private float scaleX;
    private float scaleY;

    private Vector2 storedMouseMovement;
    private float storedTime;
    private Vector2 footstepOffset;

    private float shakeDecayRate = 10f;
    public bool lockViewbob = false;

    private Vector2 currentShakeOffset;
    private Vector2 targetShakeOffset;

    /// <summary>
    /// loweredAmount runs from 0 to 1 as a fraction of the grid height; these fields drive its
    /// movement toward the target.
    /// </summary>
    private float targetLoweredAmount = 0f;
    private float loweringSpeed = 0f;
    private bool isLowering = false;

    /// <summary>
    /// Left-hand slide state: progress 0 is fully off screen and 1 is in place. The counters count
    /// Tick calls, not rendered frames.
    /// </summary>
    private bool leftHandHadViewmodel = false;
    private bool leftHandIsTransitioning = false;
    private float leftHandTransitionProgress = 0f;
    private bool leftHandTransitionDirection = true;
    private bool leftHandShouldBeVisible = false;

    private int leftHandTransitionFrame = 0;
    private int leftHandEnterDelayFrameCounter = 0;
    private bool leftHandEnterDelayActive = false;

    public ViewbobHandInfo rightHandInfo;
    public ViewbobHandInfo leftHandInfo;

    public static GrabsiumViewbob instance;

    /// <summary>
    /// A duplicate destroys only this component, not its GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("MULTIPLE OF : " + this, this);
            Destroy(this);
        }
    }

    /// <summary>
    /// The hand infos record each image's anchoredPosition here as the base position, and the
    /// canvas scale is cached once, so later canvas resizes are not picked up.
    /// </summary>
    private void Start()
    {
        rightHandInfo = new ViewbobHandInfo(rightHandRef, HandType.Right);
        leftHandInfo = new ViewbobHandInfo(leftHandRef, HandType.Left);
        CacheCanvasScaleFactors();

        CheckLeftHandViewmodelState();
    }

    private void Update()
    {
        if (enableMouseInput)
        {
            storedMouseMovement += new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));
        }

        storedTime += Time.deltaTime;
    }

    public void SetUseMouseInputs(bool shouldEnableMouseInput)
    {
        enableMouseInput = shouldEnableMouseInput;
    }

    /// <summary>
    /// If Tick runs twice with no Update in between, nothing has accumulated, so the frame's
    /// deltaTime is used to keep the lerps moving. The left-hand state check must come before the
    /// transition step, and ResetStoredData must come last so the next tick starts from zero.
    /// </summary>
    public void Tick()
    {
        if (storedTime == 0)
        {
            storedTime = Time.deltaTime;
        }

        CheckLeftHandViewmodelState();
        HandleLeftHandTransition();
        HandleLowering(storedTime);
        HandleShakeDecay(storedTime);

        Vector3 acceleration = GetAcceleration(storedTime);
        ApplyOffset(rightHandInfo, storedMouseMovement, storedTime, acceleration);
        ApplyOffset(leftHandInfo, storedMouseMovement, storedTime, acceleration);
        ResetStoredData();
    }

    private void HandleLowering(float deltaTime)
    {
        if (isLowering)
        {
            // Speed is 1/time, so SetViewModelLowered(true, 0.5) gives speed 2 and takes 0.5 s of
            // ticks to go from 0 to 1. Lowering stops only once both hands reach the target.
            float currentRight = rightHandInfo.loweredAmount;
            float currentLeft = leftHandInfo.loweredAmount;

            rightHandInfo.loweredAmount =
                Mathf.MoveTowards(currentRight, targetLoweredAmount, loweringSpeed * deltaTime);
            leftHandInfo.loweredAmount = Mathf.MoveTowards(currentLeft, targetLoweredAmount, loweringSpeed * deltaTime);

            if (Mathf.Approximately(rightHandInfo.loweredAmount, targetLoweredAmount) &&
                Mathf.Approximately(leftHandInfo.loweredAmount, targetLoweredAmount))
            {
                isLowering = false;
            }
        }
    }

    private void HandleShakeDecay(float deltaTime)
    {
        // targetShakeOffset is only ever zero here, so this is a decay. At 60 fps, t is about
        // 0.17, which removes roughly 17% of the shake per tick. Lerp clamps t at 1, so a tick
        // longer than 0.1 s clears it entirely.
        currentShakeOffset = Vector2.Lerp(currentShakeOffset, targetShakeOffset, deltaTime * shakeDecayRate);

        if (currentShakeOffset.magnitude < 0.01f)
        {
            currentShakeOffset = Vector2.zero;
            targetShakeOffset = Vector2.zero;
        }
    }

    private void HandleLeftHandTransition()
    {
        // Handle enter delay - check if enough frames have passed
        if (leftHandEnterDelayActive)
        {
            leftHandEnterDelayFrameCounter++;
            // With leftHandEnterDelayFrames at 1, the first tick after the delay is armed starts
            // the transition.
            if (leftHandEnterDelayFrameCounter >= leftHandEnterDelayFrames)
            {
                leftHandEnterDelayActive = false;
                StartLeftHandTransition(true);
            }
        }

        if (leftHandIsTransitioning)
        {
            // Increment frame counter
            leftHandTransitionFrame++;

            // Calculate progress as ratio of frames (will reach 1.0 when frame counter reaches target)
            float framesProgress = (float)leftHandTransitionFrame / leftHaandTransitionFrames;

            // Clamp to ensure we complete within the specified frames
            framesProgress = Mathf.Clamp01(framesProgress);

            if (leftHandTransitionDirection)
            {
                leftHandTransitionProgress = framesProgress;
            }
            else
            {
                leftHandTransitionProgress = 1f - framesProgress;
            }

            // Force completion when frame count is reached - no overshoot
            if (leftHandTransitionFrame >= leftHaandTransitionFrames)
            {
                leftHandIsTransitioning = false;
                leftHandTransitionProgress = leftHandTransitionDirection ? 1f : 0f;
            }
        }
    }

    private void CheckLeftHandViewmodelState()
    {
        var controller = GrabsiumViewmodelController.Instance;
        if (controller == null)
        {
            return;
        }

        bool hasLeftHandViewmodel = controller.leftHand != null;

        // Check if left hand queue contains anything
        bool leftHandQueueHasItems = false;
        // Reads the controller's non-public leftHandQueue by reflection on every call. If the
        // field is missing or is not an IList, the queue counts as empty.
        var leftHandQueueField = controller.GetType().GetField("leftHandQueue",
            System.Reflection.BindingFlags.NonPublic |
            System.Reflection.BindingFlags.Instance);
        if (leftHandQueueField != null)
        {
            var queue = leftHandQueueField.GetValue(controller) as System.Collections.IList;
            leftHandQueueHasItems = queue != null && queue.Count > 0;
        }

        bool hasViewmodelAssigned = hasLeftHandViewmodel || leftHandQueueHasItems;

        bool hasLeftHandBeenOutYet = false;
        bool isHandNegligible = false;
        if (hasLeftHandViewmodel && controller.leftHand != null)
        {
            var leftHandViewmodel = controller.leftHand;
            // Flags a held viewmodel sitting at animation 0, frame 0 with reversed set and nothing
            // queued. That state takes the exit branch below even though a viewmodel is still
            // held.
            if (leftHandViewmodel.currentAnimationIndex == 0 &&
                leftHandViewmodel.reversed == true &&
                leftHandViewmodel.currentFrameIndex == 0 &&
                !leftHandQueueHasItems)
            {
                hasLeftHandBeenOutYet = true;
            }

            // True when a viewmodel is held and not in the state above, or when anything is
            // queued.
            isHandNegligible = (hasLeftHandViewmodel && !hasLeftHandBeenOutYet) || leftHandQueueHasItems;
        }
        else
        {
            isHandNegligible = leftHandQueueHasItems;
        }

        // Handle enter transition (only when actually getting a new viewmodel, not when one gets removed)
        // Delay the enter transition by the specified amount if configured
        if (!leftHandHadViewmodel && hasViewmodelAssigned && !leftHandIsTransitioning)
        {
            // Start delayed enter transition if delay is configured
            leftHandEnterDelayFrameCounter = 0;
            leftHandEnterDelayActive = true;
            leftHandShouldBeVisible = true;
        }
        else if (leftHandHadViewmodel && hasLeftHandBeenOutYet && !leftHandIsTransitioning && leftHandTransitionProgress > 0f)
        {
            // Handle exit transition (only when viewmodel is actually removed, not when one is added)
            StartLeftHandTransition(false);
            leftHandShouldBeVisible = false;
        }
        else if (leftHandHadViewmodel && !hasViewmodelAssigned && !leftHandIsTransitioning)
        {
            // Handle removal transition (only when going from having a viewmodel to not having one)
            StartLeftHandTransition(false);
            leftHandShouldBeVisible = false;
        }
        else if (isHandNegligible && leftHandTransitionProgress < 1f && !leftHandEnterDelayActive)
        {
            // Ensure visibility if we have a visible viewmodel but transition is stuck
            // But don't interfere if delay is still active
            StartLeftHandTransition(true);
            leftHandShouldBeVisible = true;
        }
        else if (!isHandNegligible && leftHandTransitionProgress > 0f)
        {
            // Ensure hiding if we have no viewmodel but transition is stuck
            StartLeftHandTransition(false);
            leftHandShouldBeVisible = false;
        }

        // Stored last so the change from unassigned to assigned is seen on a single call only.
        leftHandHadViewmodel = hasViewmodelAssigned;
    }

    /// <summary>
    /// A call in the direction already running is ignored, so repeated calls don't restart the
    /// slide.
    /// </summary>
    private void StartLeftHandTransition(bool entering)
    {
        if (leftHandIsTransitioning && leftHandTransitionDirection == entering)
        {
            return;
        }

        // Calculate the current frame position based on existing progress when reversing mid-transition
        if (leftHandIsTransitioning && leftHandTransitionDirection != entering)
        {
            float currentFrameRatio = leftHandTransitionProgress;
            // Calculate where we are in frame terms
            if (entering)
            {
                // Entering: progress goes from 0 to 1, so frame position = progress * total_frames
                leftHandTransitionFrame = Mathf.RoundToInt(currentFrameRatio * leftHaandTransitionFrames);
            }
            else
            {
                // Exiting: progress goes from 1 to 0, so frame position = (1-progress) * total_frames
                leftHandTransitionFrame = Mathf.RoundToInt((1f - currentFrameRatio) * leftHaandTransitionFrames);
            }
        }
        else
        {
            // A fresh start begins at frame 0 whatever the current progress, so the first tick
            // jumps to 1/frames when entering or 1 - 1/frames when exiting.
            leftHandTransitionFrame = 0;
        }

        leftHandIsTransitioning = true;
        leftHandTransitionDirection = entering;
    }

    private void ResetStoredData()
    {
        storedMouseMovement = Vector2.zero;
        storedTime = 0;
        // footstepOffset is cleared each tick, so it adds to targetPos only on ticks where the
        // coroutine has set it since.
        footstepOffset = Vector2.zero;
    }

    private void CacheCanvasScaleFactors()
    {
        // The canvas is taken from the right hand's image and is used for both hands.
        canvasRect = rightHandRef.canvas.GetComponent<RectTransform>();
        scaleX = canvasRect.rect.width / screenSize.x;
        scaleY = canvasRect.rect.height / screenSize.y;
    }

    private Vector2 UpOffset(ViewbobHandInfo handInfo)
    {
        if (lockViewbob)
        {
            return Vector2.zero;
        }

        if (handInfo.handData.handState == ViewbobHandState.IgnoreY ||
            handInfo.handData.handState == ViewbobHandState.Locked)
        {
            return Vector2.zero;
        }

        // The dot product runs from -1 when looking straight down to 1 when looking straight up.
        // With minY 0 and maxY 1, looking level or below maps to 0.
        var playerUp = PlayerData.instace.playerTransform.up;
        var playerCameraForward = PlayerData.instace.playerCameraTransform.forward;

        float dot = Vector3.Dot(playerUp, playerCameraForward);
        float clampedDot = Mathf.InverseLerp(handInfo.handData.minY, handInfo.handData.maxY, dot);

        if (handInfo.handData.handState == ViewbobHandState.IgnoreXInverted)
        {
            float InvertedMaxY = 1f - clampedDot;

            // screenSize.y / (1 / maxHeight) equals 180 * maxHeight, which is 135 at the default
            // 0.75. This inverted mode uses 1 - t and a positive range, so the hand rises as the
            // camera pitches down.
            float inverted_Intensity = Mathf.SmoothStep(0f, screenSize.y / (1f / handInfo.handData.maxHeight),
                LowerHandWhenLookingUpCurve.Evaluate(InvertedMaxY));
            return new Vector2(0, inverted_Intensity);
        }

        // As the camera pitches up, the hand drops by up to 135 units at the default maxHeight.
        // SmoothStep clamps its t to the 0 to 1 range.
        float intensity = Mathf.SmoothStep(0, -(screenSize.y / (1f / handInfo.handData.maxHeight)),
            LowerHandWhenLookingUpCurve.Evaluate(clampedDot));
        return new Vector2(0f, intensity);
    }

    private void ApplyOffset(ViewbobHandInfo handInfo, Vector2 mouseOffset, float deltaTime, Vector3 acceleration)
    {
        // None leaves the image where it is, without even running the lerps.
        if (handInfo.handData.handState == ViewbobHandState.None)
        {
            return;
        }

        if (handInfo.handData.handState == ViewbobHandState.Locked || lockViewbob)
        {
            mouseOffset = Vector2.zero;
        }

        // At the default strength of 10 and 60 fps, one unit of mouse delta becomes about 0.17
        // grid units. It is subtracted, so the hand lags opposite to the mouse motion.
        Vector2 processedMouseOffset = mouseOffset * handInfo.handData.handOffsetStrength * deltaTime;
        Vector2 originOffset = GetOriginOffset(handInfo);

        Transform playerCameraTransform = PlayerData.instace?.playerCameraTransform;
        if (handInfo.handData.handState == ViewbobHandState.IgnoreX ||
            handInfo.handData.handState == ViewbobHandState.IgnoreXInverted)
        {
            processedMouseOffset.x = 0;
            ;
        }

        handInfo.targetPos -= processedMouseOffset;
        // Acceleration is also subtracted, so the hand trails the player's movement.
        handInfo.targetPos -= ProjectAccelerationOntoPlane(playerCameraTransform, acceleration, handInfo.handData.handState);

        if (handInfo.handData.handState != ViewbobHandState.Locked && !lockViewbob)
        {
            if (handInfo.handData.handState == ViewbobHandState.IgnoreY)
            {
                handInfo.targetPos += new Vector2(footstepOffset.x, 0);
            }
            else if (handInfo.handData.handState == ViewbobHandState.IgnoreX ||
                     handInfo.handData.handState == ViewbobHandState.IgnoreXInverted)
            {
                handInfo.targetPos += new Vector2(0, footstepOffset.y);
            }
            else
            {
                handInfo.targetPos += footstepOffset;
                if (handInfo.handData.handState == ViewbobHandState.BigStep)
                    handInfo.targetPos += footstepOffset;
            }
        }

        // The left hand gets the mirrored shake.
        Vector2 shakeToApply = handInfo.handType == HandType.Right ? currentShakeOffset : -currentShakeOffset;
        if (handInfo.handData.handState == ViewbobHandState.IgnoreX ||
            handInfo.handData.handState == ViewbobHandState.IgnoreXInverted)
        {
            shakeToApply.x = 0;
            ;
        }

        handInfo.targetPos += shakeToApply;

        // targetPos works as a decaying accumulator: impulses are added, then it is pulled toward
        // the origin. At influence 6 and 60 fps, that removes about 10% of the gap per tick.
        // currentPos then follows at the same rate, giving two-stage smoothing.
        handInfo.targetPos = Vector2.Lerp(handInfo.targetPos, originOffset,
            deltaTime * handInfo.handData.handOffsetInfluence);
        handInfo.targetPos = ClampPosition(handInfo.targetPos, handInfo);
        handInfo.currentPos = Vector2.Lerp(handInfo.currentPos, handInfo.targetPos,
            deltaTime * handInfo.handData.handOffsetInfluence);

        // Create rounded pixel position for rendering
        Vector2 roundedPos = new Vector2(Mathf.Round(handInfo.currentPos.x), Mathf.Round(handInfo.currentPos.y));
        Vector2 pixelOffset = GameGridToCanvasPosition(roundedPos, handInfo);

        // Apply left hand transition offset
        if (handInfo.handType == HandType.Left)
        {
            pixelOffset = ApplyLeftHandTransitionOffset(pixelOffset);
        }

        handInfo.handRawImage.rectTransform.anchoredPosition = handInfo.basePosition + pixelOffset;
    }

    private Vector2 ApplyLeftHandTransitionOffset(Vector2 canvasOffset)
    {
        // Offset vertically based on transition progress
        // When progress is 0, hand should be off screen below (move down by screen height)
        // When progress is 1, hand should be at normal position
        float verticalOffset = Mathf.Lerp(screenSize.y * 1.2f, 0f, leftHandTransitionProgress);

        // Apply the pixel offset (negative because Y is inverted in UI coordinates)
        canvasOffset.y -= verticalOffset * scaleY;

        return canvasOffset;
    }

    private Vector2 GetOriginOffset(ViewbobHandInfo handInfo)
    {
        Vector2 offset = UpOffset(handInfo);

        if (handInfo.handData.handState != ViewbobHandState.Locked && !lockViewbob)
        {
            // With the default margin of 5, the right hand's origin shifts 5 right and 5 down, and
            // the left hand's 5 left and 5 down. IgnoreX skips only the horizontal part.
            float rootHandOffset = handInfo.handData.handMargin;
            if (handInfo.handData.handState != ViewbobHandState.IgnoreX)
            {
                offset.x += handInfo.handType == HandType.Right ? rootHandOffset : -rootHandOffset;
            }

            offset.y -= rootHandOffset;
        }

        // Applied even when locked, so a lowered value of 1 moves the origin a full 180 units
        // down.
        offset.y -= (handInfo.loweredAmount * screenSize.y);

        return offset;
    }

    private Vector3 GetAcceleration(float deltaTime)
    {
        // A zero interval returns zero without updating lastVelocity, so the next tick measures
        // from the older velocity.
        if (deltaTime <= Mathf.Epsilon)
        {
            return Vector3.zero;
        }


        Vector3 worldVelocity = PlayerData.instace.playerController.GetCurrentVelocity();
        // lastVelocity starts at zero, so on the first tick the player's whole velocity counts as
        // acceleration.
        Vector3 acceleration = (worldVelocity - lastVelocity) / deltaTime;

        lastVelocity = worldVelocity;
        return acceleration;
    }

    private Vector2 GameGridToCanvasPosition(Vector2 position, ViewbobHandInfo handInfo)
    {
        position = ClampPosition(position, handInfo);
        return new Vector2(position.x * scaleX, position.y * scaleY);
    }

    private Vector2 ClampPosition(Vector2 position, ViewbobHandInfo handInfo)
    {
        float minX;
        float maxX;
        if (handInfo.handData.handState == ViewbobHandState.IgnoreX ||
            handInfo.handData.handState == ViewbobHandState.IgnoreXInverted)
        {
            minX = 0;
            maxX = 0;
        }
        else
        {
            // The right hand may move from 0 to 2*margin and the left from -2*margin to 0; at the
            // default margin, that is 0 to 10.
            minX = handInfo.handType == HandType.Right ? 0 : -handInfo.handData.handMargin * 2;
            maxX = handInfo.handType == HandType.Right ? handInfo.handData.handMargin * 2 : 0;
        }

        position.x = Mathf.Clamp(position.x, minX, maxX);

        if (handInfo.handData.handState == ViewbobHandState.IgnoreXInverted)
        {
            position.y = Mathf.Clamp(position.y, 0, screenSize.y);
        }
        else
        {
            // Normal hands may only move down from their base, up to one full grid height.
            position.y = Mathf.Clamp(position.y, -screenSize.y, 0);
        }

        return position;
    }

    /// <summary>
    /// Keeps only the part of the acceleration that lies across the camera's view and splits it
    /// into camera-right and camera-up components. IgnoreXInverted is not zeroed here, but
    /// ClampPosition pins its x to 0. For example, 10 m/s² to the right becomes 3 units, and the
    /// result is capped at 100.
    /// </summary>
    public Vector2 ProjectAccelerationOntoPlane(Transform cameraTransform, Vector3 acceleration, ViewbobHandState handState)
    {
        if (lockViewbob || handState == ViewbobHandState.Locked || handState == ViewbobHandState.None)
            return Vector2.zero;

        // Step 1: Get camera forward
        Vector3 forward = cameraTransform.forward.normalized;

        // Step 2: Project acceleration onto the plane perpendicular to forward
        Vector3 projected = Vector3.ProjectOnPlane(acceleration, forward);

        // Step 3: Get horizontal and vertical axes in that plane
        Vector3 right = cameraTransform.right.normalized;
        Vector3 up = cameraTransform.up.normalized;

        // Step 4: Decompose into right/up components
        float x = Vector3.Dot(projected, right);
        float y = Vector3.Dot(projected, up);

        // Optional constraints
        if (handState == ViewbobHandState.IgnoreY)
            y = 0;
        if (handState == ViewbobHandState.IgnoreX)
            x = 0;

        // Scale to match mouse feel
        return Vector2.ClampMagnitude(new Vector2(x, y) * 0.3f, 100);
    }

    public void ApplyHandShake(Vector3 shakeForce)
    {
        // A single random scalar between -1 and 1 scales the whole vector, so the direction can
        // flip and the size varies. The Vector2 cast drops z, and the summed shake is capped at 50
        // units.
        shakeForce *= UnityEngine.Random.Range(-1f, 1f);
        Vector2 shakeOffset = (Vector2)(shakeForce * 0.5f); // Scale it down
        currentShakeOffset += shakeOffset;
        currentShakeOffset = Vector2.ClampMagnitude(currentShakeOffset, 50f); // Limit
    }

    public void SetViewModelLowered(bool shouldLower, float time)
    {
        targetLoweredAmount = shouldLower ? 1f : 0f;
        // A time of zero or less gives an effectively unlimited speed, so the target is reached on
        // the next tick.
        loweringSpeed = time > 0f ? 1f / time : float.MaxValue;
        isLowering = true;
    }

    /// <summary>
    /// The data object is stored by reference, so later edits to it take effect on the next tick.
    /// This needs Start to have run, because the hand infos are created there.
    /// </summary>
    public void UpdateViewbobData(HandType hand, ViewbobHandData handData)
    {
        if (handData == null)
        {
            handData = new ViewbobHandData();
        }

        GetHandInfo(hand).handData = handData;
    }

    public void AddFootstepOffset(HandType handType)
    {
        // Steps push the hand down by 10 and toward the centre by 10, mirrored for each side.
        Vector2 stepOffset = handType == HandType.Right ? new Vector2(-10, -10) : new Vector2(10, -10);
        StartCoroutine(SmoothFootstepOffset(stepOffset));
    }

    private IEnumerator SmoothFootstepOffset(Vector2 targetOffset)
    {
        Vector2 initialOffset = footstepOffset;
        float duration = 0.1f;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            // Interpolates over 0.1 s from the value footstepOffset had when the coroutine
            // started.
            footstepOffset = Vector2.Lerp(initialOffset, initialOffset + targetOffset, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        footstepOffset = initialOffset + targetOffset;
    }

    private ViewbobHandInfo GetHandInfo(HandType handType)
    {
        return handType == HandType.Right ? rightHandInfo : leftHandInfo;
    }

    /// <summary>
    /// Same effect as SetUseMouseInputs.
    /// </summary>
    public void SetMouseInputEnabled(bool enabled)
    {
        enableMouseInput = enabled;
    }

    public void ForceLeftHandTransition(bool visible, bool immediate = false)
    {
        leftHandShouldBeVisible = visible;
        if (immediate)
        {
            // An immediate change sets progress directly. The next Tick still runs
            // CheckLeftHandViewmodelState, which may start a transition again from the
            // controller's state.
            leftHandTransitionProgress = visible ? 1f : 0f;
            leftHandIsTransitioning = false;
        }
        else
        {
            StartLeftHandTransition(visible);
        }
    }
}
