/*
 * Scripts a car sequence: the doors and trunk swing open and shut with timed rotations and sounds,
 * the player is teleported into or out of the driver seat, and the car is started and then driven.
 * Driving is staged rather than simulated: Update slides the floor object forward and turns a hand
 * object with A and D, while a coroutine bobs the car up and down around the position captured in
 * Start. StartCar turns on the steering wheel's GenericInteractable. StartDriving destroys that
 * wheel, starts the radio and launches timers that fade the audio and reveal objects. The two
 * front doors share one cooldown flag; the trunk has none.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;

public class ImHimCarController : MonoBehaviour
{
    [SerializeField] private GameObject lilCoolFella;
    [SerializeField] private Animator lilCoolFellaAnimator;

    [Header("General Vars")]
    [SerializeField] private AudioSource radioSource;
    [SerializeField] private GameObject frontSeatDriver;
    [SerializeField] private GameObject frontSeatPass;
    [SerializeField] private Transform exitCarPos;
    [SerializeField] private Transform drivingCarPos;
    [SerializeField] private GameObject steeringWheel;
    [SerializeField] private GameObject valveInteractableObject;
    [SerializeField] private GameObject leftHandObject;
    [SerializeField] private GameObject floor;
    [SerializeField] private float timeToRotate = 1f;
    [SerializeField] private GameObject fadeoutImage;
    [SerializeField] private GameObject questioningYourMom;
    [SerializeField] private GameObject lightOjbect;

    /// <summary>
    /// Shared by both front doors. InteractCooldown sets it false for the length of a swing plus
    /// 0.1 s, and during that time ToggleDriverDoor and TogglePassDoor do nothing.
    /// </summary>
    [SerializeField] private bool canOpenClose = true;
    [SerializeField] private float timeUntilFadeOutStarts = 25f;
    [SerializeField] private float fadeOutDuration = 10f;
    [SerializeField] private float drivingSpeed = 100f;
    [SerializeField] private float turnSpeed = 5f;

    [Header("Audio")]

    [SerializeField] private AudioClip nightcallBANGERSONG;
    [SerializeField] private AudioClip openDoorSound;
    [SerializeField] private AudioClip closeDoorSound;
    [SerializeField] private AudioClip puttingKeyInKeyholeAndStartingCar;
    [SerializeField] private AudioClip engineStartSound;
    [SerializeField] private AudioClip motorRunningLoopSound;

    [SerializeField] private GameObject engineHood;
    [SerializeField] private GameObject radio;
    [SerializeField] private GameObject keyhole;
    [SerializeField] private bool engineHoodOpen = false;
    [SerializeField] private bool radioOn = false;

    [Header("Front Door Vars")]
    [SerializeField] private GameObject driverDoor;
    [SerializeField] private float driverTimeToOpen = 0.75f;
    [SerializeField] private bool driverDoorOpen = false;
    [SerializeField] private float driverDoorOpenedAngle = 65f;

    [Header("Pass Door Vars")]
    [SerializeField] private GameObject passDoor;
    [SerializeField] private float passTimeToOpen = 0.75f;
    [SerializeField] private bool passDoorOpen = false;
    [SerializeField] private float passDoorOpenedAngle = -65f;

    [Header("Driving Vars")]
    [SerializeField] private bool isInDrivingSeat = false;
    [SerializeField] private bool carIsOn = false;
    [SerializeField] private bool isDriving = false;
    [SerializeField] private AudioSource audioSource;
    /// <summary>
    /// Serialized, but Start overwrites it with the car's position. MoveUpDown then sets the
    /// position from it every frame, so moving the car some other way after Start is undone by the
    /// bobbing.
    /// </summary>
    [SerializeField] private Vector3 initialPosition;

    [Header("Shake Vars")]
    [SerializeField] private float movementDistance = 0.5f;
    [SerializeField] private float movementSpeed = 1f;

    [Header("Trunk Vars")]
    [SerializeField] private GameObject trunk;
    [SerializeField] private float trunkTimeToOpen = 0.75f;
    [SerializeField] private bool trunkOpen = false;
    [SerializeField] private float trunkOpenedAngle = 77f;

    void Start()
    {
        initialPosition = transform.position;
    }

    void Update()
    {
        // Space leaves the seat at any stage. Exiting does not clear isDriving, so the floor keeps
        // moving and A/D steering stays active.
        if (isInDrivingSeat)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                ExitDrivingSeat();
            }
        }
        if (isDriving)
        {
            MoveFloor();
            SteeringWheelMovement();
            leftHandObject.GetComponent<Animator>().SetBool("Hover", true);
        }
    }

    /// <summary>
    /// Freezes player movement and look, teleports the player to the driving position, and disables
    /// the driver door, seat and passenger door interactables. The final toggle flips the driver
    /// door, closing it if it was open, but it is skipped silently while a door cooldown is
    /// running.
    /// </summary>
    public void SitInDrivingSeat()
    {
        isInDrivingSeat = true;
        PlayerData.instace.canMove = false;
        PlayerData.instace.canRotate = false;
        PlayerData.instace.playerController.TeleportToPointInstant(drivingCarPos.position);
        driverDoor.GetComponent<GenericInteractable>().CanInteract = false;
        frontSeatDriver.GetComponent<GenericInteractable>().CanInteract = false;
        passDoor.GetComponent<GenericInteractable>().CanInteract = false;
        ToggleDriverDoor();
    }

    IEnumerator CoolGuyAnimation()
    {
        yield return new WaitForSeconds(1f);
        lilCoolFellaAnimator.SetTrigger("socialCommentary");
    }

    /// <summary>
    /// Restores movement and look, teleports the player to the exit point and flips the driver door
    /// again. The door, seat and passenger-door interactables stay disabled.
    /// </summary>
    public void ExitDrivingSeat()
    {
        isInDrivingSeat = false;
        PlayerData.instace.canMove = true;
        PlayerData.instace.canRotate = true;
        PlayerData.instace.playerController.TeleportToPointInstant(exitCarPos.position);
        ToggleDriverDoor();
    }

    /// <summary>
    /// The engine start sound plays at volume 0.3. The looping engine source starts 5.5 s later
    /// (0.5 s + 5 s in StartLoopingEngineSound), and the fella's animation trigger fires after 1 s.
    /// Disabling the keyhole collider means raycasts no longer hit it.
    /// </summary>
    public void StartCar()
    {
        carIsOn = true;
        SoundManager.Instance.PlayAudio(engineStartSound, 0.3f);
        steeringWheel.GetComponent<GenericInteractable>().CanInteract = true;
        StartCoroutine(StartLoopingEngineSound());
        keyhole.GetComponent<BoxCollider>().enabled = false;
        StartCoroutine(CoolGuyAnimation());
    }

    /// <summary>
    /// Once isDriving is set, Update moves the floor and steers every frame. FadeOutImage and
    /// FadeOutSong both count from this call, so with defaults the image appears at 25 s and the
    /// audio fade starts at 32.5 s.
    /// </summary>
    public void StartDriving()
    {
        radioSource.Play();
        StartCoroutine(MoveUpDown());
        Destroy(steeringWheel);
        valveInteractableObject.SetActive(true);
        isDriving = true;
        StartCoroutine(FadeOutSong());
        StartCoroutine(FadeOutImage());

    }

    IEnumerator MoveUpDown()
    {
        while (true)
        {
            // Bobs by plus or minus movementDistance around initialPosition. With the defaults
            // (speed 1, distance 0.5), one full cycle takes 2π, about 6.3 s. The loop has no exit,
            // and nothing in this class stops it.
            float verticalOffset = Mathf.Sin(Time.time * movementSpeed) * movementDistance;

            transform.position = initialPosition + new Vector3(0, verticalOffset, 0);

            yield return null;
        }
    }

    IEnumerator FadeOutSong()
    {
        float elapsedTime = 0f;

        // Waits 7.5 s longer than FadeOutImage, so the audio fade begins after the image is shown.
        yield return new WaitForSeconds(timeUntilFadeOutStarts + 7.5f);

        while (elapsedTime < fadeOutDuration)
        {
            elapsedTime += Time.deltaTime;

            // Both volumes fall by elapsed/fadeOutDuration. With a 10 s fade, after 5 s the radio
            // is at 0.5 and the engine source, which started at 0.5, is at 0. The radio reaches 0
            // at 10 s.
            audioSource.volume = 0.5f - (elapsedTime / fadeOutDuration);
            radioSource.volume = 1f - (elapsedTime / fadeOutDuration);
            yield return null;
        }
        // With defaults, questioningYourMom appears 32.5 + 10 + 3 = 45.5 s after StartDriving.
        yield return new WaitForSeconds(3f);
        questioningYourMom.SetActive(true);
    }

    IEnumerator FadeOutImage()
    {
        yield return new WaitForSeconds(timeUntilFadeOutStarts);
        fadeoutImage.SetActive(true);
    }

    IEnumerator StartLoopingEngineSound()
    {
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(5f);
        audioSource.Play();
    }

    public void ToggleDriverDoor()
    {
        if (canOpenClose)
        {
            // The state flips before the coroutine starts, so the coroutine gets the new state:
            // true means swing open by the positive angle.
            driverDoorOpen = !driverDoorOpen;
            StartCoroutine(ToggleObjectOpenClose(driverDoor, driverDoorOpen, driverTimeToOpen, driverDoorOpenedAngle));
            StartCoroutine(InteractCooldown(driverTimeToOpen));
        }
    }

    public void TogglePassDoor()
    {
        if (canOpenClose)
        {
            passDoorOpen = !passDoorOpen;
            StartCoroutine(ToggleObjectOpenClose(passDoor, passDoorOpen, passTimeToOpen, passDoorOpenedAngle));
            StartCoroutine(InteractCooldown(passTimeToOpen));
        }
    }

    /// <summary>
    /// With the default 0.75 s swing, both doors stay locked for 0.85 s.
    /// </summary>
    IEnumerator InteractCooldown(float cooldown)
    {
        canOpenClose = false;
        yield return new WaitForSeconds(cooldown + 0.1f);
        canOpenClose = true;
    }

    /// <summary>
    /// Rotates relative to the object's current rotation: +openedAngle to open and -openedAngle to
    /// close, so each open/close pair returns to the start pose. Here t = elapsed/timeToOpen, so
    /// 0.375 s into a 0.75 s driver swing the door is halfway, about 32.5° in.
    /// </summary>
    IEnumerator ToggleObjectOpenClose(GameObject toggledObject, bool isOpen, float timeToOpen, float openedAngle)
    {
        float timeElapsed = 0;

        float desiredRotation;

        if (isOpen)
        {
            desiredRotation = openedAngle;
        }
        else
        {
            desiredRotation = -openedAngle;
        }
        StartCoroutine(DoorSound(isOpen));

        Quaternion startingRotation = toggledObject.transform.rotation;
        // Multiplying on the right applies the turn about the object's own local Y axis.
        Quaternion targetRotation = startingRotation * Quaternion.Euler(0, desiredRotation, 0);

        while (timeElapsed < timeToOpen)
        {
            float t = timeElapsed / timeToOpen;
            toggledObject.transform.rotation = Quaternion.Slerp(startingRotation, targetRotation, t);

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        yield return null;
    }

    public void OpenTrunk()
    {
        // Unlike the doors, the trunk checks no cooldown, so each call starts a new swing
        // immediately from the current pose.
        trunkOpen = !trunkOpen;
        StartCoroutine(ToggleOpenTrunk());
    }

    IEnumerator ToggleOpenTrunk()
    {
        float timeElapsed = 0;

        float desiredRotation;

        if (trunkOpen)
        {
            desiredRotation = trunkOpenedAngle;
            // The light follows the target state at the start of the swing, not at its end.
            lightOjbect.SetActive(true);
        }
        else
        {
            desiredRotation = -trunkOpenedAngle;
            lightOjbect.SetActive(false);
        }
        StartCoroutine(DoorSound(trunkOpen));

        Quaternion startingRotation = trunk.transform.rotation;
        // The trunk hinges about its local X axis, while the doors turn about Y.
        Quaternion targetRotation = startingRotation * Quaternion.Euler(desiredRotation, 0, 0);

        while (timeElapsed < trunkTimeToOpen)
        {
            float t = timeElapsed / trunkTimeToOpen;
            trunk.transform.rotation = Quaternion.Slerp(startingRotation, targetRotation, t);

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// When openDoorSound is assigned, it plays at the start of every swing, opening or closing. A
    /// closing swing also plays closeDoorSound after driverTimeToOpen - 0.05 s (0.7 s by default),
    /// and this delay is used for the passenger door and the trunk too.
    /// </summary>
    IEnumerator DoorSound(bool useOpeningSound)
    {
        if (openDoorSound != null)
        {
            SoundManager.Instance.PlayAudio(openDoorSound, 1f);
        }

        if (!useOpeningSound)
        {
            yield return new WaitForSeconds(driverTimeToOpen - 0.05f);
            SoundManager.Instance.PlayAudio(closeDoorSound, 1f);
        }

        yield return null;
    }

    /// <summary>
    /// Rotates the hand object about Z at turnSpeed degrees per second, 5°/s by default. D lowers
    /// the angle and A raises it, so holding both cancels out.
    /// </summary>
    void SteeringWheelMovement()
    {
        if (Input.GetKey(KeyCode.D))
        {
            leftHandObject.transform.eulerAngles -= new Vector3(0, 0, turnSpeed) * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.A))
        {
            leftHandObject.transform.eulerAngles += new Vector3(0, 0, turnSpeed) * Time.deltaTime;
        }
    }

    void MoveFloor()
    {
        Vector3 direction = Vector3.forward;
        // Translate moves along the floor's own forward axis at drivingSpeed units per second,
        // about 1.67 units per frame at 60 fps with the default 100. The next line pins world x to
        // -0.75, which removes any sideways drift.
        floor.transform.Translate(direction * drivingSpeed * Time.deltaTime);

        floor.transform.position = new Vector3(-0.75f, floor.transform.position.y, floor.transform.position.z);
    }

}
