/*
 * Measures how long the inherited IsAFK state lasts while the player is inside the heart's area
 * and hands the AFK flag and ramp speed to the shared camera mover. OnEnterArea and OnExitArea set
 * the static EnteredArea and the trigger flags, and DetectAFK runs every frame. The first AFK
 * needs afkTimeThreshold seconds; later ones use a second threshold that grows while the player is
 * not AFK.
 */
using UnityEngine;

public class HeartMezmerrizingForce : TargetFocus
{
    [Range(0, 2)]
    [SerializeField] private float rampUpSpeed = 0.1f;
    private float rampUpValue;

    public static bool EnteredArea;

    #region AFK
    [Header("AFK Settings")]

    [Tooltip("The time when the player starts looking at the target")]
    [SerializeField] private float afkTimeThreshold = 0.6f;
    private float afkSecondThreshold;
    private float afkMaxTimer = 3;
    private float thresholdMultiplier = 0.5f;
    private float afkTimer;
    private bool isAFK;
    private bool triggerdAfkOnce;
    #endregion

    private void Start()
    {
        mainCameraMover.mesmerizeTarget = transform;
        afkSecondThreshold = afkTimeThreshold;
    }

    

    private void Update()
    {
        DetectAFK();
    }   

    /// <summary>
    /// Detects AFK player and handles camera state
    /// </summary>
    private void DetectAFK()
    {
        // Outside the area every AFK flag, the timer and the ramp value are reset.
        if (!EnteredTrigger)
        {
            isAFK = false;
            mainCameraMover.isAFK = false;
            afkTimer = 0;
            rampUpValue = 0;
            return;
        }

        // Once AFK has triggered, the growing second threshold replaces the fixed one.
        var threshold = triggerdAfkOnce ? afkSecondThreshold : afkTimeThreshold;

        if (!IsAFK)
        {
            afkTimer = 0;
            isAFK = false;
            mainCameraMover.isAFK = false;
            rampUpValue = 0;

            // While not AFK the second threshold rises 0.5 per second; at afkMaxTimer it is
            // clamped and the cap itself rises by 0.5, up to 10. From 0.6 it reaches the first cap
            // of 3 after 4.8 seconds.
            afkSecondThreshold += thresholdMultiplier * Time.deltaTime;

            if (afkSecondThreshold >= afkMaxTimer)
            {
                afkSecondThreshold = afkMaxTimer;
                afkMaxTimer += 0.5f;

                if (afkMaxTimer >= 10)
                {
                    afkMaxTimer = 10;
                }
            }
        }
        else
        {
            afkTimer += Time.deltaTime;
            // Only after the state has lasted threshold seconds does the camera mover switch to
            // AFK, and triggerdAfkOnce then stays true.
            if (afkTimer >= threshold)
            {
                isAFK = true;
                mainCameraMover.isAFK = true;
                triggerdAfkOnce = true;
            }
        }

        // The inherited flag is overwritten with the local result at the end of every call inside
        // the area.
        IsAFK = isAFK;
    }

    public void OnEnterArea()
    {
        EnteredArea = true;
        EnteredTrigger = true;
        mainCameraMover.enteredTrigger = true;
        mainCameraMover.rampUpSpeed = rampUpSpeed;
    }

    public void OnExitArea()
    {
        EnteredArea= false;
        rampUpValue = 0;
        EnteredTrigger = false;
        mainCameraMover.enteredTrigger = false;
    }

    public enum CameraMovementType
    {
        Linear,
        Gradual,
    }


}
