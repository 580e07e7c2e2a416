/*
 * Drives one gauge needle. Each frame it moves currentAngle toward a target and writes it into the
 * needle's local rotation. In puzzle mode the target comes from storedAngle, which valves change
 * through RotateGauge; in random mode the needle wanders to random targets at random speeds.
 * Readings at or below redzoneMinValue shake the pipe and jitter the needle. A reading at or below
 * -0.95 makes the shared puzzle controller reset every gauge.
 */
using UnityEngine;
using System.Collections;

public class GaugeController : MonoBehaviour
{
    [SerializeField] private float valueChangedVolume = 1f;
    [SerializeField] private float valueChangedPitchMin = 0.9f;
    [SerializeField] private float valueChangedPitchMax = 1.1f;
    [SerializeField] private GaugePuzzleController gaugePuzzleController;
    [SerializeField] private VerticalBarController verticalBarController;
    [SerializeField] private GameObject objectToRotate;
    [SerializeField] private ObjectShake shakePipe;
    [SerializeField] private bool isInRedZone = false;
    [SerializeField] private bool gaugeMeterShouldShake = false;

    [SerializeField] private float moveSpeed = 5f;   // Speed of rotation change
    [SerializeField] private float angleChangeAmount = 5f;
    [SerializeField] private float stepAngleChangeAmount = 0.1f;

    public bool puzzleMode = false;
    public bool randomMode = false;

    [SerializeField] private AudioClip valueChangeAudioDistant;
    [SerializeField] private AudioClip valueChangedAudio;
    [SerializeField] public float redzoneMinValue = -0.53f;
    [SerializeField] private float currentAngle = 0f;
    [SerializeField] public float targetAngle = 0f;
    /// <summary>
    /// The persistent puzzle reading. Valves change it, and puzzle mode clamps it into
    /// minAngle..maxAngle to get targetAngle.
    /// </summary>
    [SerializeField] public float storedAngle = 0f;
    [SerializeField] private float minAngle = -0.7f;  // Minimum rotation angle
    [SerializeField] private float maxAngle = 0.7f;  // Maximum rotation angle
    [SerializeField] private float timer = 0f, cooldown = 0f; // Cooldown timer
    [SerializeField] private float minCooldown = 0.1f;  // Minimum time before changing again
    [SerializeField] private float maxCooldown = 2f;    // Maximum time before changing again
    [SerializeField] private float minMoveSpeed = 1f;   // Min speed of rotation
    [SerializeField] private float maxMoveSpeed = 10f;  // Max speed of rotation

    private void Start()
    {
        storedAngle = targetAngle;
    }

    void Update()
    {
        if (gaugePuzzleController == null)
        {
            // Disabling the component stops further Update calls, so the error is logged once
            // instead of every frame.
            this.enabled = false;
            Debug.LogError("There is no gaguepuzzlecontroller on " + this.gameObject.name, this);
            return;
        }
        if(puzzleMode == true)
        {
            HandlePuzzleMovement();
        }
        if(randomMode == true)
        {
            HandleRandomMovement();
        }
        // While timeScale is 0 the needle rotation is left as is, but movement and reset checks
        // still run.
        if(Time.timeScale != 0)
        {
            if(gaugeMeterShouldShake == true)
            {
                // currentAngle is written straight into the quaternion's x component, keeping y, z
                // and w. The jitter scales with (1 - currentAngle): at 0.5 the offset stays within
                // ±0.033.
                objectToRotate.transform.localRotation = new Quaternion(currentAngle + UnityEngine.Random.Range(-0.066f, 0.066f) * (1 - currentAngle), objectToRotate.transform.localRotation.y, objectToRotate.transform.localRotation.z, objectToRotate.transform.localRotation.w);
                var CurrentAngleWithRandomShake = currentAngle + UnityEngine.Random.Range(-0.066f, 0.066f) * (1 - currentAngle);
                if(verticalBarController != null)
                {
                    verticalBarController.ChangeTargetPos(CurrentAngleWithRandomShake);
                }

            }
            if(gaugeMeterShouldShake == false)
            {
                objectToRotate.transform.localRotation = new Quaternion(currentAngle, objectToRotate.transform.localRotation.y, objectToRotate.transform.localRotation.z, objectToRotate.transform.localRotation.w);
            }
        }
        if(!gaugePuzzleController.puzzleIsSolved)
        {
            CheckIfGaugeShouldReset();
        }
    }

    private void DecideNewAngle()
    {
        targetAngle = UnityEngine.Random.Range(minAngle, maxAngle);
        moveSpeed = UnityEngine.Random.Range(minMoveSpeed, maxMoveSpeed);
    }

    void HandleRandomMovement()
    {
        timer += Time.deltaTime;

        // cooldown starts at 0, so the first frame picks a new target at once. After that, each
        // interval is random between minCooldown and maxCooldown.
        if (timer >= cooldown)
        {
            timer = 0f;
            cooldown = UnityEngine.Random.Range(minCooldown, maxCooldown);
            DecideNewAngle();
        }

        // Steps from the needle's current x rotation toward the target by at most moveSpeed times
        // frame time, so it never overshoots.
        currentAngle = Mathf.MoveTowards(objectToRotate.transform.localRotation.x, targetAngle, moveSpeed * Time.deltaTime);
    }

    void HandlePuzzleMovement()
    {
        // Only the derived target is clamped, so storedAngle itself may lie outside the range. For
        // example, a storedAngle of -0.9 gives a targetAngle of -0.7.
        targetAngle = Mathf.Clamp(storedAngle, minAngle, maxAngle);
        currentAngle = Mathf.MoveTowards(objectToRotate.transform.localRotation.x, targetAngle, moveSpeed * Time.deltaTime);
    }
    public void RotateGauge(float rotateAmount)
    {
        // The amount is negated, so a positive valve amount lowers the reading. For example, 0.2
        // moves storedAngle from 0.95 to 0.75.
        rotateAmount = -rotateAmount;
        targetAngle = targetAngle + rotateAmount;
        storedAngle = storedAngle + rotateAmount;
        CheckGaugeLevel();
        StartCoroutine(PlayPitchedGaugeAudio());
        if(verticalBarController != null)
        {
            verticalBarController.ChangeTargetPos(storedAngle);
        }
    }
    public void StopMovingVerticalBars()
    {
        if(verticalBarController != null)
        {
            verticalBarController.shouldMovePointer = false;
        }
    }
    public void ForwardMovestep(int stepAmount)
    {
        // Lowers both angles by one stepAngleChangeAmount, with no cap or red-zone check.
        targetAngle = targetAngle + -stepAngleChangeAmount;
        storedAngle = storedAngle + -stepAngleChangeAmount;
    }
    private void CheckGaugeLevel()
    {
        if(storedAngle > 0.95)
        {
            storedAngle = 0.95f;
        }
        // The two checks are complementary, so every call either starts or stops shaking. With the
        // default -0.53, a reading of -0.6 shakes.
        if(storedAngle <= redzoneMinValue)
        {
            StartShakeAndSound();
        }
        if(storedAngle > redzoneMinValue)
        {
            StopShaking();
        }
    }
    private void CheckIfGaugeShouldReset()
    {
        // Runs every frame until the puzzle is solved.
        if(storedAngle <= -0.95f)
        {
            gaugePuzzleController.ResetAllGauges();
        }
    }
    public void ResetGauge()
    {
        if(verticalBarController != null)
        {
            verticalBarController.ResetBar();
        }
        StopShaking();
       // Puts the reading back at 0.95, the same top value that CheckGaugeLevel caps to.
       targetAngle = 0.95f;
        storedAngle = 0.95f;
    }
    public void StopShaking()
    {
        shakePipe.StopShaking();
        gaugeMeterShouldShake = false;
    }
    private void StartShakeAndSound()
    {
        shakePipe.StartShaking();
        gaugeMeterShouldShake = true;
    }
    private IEnumerator PlayPitchedGaugeAudio()
    {
        // Plays at a random pitch between valueChangedPitchMin and valueChangedPitchMax (0.9 to
        // 1.1 by default).
        SoundManager.Instance.PlayPitchedAudioOnLocation(valueChangedAudio, transform.position, valueChangedVolume, UnityEngine.Random.Range(valueChangedPitchMin, valueChangedPitchMax)); yield return null;
    }
}
