/*
 * Drives a hinged door that swings a pivot transform between a closed rest angle and two open
 * angles, either with its own rotation coroutine or, when an Animator is present, through Animator
 * triggers. Interact picks the next position from the current resting position and the side of the
 * pivot the player stands on, plays a matching FMOD event, and turns interaction off until the
 * move finishes. Every path shares the CanInteract flag: the coroutine restores it when
 * animatorShouldEnableInteract is off, and otherwise AnimationEnableInteract has to be called.
 * Positions are encoded as 0 closed, 1 opened by angleIn and -1 opened by -angleOut.
 */
using FMODUnity;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class GenericDoor : GenericInteractable
{
    [Space]
    [Header("Start position of the door")] [SerializeField] [Range(-1, 1)] int startPos = 0;

    [Header("Make sure door is set up correctly.")]
    [SerializeField] Transform parentOfPivot;
    [SerializeField] Transform pivot;

    [Header("If door should be locked at start.")] public bool locked = false;

    [Header("If door can be opened In and Out.")] [SerializeField] bool openIn = true;
    [SerializeField] bool openOut = true;

    [Header("Open door angles.")] [SerializeField] [Range(0, 180)] float angleIn = 45;
    [SerializeField] [Range(0, 180)] float angleOut = 45;
    [SerializeField] bool shouldDisableColliderOnMove = true;

    [Header("The speed at which doors will open/close.")] [SerializeField] float doorSpeed = 1;

    [Header("If door can be interacted with if locked")] public bool canInteractLocked = true;
    [Header("If the Interact should be enabled from the animation.")] [SerializeField] bool animatorShouldEnableInteract = false;
    [SerializeField] bool hasLockedAnimation = false;

    [Space]
    [SerializeField] bool useOnce = false;
    /// <summary>
    /// Set once a useOnce door has been used, so AnimationEnableInteract keeps it disabled
    /// afterwards.
    /// </summary>
    bool hasUsed = false;

    [Space]
    [Header("Sound Effects")]
    [SerializeField]
    [DisableIf("overrideDoorSfx")]
    private FMODUnity.EventReference doorSFX;
    [SerializeField] private bool overrideDoorSfx;
    [SerializeField] private UnityEvent openDoorSfxOverride;
    [SerializeField] private UnityEvent closeDoorSfxOverride;
    /// <summary>
    /// Name of the FMOD parameter that receives the DoorSoundState value, so a single doorSFX event
    /// covers every door sound.
    /// </summary>
    private const string FMOD_SFX_PARAMETER = "WoodenDoorInteract";

    /// <summary>
    /// doorRestingPos is the position the door last moved to and targetDoorPos is where the next
    /// move goes, both in the -1/0/1 encoding.
    /// </summary>
    int doorRestingPos;
    int targetDoorPos;

    Collider doorCollider;
    Animator doorAnimator;

    /// <summary>
    /// False until the first opening or until GetKeyNum returns 0, and it decides whether an
    /// opening plays the Unlocked or the Open sound.
    /// </summary>
    private bool hasBeenUnlocked = false;

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        // Missing references fall back to the hierarchy: this object's parent acts as the pivot
        // and the pivot's parent as parentOfPivot.
        if (pivot == null)
        {
            pivot = transform.parent;
        }
        if (parentOfPivot == null)
        {
            parentOfPivot = pivot.parent;
        }

        // Sets door in the correct position at the start
        switch (startPos)
        {
            case 0:
                pivot.localRotation = Quaternion.identity;
                break;
            case 1:
                pivot.localRotation = Quaternion.Euler(0, angleIn, 0);
                break;
            case -1:
                pivot.localRotation = Quaternion.Euler(0, -angleOut, 0);
                break;
            default:
                break;
        }

        // Sets paramaters necessery to open the door.
        doorRestingPos = startPos;
        // A locked door stays interactable only when it has a locked animation and
        // canInteractLocked allows it.
        if ((locked && !hasLockedAnimation) || (locked && !canInteractLocked)) { CanInteract = false; };


        // Clamping to a tiny positive value keeps the per-frame step in AnimateDoor positive,
        // since a negative speed would make progress shrink and the swing loop never end.
        doorSpeed = Mathf.Clamp(doorSpeed, 0.000001f, float.MaxValue);
        doorCollider = GetComponent<Collider>();
        // Without an Animator, AnimateDoor restores CanInteract itself, so the animation-driven
        // flag is forced off.
        doorAnimator = GetComponent<Animator>();
        // Makes sure the parameter is off if there is no animator on the door.
        if (doorAnimator == null) { animatorShouldEnableInteract = false; }
    }

    public override void Interact()
    {
        // Computed first so the trigger and sound below match the direction, e.g. a resting
        // position of 1 gives 0, which means close.
        targetDoorPos = GetTargetDoorPos(doorRestingPos);

        if (!hasBeenUnlocked)
        {
            // A GetKeyNum result of 0 counts as already unlocked, so the first opening plays the
            // plain Open sound instead of Unlocked.
            if (GetKeyNum() == 0)
            {
                hasBeenUnlocked = true;
            }
        }

        // Logic to see if the door should be interactable after pressed.
        if ((hasLockedAnimation && locked) || !locked) { CanInteract = false; };

        // At this point interaction is off, unless the door is locked without a locked animation,
        // and it returns when the coroutine or the animation ends.
        if (doorAnimator == null)
        {
            AnimationStartAnimatingDoor();
        }
        else
        {
            // A locked door with a locked animation only plays the locked trigger and sound, then
            // returns early and skips the useOnce lock and base.Interact.
            if (hasLockedAnimation && locked)
            {
                doorAnimator.SetTrigger("locked");
                PlayDoorSound(DoorSoundState.Locked);
                return;
            }

            if (targetDoorPos == 0)
            {
                doorAnimator.SetTrigger("close");
                PlayDoorSound(DoorSoundState.Close);
            }
            else
            {
                doorAnimator.SetTrigger("open");
                // The first opening plays the Unlocked variant, and setting hasBeenUnlocked makes
                // later openings play Open.
                PlayDoorSound(hasBeenUnlocked ? DoorSoundState.Open : DoorSoundState.Unlocked);
                hasBeenUnlocked = true;
            }
        }


        // After its first use the door locks itself, and hasUsed stops AnimationEnableInteract
        // from turning interaction back on.
        if (useOnce && !locked)
        {
            LockDoor();
            hasUsed = true;
        }

        base.Interact();
    }

    public override void LockedInteract()
    {
        if (hasLockedAnimation)
        {
            doorAnimator.SetTrigger("locked");
            CanInteract = false;
            PlayDoorSound(DoorSoundState.Locked);
            onLockedInteract?.Invoke();
        }
    }

    /// <summary>
    /// With overrideDoorSfx set, the Locked state invokes closeDoorSfxOverride and stops, while
    /// other states invoke openDoorSfxOverride. The FMOD event then plays at the interaction origin
    /// or at the pivot, with the state as its parameter value, and any exception is logged instead
    /// of thrown.
    /// </summary>
    private void PlayDoorSound(DoorSoundState state, bool playAtInteractPoint = true)
    {
        try
        {
            if (overrideDoorSfx)
            {
                if (state == DoorSoundState.Locked && closeDoorSfxOverride != null)
                {
                    closeDoorSfxOverride?.Invoke();
                    return;
                }

                openDoorSfxOverride?.Invoke();
            }

            Debug.Log("Playing sound: " + state.ToString());

            if (doorSFX.IsNull)
            {
                return;
            }

            var instance = AudioManager.CreateEventInstance(doorSFX);

            if (!instance.isValid())
            {
                return;
            }

            AudioManager.SetEventInstancePos(instance, playAtInteractPoint ? GetOriginPos() : pivot.position);

            // The parameter gets the enum's integer, e.g. Unlocked sends 3.
            instance.setParameterByName(FMOD_SFX_PARAMETER, (int)state);

            instance.start();

            AudioManager.CleanUpSpecific(instance, false);
        }
        catch
        {
            Debug.LogError($"Could not play sound on {gameObject.name}", this);
        }

    }

    /// <summary>
    /// Maps a position code to a Y angle: 0 gives 0, positive gives angleIn and negative gives
    /// -angleOut, so with angleOut 45 a value of -1 gives -45.
    /// </summary>
    private float GetRotOfPos(int i)
    {
        if (i == 0)
        {
            return 0;
        }
        if (i > 0)
        {
            return angleIn;
        }
        return -angleOut;
    }

    /// <summary>
    /// Rotates the pivot's local Y from originalRot to targetRot over doorSpeed seconds with
    /// SmoothStep easing, and can switch the collider off during the move.
    /// </summary>
    IEnumerator AnimateDoor(float targetRot, float originalRot)
    {
        pivot.localRotation = Quaternion.Euler(pivot.localRotation.z, originalRot, pivot.localRotation.z);

        float elapsedTime = 0.0f;

        if (shouldDisableColliderOnMove) { doorCollider.enabled = false; }
        while (elapsedTime <= 1)
        {
            // Progress goes from 0 to 1 by deltaTime / doorSpeed each frame, so with doorSpeed 2
            // at 60 fps the swing takes about 120 frames, roughly 2 seconds.
            elapsedTime += Time.deltaTime * (1 / doorSpeed);

            // SmoothStep clamps the progress that passes 1 on the last frame, so the final
            // rotation lands exactly on targetRot, and LerpAngle takes the shorter way round.
            float rot = Mathf.LerpAngle(originalRot, targetRot, Mathf.SmoothStep(0, 1, elapsedTime));
            pivot.localRotation = Quaternion.Euler(pivot.localRotation.x, rot, pivot.localRotation.z);
            yield return null;
        }
        if (shouldDisableColliderOnMove) { doorCollider.enabled = true; }

        // Only enable interact if the door is not animating.
        if (!animatorShouldEnableInteract)
        {
            // When animatorShouldEnableInteract is set, turning interaction back on is left to
            // AnimationEnableInteract.
            CanInteract = true;
        }

        yield return null;
    }

    /// <summary>
    /// An open door always closes. A closed door opens to 1 when the player is on the non-positive
    /// side of pivot.right and openIn is set, or whenever openOut is false, and otherwise opens to
    /// -1. Because &amp;&amp; binds tighter than ||, openOut false gives 1 even when openIn is
    /// false as well.
    /// </summary>
    int GetTargetDoorPos(int current)
    {
        if (current == 1 || current == -1)
        {
            return 0;
        }

        // Determine if it should open in or out based off of if the players front is negative or positive.
        else if (Vector3.Dot(pivot.right, PlayerData.instace.playerTransform.position - pivot.position) <= 0 && openIn || openOut == false)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Opens the door in a certain direction
    /// </summary>
    /// <param name="i"> 1 OR -1. -1 will open door ins, 1 will open door out</param>
    public void OpenDoor(int i = 1)
    {
        // Only 1 and -1 are accepted, and 1 maps to isForward true.
        if (i != 1 && i != -1)
        {
            Debug.LogError("OpenDoor recieved an int that's not 1 or -1");
            return;
        }
        Debug.LogError("This function should be switched out for the bool one");
       

        OpenDoor(i == 1);

    }
    /// <summary>
    /// Opens the door in a certain direction
    /// </summary>
    /// <param name="isForward"> -1 will open door ins, 1 will open door out</param>
    public void OpenDoor(bool isForward)
    {
        // Skips GetTargetDoorPos and the locked flag, so the caller chooses the side: true gives 1
        // (angleIn) and false gives -1 (-angleOut).
        targetDoorPos = isForward ? 1 : -1;
        CanInteract = false;
        if (doorAnimator == null)
        {
            AnimationStartAnimatingDoor();
        }
        else
        {
            doorAnimator.SetTrigger("open");
        }

        PlayDoorSound(DoorSoundState.Open);
    }

    public void CloseDoor()
    {
        // Same flow as OpenDoor with a target of 0, so the swing ends at rotation 0.
        targetDoorPos = 0;
        CanInteract = false;
        if (doorAnimator == null)
        {
            AnimationStartAnimatingDoor();
        }
        else
        {
            doorAnimator.SetTrigger("close");

        }

        PlayDoorSound(DoorSoundState.Close);
    }

    public void LockDoor()
    {
        locked = true;
        // A door that has a locked animation and allows locked interaction stays interactable
        // while locked.
        if (!hasLockedAnimation || !canInteractLocked)
        {
            CanInteract = false;
        }
    }

    public void UnlockDoor()
    {
        locked = false;
        // Mirrors LockDoor by giving interaction back only where locking took it away.
        if (!hasLockedAnimation || !canInteractLocked)
        {
            CanInteract = true;
        }
    }

    /// <summary>
    /// Starts the swing from the resting angle to the target angle and records the target as the
    /// new resting position right away, so the next GetTargetDoorPos already treats the door as
    /// moved. For example, resting 0 and target -1 swings from 0 to -angleOut, and a later Interact
    /// returns 0.
    /// </summary>
    public void AnimationStartAnimatingDoor()
    {
        StartCoroutine(AnimateDoor(GetRotOfPos(targetDoorPos), GetRotOfPos(doorRestingPos)));
        doorRestingPos = targetDoorPos;
    }

    /// <summary>
    /// Sets CanInteract from the door state: off for a used useOnce door or a locked door with
    /// canInteractLocked off, and on otherwise.
    /// </summary>
    public void AnimationEnableInteract()
    {
        if (useOnce && hasUsed)
        {
            CanInteract = false;
        }
        else if (!canInteractLocked && locked)
        {
            CanInteract = false;
        }
        else
        {
            CanInteract = true;
        }
    }

    public void ChangeCanInteractLocked(bool canInteractLockedState)
    {
        canInteractLocked = canInteractLockedState;
    }

    /// <summary>
    /// The values are explicit because PlayDoorSound sends them as the FMOD parameter value.
    /// </summary>
    private enum DoorSoundState
    {
        Open = 0,
        Close = 1,
        Locked = 2,
        Unlocked = 3
    }
}
