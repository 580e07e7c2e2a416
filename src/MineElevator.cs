/*
 * Drives a kinematic elevator whose goal pose PhysicsMover reads from UpdateMovement each step.
 * Elevate starts a sequence that closes the door, travels from startPos to endPos over liftTime
 * seconds, then opens the door. After each trip the two markers swap, so the next trip goes back.
 * Cooldown blocks new trips until the elevator arrives, or until LeverFailSafe fires liftTime + 6
 * seconds later. DisableInteraction switches the listed torch interactables off and arms the
 * sounds, and ResetCooldown switches them back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KinematicCharacterController;

[RequireComponent(typeof(PhysicsMover))]
public class MineElevator : MonoBehaviour, IMoverController
{
    #region Effects
    /// <summary>
    /// Switched off when a trip is armed and back on when cooldown ends; an empty list only logs an
    /// error.
    /// </summary>
    [SerializeField] private List<TorchInteractable> genericTorchInteractables;
    [SerializeField] AnimationCurve Animcurve;
    [SerializeField] AudioClip movingSound;
    [SerializeField] float movingVolume;
    [SerializeField] AudioClip doorShutSound;
    [SerializeField] float doorShutVolume;
    [SerializeField] AudioClip finishedSound;
    [SerializeField] float finishedVolume;
    GameObject loopingAudioSource;
    [SerializeField] Transform soundLocation;
    /// <summary>
    /// One-shot sound flags, all armed by DisableInteraction and each cleared when its sound plays,
    /// so every sound plays at most once per arming.
    /// </summary>
    bool canPlayDoorShutSound = false;
    bool canPlayDoorOpenSound = false;
    bool canPlayMovingSound = false;
    bool canPlayFinishedSound = false;
    [SerializeField] public float liftTime;
    /// <summary>
    /// timer counts down from liftTime during travel; doorTimer counts down from 1 during each door
    /// swing.
    /// </summary>
    float timer = 0;
    float doorTimer = 0;
    #endregion

    #region Local variables
    PhysicsMover mover;
    [SerializeField] Transform startPos;
    [SerializeField] Transform endPos;
    [SerializeField] Transform doorOrigin;
    /// <summary>
    /// cooldown rejects Elevate calls; elevating and dooring pick the phase in UpdateMovement, and
    /// doorClosed records which way the last door swing went.
    /// </summary>
    bool cooldown = false;
    bool elevating = false;
    bool dooring = false;
    bool doorClosed = false;
    /// <summary>
    /// Position held while idle, taken from the current start marker.
    /// </summary>
    Vector3 pos;
    Quaternion rot;
    IEnumerator failSafeCoroutine;
    #endregion

    #region Start() and UpdateMovement()
    // Start is called before the first frame update
    void Start()
    {
        mover = GetComponent<PhysicsMover>();
        // Registers this component as the controller so PhysicsMover calls UpdateMovement.
        mover.MoverController = this;

        pos = startPos.position;
        rot = startPos.rotation;

        // Detaches the markers so they keep their world positions while the elevator moves; as
        // children they would move along with it.
        startPos.parent = null;
        endPos.parent = null;
    }
    /// <summary>
    /// While idle, holds the elevator at pos and runs any pending door swing; while elevating,
    /// interpolates the pose along the path.
    /// </summary>
    public void UpdateMovement(out Vector3 goalPosition, out Quaternion goalRotation, float deltaTime)
    {
        if (!elevating)
        {
            goalPosition = pos;
            goalRotation = transform.rotation;

            if (dooring)
            {
                doorTimer -= Time.deltaTime;
                if (doorClosed)
                {
                    if (canPlayDoorOpenSound)
                    {
                        canPlayDoorOpenSound = false;
                        SoundManager.Instance.PlayAudioOnLocation(doorShutSound, soundLocation.position, doorShutVolume, 35);
                    }

                    // doorClosed is true here, so this swing opens the door, with the angle
                    // Lerp(94.81, 0, curve(doorTimer)) as doorTimer falls from 1 to 0.
                    float lerp = Mathf.Lerp(94.81f, 0f, Animcurve.Evaluate(doorTimer));
                    doorOrigin.localRotation = Quaternion.Euler(0, lerp, 0);
                }
                else
                {
                    Debug.Log("Closing");
                    if (canPlayDoorShutSound)
                    {
                        canPlayDoorShutSound = false;
                        SoundManager.Instance.PlayAudioOnLocation(doorShutSound, soundLocation.position, doorShutVolume, 35);
                    }

                    float lerp = Mathf.Lerp(0f, 94.81f, Animcurve.Evaluate(doorTimer));
                    doorOrigin.localRotation = Quaternion.Euler(0, lerp, 0);
                }

                // When a swing ends, doorClosed flips: a finished close starts travel, while a
                // finished open leaves the elevator idle. doorTimer is reset to 1 for the next
                // swing.
                if (doorTimer <= 0)
                {
                    doorClosed = !doorClosed;
                    if (doorClosed)
                    {
                        elevating = true;
                        if (canPlayMovingSound)
                        {
                            canPlayMovingSound = false;
                            loopingAudioSource = SoundManager.Instance.PlayLoopingAudioOnLocation(movingSound, soundLocation.position, movingVolume, 25f);
                        }

                        // The shake lasts liftTime, matching the travel time.
                        ScreenShake.Instance.Shake(liftTime, 0.02f, ScreenShake.ShakeCurveType.ShakeCurveContinuous);
                    }
                    doorTimer = 1f;
                    dooring = false;
                }
            }
        }
        else
        {
            timer -= Time.deltaTime;
            // timer / liftTime falls from 1 to 0, so the pose moves from startPos toward endPos;
            // with liftTime 10 and timer 2.5 the curve is sampled at 0.25.
            goalPosition = Vector3.Lerp(endPos.position, startPos.position, Animcurve.Evaluate(timer / liftTime));
            goalRotation = Quaternion.Lerp(endPos.rotation, startPos.rotation, Animcurve.Evaluate(timer / liftTime));
            if (loopingAudioSource != null)
            {
                loopingAudioSource.transform.position = soundLocation.position;
            }
            if (timer <= 0)
            {
                elevating = false;
                if (loopingAudioSource != null)
                {
                    SoundManager.Instance.RemoveLoopingSound(loopingAudioSource);
                    loopingAudioSource = null;
                }
                // The cooldown reset and the fail-safe stop happen only inside this flag check; if
                // the flags were not armed, LeverFailSafe is what clears cooldown.
                if (canPlayFinishedSound)
                {
                    canPlayFinishedSound = false;
                    SoundManager.Instance.PlayAudioOnLocation(finishedSound, soundLocation.position, finishedVolume, 35);
                    ResetCooldown();
                    if(failSafeCoroutine != null)
                    {
                        StopCoroutine(failSafeCoroutine);
                    }
                }


                // Swapping the markers makes the next trip run the opposite way, and the held
                // position becomes the arrival point.
                Transform temp = startPos;
                startPos = endPos;
                endPos = temp;
                pos = startPos.position;
                rot = startPos.rotation;

                // Starts the opening swing; doorClosed is true, so UpdateMovement takes the
                // opening branch.
                dooring = true;
            }
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Ignored while cooldown is set. Any earlier fail-safe is stopped before a new one starts, so
    /// only one is pending.
    /// </summary>
    public void Elevate()
    {
        if (!cooldown)
        {
            timer = liftTime;
            doorTimer = 1f;
            cooldown = true;
            dooring = true;
            if(failSafeCoroutine != null)
            {
                StopCoroutine(failSafeCoroutine);
            }
            failSafeCoroutine = LeverFailSafe();
            StartCoroutine(failSafeCoroutine);
        }
    }
    /// <summary>
    /// Arms every one-shot sound flag and stops the torches from being used during the trip.
    /// </summary>
    public void DisableInteraction()
    {
        canPlayDoorOpenSound = true;
        canPlayDoorShutSound = true;
        canPlayFinishedSound = true;
        canPlayMovingSound = true;
        if (genericTorchInteractables.Count > 0)
        {
            foreach (TorchInteractable component in genericTorchInteractables)
            {
                component.CanInteract = false;
            }
        }
        else
        {
            Debug.LogError("GenericTorchInteractables missing reference");
        }
    }

    private void ResetCooldown()
    {
        if (genericTorchInteractables.Count > 0)
        {
            foreach (TorchInteractable component in genericTorchInteractables)
            {
                component.CanInteract = true;
            }
        }
        else
        {
            Debug.LogError("GenericTorchInteractables missing reference");
        }
        cooldown = false;
    }

    /// <summary>
    /// Clears cooldown if the trip has not finished in time, for example after 16 seconds when
    /// liftTime is 10.
    /// </summary>
    IEnumerator LeverFailSafe()
    {
        yield return new WaitForSeconds(liftTime + 6f);
        ResetCooldown();
        failSafeCoroutine = null;
    }
    #endregion
}
