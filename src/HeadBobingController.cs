/*
 * Turns player movement into a vertical head-bob offset. Each call to GetBobbingOffset advances a
 * looping timer, samples the bobbing curve at it, and scales the result by amplitude, the speed
 * curves and a ramp-in limiter. Bobbing runs only while the player has move input, enough speed,
 * stable ground and is not blocked; otherwise the offset is zero and the limiter resets.
 * StepEvents watches the direction of the sampled curve to raise apex events and a footstep.
 * SetActive mutes the amplitude or restores the value saved in Start.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class HeadBobingController : MonoBehaviour
{

    [Header("Bobing Settings")]
    [SerializeField] float bobFrequency = 1.5f;
    [SerializeField] float bobAmplitude = 0.1f;
    [SerializeField][Tooltip("Minimum movement speed to start bobbing.")] float minSpeedForBobbing = 0.1f;
    [SerializeField] AnimationCurve bobbingCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [Header("Speed Based Animation Curves")]
    [SerializeField][InfoBox("These are based on the speed multiplier. A reasonable range would be around 0.5-2 with a key at 1 with value 1")] AnimationCurve speedFrequencyCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField] AnimationCurve speedAmplitudeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [Header("Events")]
    [SerializeField] UnityEvent onApexMaxReached;
    [SerializeField] UnityEvent onApexMinReached;

    float timer = 0;
    /// <summary>
    /// Ramp factor for the amplitude. It grows by limitingTime per second while moving and is
    /// clamped to 0..1 when used, so with limitingTime 2 bobbing reaches full height 0.5 s after
    /// movement starts.
    /// </summary>
    public float limiter;
    public float limitingTime;

    //sound stuff
    bool steppingDown = false;
    float lastCurveEvaluation;

    float bobAmplitudeStashed;

    private void Start()
    {
        // Saved so SetActive(true) can restore the Inspector amplitude after SetActive(false) set
        // it to 0.
        bobAmplitudeStashed = bobAmplitude;
    }

    public void SetActive(bool isActive)
    {
        if (isActive)
        {
            bobAmplitude = bobAmplitudeStashed;
        }
        else
        {
            bobAmplitude = 0;
        }
    }

    bool IsMoving
    {
        get
        {
            return HasNecessaryVelocity && HasPlayerInput && IsGrounded && !PlayerController.Instance.IsBlocked;
        }
    }

    bool HasPlayerInput
    {
        get
        {
            // This compares squared length, so the move vector must be longer than about 0.316 to
            // count as input.
            return InputManager.Instance.Input.Player.Move.ReadValue<Vector2>().sqrMagnitude > 0.1f;
        }
    }

    bool HasNecessaryVelocity
    {
        get
        {
            return playerSpeed > minSpeedForBobbing && PlayerData.instace.canMove;
        }
    }

    bool IsGrounded
    {
        get
        {
            return PlayerController.Instance.Motor.GroundingStatus.IsStableOnGround;
        }
    }

    bool IsCrouching
    {
        get
        {
            return PlayerController.Instance.isCrouching;
        }
    }

    float playerSpeed => PlayerController.Instance.GetCurrentVelocity().magnitude;

    OptionsData optionsData => GameSettings.optionsData;

    public float GetBobbingOffset()
    {
        if (!IsMoving)
        {
            limiter = 0f;
            return 0f;
        }

        // The timer counts in cycles per second. With bobFrequency 1.5 and a speed-curve value of
        // 1, one full bob takes about 0.67 s.
        float delta = Time.deltaTime * bobFrequency;
        delta *= speedFrequencyCurve.Evaluate(PlayerSpeed.speedMultiplier);

        limiter += Time.deltaTime * limitingTime;

        timer += delta;
        timer %= 1;

        float bobbingCurveValue = bobbingCurve.Evaluate(timer);
        
        StepEvents(bobbingCurveValue);

        float normalizedBobAmplitude = bobAmplitude * speedAmplitudeCurve.Evaluate(PlayerSpeed.speedMultiplier);
        float returnValue = bobbingCurveValue * normalizedBobAmplitude;
        returnValue *= Mathf.Clamp(limiter, 0, 1);

        // Crouching zeroes only the returned offset; the timer, limiter and step events above
        // still advance.
        if (IsCrouching)
        {
            returnValue = 0;
        }

        return returnValue;
    }



    void StepEvents(float curve)
    {
         // The sign of the change since the last call gives the curve's direction. With the
         // default ease-in-out curve the value only rises within a cycle, so the drop when the
         // timer wraps is the one falling step per cycle, giving one footstep per bob.
         float deltaCurveEvaluation = curve - lastCurveEvaluation;
        if (steppingDown && deltaCurveEvaluation > 0)
        {
            steppingDown = false;

            //Apex events
            onApexMaxReached?.Invoke();
        }

        else if (!steppingDown && deltaCurveEvaluation < 0)
        {
            steppingDown = true;

            //Apex events
            onApexMinReached?.Invoke();

            //Handle sounds
            FootStepsController.Instance.FootstepSound();
        }

        lastCurveEvaluation = curve;
    }
}
