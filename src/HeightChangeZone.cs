/*
 * Eases a height offset in while the player is inside a trigger and back out after they leave,
 * feeding it to the camera as a height modifier and to the character capsule. Entering or leaving
 * restarts a 0..1 timer from the current height, so reversing mid-change continues smoothly from
 * where it was. The timer spans changeTime_OnEnter or changeTime_OnLeave seconds, and when the
 * leave blend reaches 1, ForceExit returns the zone to Off. instantOnStart lets an entry in the
 * first three seconds skip the blend.
 */
using UnityEngine;
using UnityEngine.Events;
using KinematicCharacterController;
using NaughtyAttributes;

public class HeightChangeZone : MonoBehaviour
{
    public float heightChange;

    public float extraColliderHeight;

    [SerializeField]
    private bool canCrouch = true;

    private KinematicCharacterMotor kinematicMotor;

    public UnityEvent onEnter = new UnityEvent();

    public UnityEvent onExit = new UnityEvent();


    [Space(20)]
    public ZoneStates currentState = ZoneStates.Off;
    [Tooltip("Makes it so if the player is inside at start it will change height instant. This is to make loading into a heightchange smoother")]
    public bool instantOnStart = false;


    [Header("= Timer = = ")]
    private float targetH;
    private float startH;

    private float current;

    public float changeTime_OnEnter;
    public float changeTime_OnLeave;

    private float timer;

    /// <summary>
    /// Counts up to startDuration seconds; after that, or after the first instant entry,
    /// instantOnStart no longer applies.
    /// </summary>
    private float startTimer;
    private float startDuration = 3;
    private bool startIsOver;



    [Header("Profiling = = ")]

    public bool useProfile;
    [ShowIf("useProfile")]
    public AnimationCurve profile;

    //get remapped curve
    private float Height // 0 - 1
    {
        get
        {
            // Lerp clamps its factor, so profile values outside 0..1 hold at startH or targetH.
            return Mathf.Lerp(startH, targetH, useProfile ? profile.Evaluate(timer) : timer);
        }
    }

    private float ExtraColHeight
    {
        get
        {
            // If extraColliderHeight is 0, return 0 to avoid unnecessary lerp
            if (extraColliderHeight == 0)
            { return 0; }

            // While Inside the extra collider height grows from 0 to extraColliderHeight; in
            // Leaving and Off it shrinks back toward 0.
            return Mathf.Lerp(
                currentState == ZoneStates.Inside ? 0 : extraColliderHeight, // Start height logic
                currentState == ZoneStates.Inside ? extraColliderHeight : 0, // End height logic
                useProfile ? profile.Evaluate(timer) : timer                 // Gradient logic
            );
        }
    }


    void Start()
    {

        kinematicMotor = PlayerController.Instance.Motor;
        startH = 0;
        currentState = ZoneStates.Off;

        MainCameraMover.instance.AddHeightModifier(HeightChange);
    }

    private void OnDestroy()
    {
        MainCameraMover.instance.RemoveHeightModifier(HeightChange);
    }

    float HeightChange()
    {
        return current;
    }
    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        currentState = ZoneStates.Inside;
        timer = 0;


        if (canCrouch == false)
        {
            PlayerController.Instance.SetCanCrouch(false);
        }
        if (instantOnStart && startIsOver == false)
        {
            // The next Update clamps 999 to 1, so the height jumps straight to heightChange.
            timer = 999; // Set to a high timer to make it instant
            startIsOver = true; // Prevents this from running again
        }

        startH = current;
        targetH = heightChange;


        onEnter?.Invoke();
    }
    void ForceExit()
    {
        currentState = ZoneStates.Off;

        if (canCrouch == false)
        {
            PlayerController.Instance.SetCanCrouch(true);
        }

        timer = 0;

        startH = current;
        targetH = heightChange;

        // Passing true leaves out the extra collider height, so the capsule returns to the plain
        // eased height.
        UpdateCapsuleCollider(true);

        onExit?.Invoke();
    }
    void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        currentState = ZoneStates.Leaving;

        if (canCrouch == false)
        {
            PlayerController.Instance.SetCanCrouch(true);
        }

        startH = current;
        targetH = 0;

        timer = 0;
    }
    void Updateheight()
    {
        current = Height;
    }

    void Update()
    {
        if (instantOnStart && startIsOver == false)
        {
            startTimer += Time.deltaTime;

            if (startTimer >= startDuration)
            {
                startIsOver = true;
            }

        }

        if (currentState == ZoneStates.Off)
            return;

        // Dividing by the change time makes the timer reach 1 after that many seconds, so 0.5 s at
        // 60 fps takes 30 frames; Abs makes a negative time act as positive.
        timer += (Time.deltaTime / Mathf.Abs(currentState == ZoneStates.Inside ? changeTime_OnEnter : changeTime_OnLeave));

        ClampTimer();
        Updateheight();
        UpdateCapsuleCollider();


        // The exact comparison works because ClampTimer sets the timer to exactly 1 once it
        // overshoots.
        if (currentState == ZoneStates.Leaving && timer == 1)
        {
            ForceExit();
        }
    }

    void UpdateCapsuleCollider(bool ignoreExtraCollHeight = false)
    {
        kinematicMotor.UpdateCapsuleHeight(HeightChange() + (ignoreExtraCollHeight ? 0 : ExtraColHeight));
    }

    void ClampTimer()
    {
        timer = Mathf.Max(0, timer);
        timer = Mathf.Min(1, timer);
    }

    public enum ZoneStates
    {
        Off,
        Inside,
        Leaving
    }
}
