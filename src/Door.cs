/*
 * Rotates a door about its local Y axis between the two angles in rotationClamps. The door is
 * either this object or a separate doorObject. Interact either opens at once or first runs a
 * handle-turning coroutine that ends by calling OpenDoor. OpenDoor picks a swing direction from
 * the current angle and the player's side, stops running coroutines and starts StartMoveDoor.
 * StartMoveDoor steps the angle each frame, then restores interaction and the collider. Angles are
 * worked on as signed -180..180 values and written back as 0..360 through the two conversion
 * helpers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Door : GenericInteractable
{
    /// <summary>
    /// Door rotation speed in degrees per second, used by StartMoveDoor; at 40, a 90° swing takes
    /// about 2.25 s.
    /// </summary>
    [SerializeField] private float openSpeed = 40;
    [SerializeField] private bool disableColliderDuringMovement = false;
    [SerializeField] private bool openInReverse = false;
    [SerializeField] private AudioClip openSound;
    [SerializeField] private AudioClip lockedSound;
    [SerializeField] private float soundDelay;
    /// <summary>
    /// Lower (x) and upper (y) limit of the door's signed local Y angle. Every move target is
    /// clamped into this range, so a move ends on one of them.
    /// </summary>
    [SerializeField] private Vector2 rotationClamps;

    [SerializeField] private bool usableOnce = false;
    [SerializeField] private bool openOnStart = false;
    [SerializeField] public bool isLocked = false;
    [SerializeField] private HospitalCorridor hospitalCorridor = null;

    private BoxCollider coll;

    private bool isOpening = false;
    /// <summary>
    /// Flipped at the start of every StartMoveDoor run, so it alternates with each move started,
    /// whichever way the door swings.
    /// </summary>
    public bool isCurrentlyOpen = false;
    private int doorDirection = 0;
    /// <summary>
    /// When true, Start replaces doorObject with this GameObject and ignores the inspector value.
    /// </summary>
    [SerializeField] private bool scriptIsOnDoor = true;
    [SerializeField] private GameObject doorObject;

    [Header("DoorAnimationVars")]
    [SerializeField] private bool useDoorOpenAnimation = false;
    [SerializeField] private GameObject handle;
    [SerializeField] private AudioClip animationSound;
    [SerializeField] private float animationSpeed = 250;
    [SerializeField] private float timeBetweenAnimationAndOpen = 0.5f;
    [SerializeField] private float animationTime = 1;
    /// <summary>
    /// Divides the handle speed during the first animation phase, making that phase slower.
    /// </summary>
    [SerializeField] private float beginningAnimationSpeedDivision = 3;
    private float doorAnimationInteractCooldown;


    private void Start()
    {
        if (scriptIsOnDoor)
        {
            doorObject = this.gameObject;
        }

        doorAnimationInteractCooldown = (openSpeed + 0.05f);
        // The collider is taken from doorObject, so it is the rotating part's collider that gets
        // toggled during moves.
        coll = doorObject.GetComponent<BoxCollider>();

        if (openOnStart)
            OpenDoor();
    }

    public override void LockedInteract()
    {
        if (lockedSound != null)
        SoundManager.Instance.PlayAudioOnLocation(lockedSound, transform.position, 1, 500, 1);
    }


    public override void Interact()
    {
        base.Interact();

        // With the handle animation, interaction is blocked at once so it can't be restarted.
        // OpenDoor runs later from the coroutine.
        if (useDoorOpenAnimation)
        {
            StartCoroutine(DoorOpenAnimation());
            CanInteract = false;
        }


        if (!useDoorOpenAnimation)
        {
            OpenDoor();
        }

        if (hospitalCorridor != null)
        {
            hospitalCorridor.DisableUpdating();
        }
    }

    private IEnumerator DoorOpenAnimation()
    {
        float timer = 0;

        if (animationSound != null)
            SoundManager.Instance.PlayAudioOnLocation(animationSound, transform.position, 1, 500, 1);
        else Debug.LogError("Animation sound is null");

        // Without a handle the turning phases are skipped, but the sound above has already played.
        if(handle == null)
        {
            OpenDoor();
            yield break;
        }

        // Phase one runs for 1.1 × animationTime seconds at animationSpeed /
        // beginningAnimationSpeedDivision / animationTime degrees per second. With the defaults
        // (250, 3, 1) that is about 83°/s, roughly 92° in total.
        while (timer < animationTime * 1.1f)
        {
            timer += Time.deltaTime;
            handle.transform.localEulerAngles += new Vector3(0, 0, (animationSpeed / beginningAnimationSpeedDivision / animationTime) * Time.deltaTime);
            yield return null;
        }
        timer = 0;
        // Phase two runs for animationTime / 0.85 seconds at the full animationSpeed /
        // animationTime rate; with the defaults, about 1.18 s at 250°/s.
        while (timer < animationTime / 0.85)
        {
            timer += Time.deltaTime;
            handle.transform.localEulerAngles += new Vector3(0, 0, (animationSpeed / animationTime) * Time.deltaTime);
            yield return null;
        }

        yield return new WaitForSeconds(timeBetweenAnimationAndOpen);
        // OpenDoor stops all coroutines, this one included, so it has to be the last step here.
        OpenDoor();
    }

    public void OpenDoor()
    {
        // usableOnce locks interaction before the move, and StartMoveDoor leaves it locked at the
        // end.
        if (usableOnce) { CanInteract = false; }

        // Looked up on this GameObject, not doorObject, on every call.
        var activateObjects = GetComponent<ActivateObjects>();
        if (activateObjects != null) activateObjects.EnableObjects();

        // StartMoveDoor re-enables the collider once the move finishes.
        if (coll != null && disableColliderDuringMovement)
            coll.enabled = false;

        if (!isOpening || isOpening)
        {
            if (openSound != null) SoundManager.Instance.PlayAudioOnLocation(openSound, transform.position, 1, 500, 1);

            // Stops an in-progress move or handle animation. It must come before the
            // StartCoroutine below, or it would stop the new move as well.
            StopAllCoroutines();

            //calculate direction from player to door
            int dir = 0;
                
            // Within 3° of the upper clamp the door always swings toward the lower one, and the
            // reverse near the lower clamp. Between the clamps it swings away from the player's
            // side of doorObject's right.
            if (Mathf.Abs(doorObject.transform.localEulerAngles.y - rotationClamps.y) < 3)
            {
                dir = -1;
            }
            else if(Mathf.Abs(doorObject.transform.localEulerAngles.y - rotationClamps.x) < 3)
            {
                dir = 1;
            }
            else dir = (int)Mathf.Sign(Vector3.Dot(PlayerData.instace.playerTransform.position - doorObject.transform.position, doorObject.transform.right));

            Debug.Log("Direction: " + dir);

            // Mathf.Sign returns 1 for a dot product of 0, so a player exactly on the door's plane
            // counts as the positive side. Reversal also flips the clamp-based cases.
            if (openInReverse)
            {
                dir = -dir;
            }

            // Adding ±360° puts the target past either clamp, so the clamp in StartMoveDoor turns
            // it into the lower (dir -1) or upper (dir 1) limit. For example, clamps (-90, 90),
            // angle 0 and dir 1 give 360, which is clamped to 90.
            StartCoroutine(StartMoveDoor(UnsignedToSinged(doorObject.transform.localEulerAngles.y) + (dir * 360)));
        }
    }

    /// <summary>
    /// Same as OpenDoor(), but it can skip the open sound.
    /// </summary>
    public void OpenDoor(bool openWithoutSound)
    {
        if (usableOnce) { CanInteract = false; }

        var activateObjects = GetComponent<ActivateObjects>();
        if (activateObjects != null) activateObjects.EnableObjects();

        if (coll != null && disableColliderDuringMovement)
            coll.enabled = false;

        if (!isOpening || isOpening)
        {
            // Unlike the parameterless version, the sound plays at doorObject's position rather
            // than this object's.
            if (openSound != null && !openWithoutSound) SoundManager.Instance.PlayAudioOnLocation(openSound, doorObject.transform.position, 1, 500, 1);

            StopAllCoroutines();

            //calculate direction from player to door
            int dir = 0;

            if (Mathf.Abs(doorObject.transform.localEulerAngles.y - rotationClamps.y) < 3)
            {
                dir = -1;
            }
            else if (Mathf.Abs(doorObject.transform.localEulerAngles.y - rotationClamps.x) < 3)
            {
                dir = 1;
            }
            else dir = (int)Mathf.Sign(Vector3.Dot(PlayerData.instace.playerTransform.position - doorObject.transform.position, doorObject.transform.right));

            Debug.Log("Direction: " + dir);

            if (openInReverse)
            {
                dir = -dir;
            }

            StartCoroutine(StartMoveDoor(UnsignedToSinged(doorObject.transform.localEulerAngles.y) + (dir * 360)));
        }
    }


    private IEnumerator StartMoveDoor(float inputTargetDegrees)
    {
        isCurrentlyOpen = !isCurrentlyOpen;
        Debug.Log("isCurrentlyOpen is now : " + isCurrentlyOpen + " \n the door that changed is : " + gameObject.name);

        // This clamp is what turns OpenDoor's ±360 offset into a real end angle.
        float targetDegrees = Mathf.Clamp(inputTargetDegrees, rotationClamps.x, rotationClamps.y);
        Debug.Log("TargetDegrees is : " + targetDegrees);

        isOpening = true;

        float timePassed = 0;
        bool hasPlayedSound = false;

        // Read in signed form to match the signed clamps across the 0/360 seam; for example, 270
        // becomes -90.
        float start = UnsignedToSinged(doorObject.transform.localEulerAngles.y);
        float degrees = start;

        bool isFinished = false;

        // Mathf.Sign returns 1 for 0, so a door already at its target takes one step forward,
        // overshoots and snaps back on the first frame.
        int direction = (int)Mathf.Sign(targetDegrees - start);

        while (!isFinished)
        {
            // Reset every frame so interaction stays blocked for the whole move.
            CanInteract = false;

            timePassed += Time.deltaTime;

            if (timePassed > soundDelay && !hasPlayedSound)
            {
                hasPlayedSound = true;
            }

            // Frame-rate independent: openSpeed degrees per second in the chosen direction.
            degrees += (openSpeed * Time.deltaTime) * direction;
            doorObject.transform.localEulerAngles = new Vector3(doorObject.transform.localEulerAngles.x, SignedToUnsigned(degrees), doorObject.transform.localEulerAngles.z);

            // Once the angle passes the target it is snapped to the exact target, so the final
            // angle never goes beyond the clamp.
            if (direction > 0)
            {
                if (degrees - targetDegrees > 0)
                {
                    doorObject.transform.localEulerAngles = new Vector3(doorObject.transform.localEulerAngles.x, SignedToUnsigned(targetDegrees), doorObject.transform.localEulerAngles.z);
                    isFinished = true;
                }
            }
            else
            {
                if (degrees - targetDegrees < 0)
                {
                    doorObject.transform.localEulerAngles = new Vector3(doorObject.transform.localEulerAngles.x, SignedToUnsigned(targetDegrees), doorObject.transform.localEulerAngles.z);
                    isFinished = true;
                }
            }

            yield return null;
        }
        PrepareDoorToBeAbleToOpenCloseAgain();
        // A usableOnce door stays non-interactable after its single move.
        if(!usableOnce) CanInteract = true;
        isOpening = false;

        if (coll != null && disableColliderDuringMovement)
            coll.enabled = true;
    }

    float UnsignedToSinged(float input)
    {
        // Maps an angle in 0..360 to -180..180: 90 stays 90, 270 becomes -90 and 180 becomes -180.
        float overflow = input % 360;
        if (overflow >= 0 && overflow < 180) return overflow;
        return overflow - 360;
    }

    float SignedToUnsigned(float input)
    {
        // Inverse of UnsignedToSinged for -180..180 input: negative values get 360 added, so -90
        // becomes 270.
        if (input >= 0 && input < 180) return input;
        return input + 360;
    }

    void PrepareDoorToBeAbleToOpenCloseAgain()
    {
    }
}
