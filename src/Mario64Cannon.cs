/*
 * Takes over the player when they enter the trigger. It disables movement and the viewmodel, plays
 * the load sound and animation, and pins the camera to the outer point for the length of the
 * cannonReady clip. Aiming follows: the camera follows the inner pivot while W, A, S and D rotate
 * it. Space ends aiming and fires the player along the pivot's forward, then restores control.
 * running blocks re-entry until that sequence finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mario64Cannon : MonoBehaviour
{
    [SerializeField]
    GameObject cosmetics;
    [SerializeField]
    Animator cannonAnim;

    [SerializeField]
    AnimationClip cannonReady;

    [SerializeField]
    Transform cannonCameraOuter;

    [SerializeField]
    Transform cannonCameraInner;


    [SerializeField]
    AudioClip cannonLoad;

    [SerializeField]
    AudioClip cannonMove;
    [SerializeField]
    AudioClip cannonFire;

    [SerializeField]
    GameObject MarioUi;

    GameObject SavedMarioUi;
    /// <summary>
    /// The inner pivot's rotation at Start; every run resets the aim to it, so aiming from an
    /// earlier shot does not carry over.
    /// </summary>
    Quaternion initialOutsideCamRot;
    /// <summary>
    /// Set after InitializeCannon and cleared in UnInitializeCannon.
    /// </summary>
    bool running;
    bool cannonControls;
    Transform mainCam;

    private void Start()
    {
        initialOutsideCamRot = cannonCameraInner.rotation;
    }

    void OnTriggerEnter(Collider other)
    {
        if (running)
        {
            return;
        }

        if (other.gameObject.CompareTag("Player"))
        {
            InitializeCannon();
            running = true;
        }
    }

    void InitializeCannon()
    {
        // Cached for both coroutines, which write the camera pose every frame while it is
        // decoupled from the player.
        mainCam = PlayerData.instace.playerCameraTransform;
        PlayerData.instace.cameraDecoupled = true;
        PlayerData.instace.canMove = false;

        ViewmodelHandler.Instance.gameObject.SetActive(false);

        SoundManager.Instance.PlayAudio(cannonLoad, 1);


        cannonAnim.SetTrigger("play");
        cannonCameraInner.rotation = initialOutsideCamRot;
        // The wait follows the clip's length, not the state the animator is actually in.
        StartCoroutine(UpdateIntroCamera(cannonReady.length));

    }

    void UnInitializeCannon()
    {
        PlayerData.instace.cameraDecoupled = false;
        PlayerData.instace.canMove = true;
        ViewmodelHandler.Instance.gameObject.SetActive(true);
        // Points the player's view along the final aim, so the look direction carries on after
        // launch.
        PlayerData.instace.playerController.SetCameraForward(cannonCameraInner.forward);
        Destroy(SavedMarioUi);

        running = false;
    }

    IEnumerator UpdateIntroCamera(float legnth)
    {
        float elapsedtime = 0;
        // Accumulates deltaTime, so a 1.5 second clip keeps the camera at the outer point for
        // about 90 frames at 60 fps.
        while (elapsedtime < legnth)
        {
            elapsedtime += Time.deltaTime;

            mainCam.position = cannonCameraOuter.position;
            mainCam.rotation = cannonCameraOuter.rotation;


            yield return null;
        }
        cannonControls = true;
        // The field of view narrows to 25 while aiming and is reset to a fixed 60 afterwards, not
        // to the value it had before.
        mainCam.GetComponent<Camera>().fieldOfView = 25;
        StartCoroutine(cannonControlUpdate());

    }

    IEnumerator cannonControlUpdate()
    {
        float rotationSpeed = 30;
        bool isMoving = false;

        // Kept so UnInitializeCannon can destroy this instance.
        SavedMarioUi = Instantiate(MarioUi);

        // Needs an AudioSource on this same object for the move sound.
        AudioSource source = GetComponent<AudioSource>();

        while (cannonControls)
        {
            mainCam.position = cannonCameraInner.position;
            mainCam.rotation = cannonCameraInner.rotation;

            isMoving = false;

            if (Input.GetKey(KeyCode.W))
            {
                // Rotate works in local space, so W and S pitch the pivot and D and A yaw it, at
                // 30 degrees per second. Pressing opposite keys together cancels the rotation but
                // still counts as moving.
                cannonCameraInner.transform.Rotate(Vector3.right, rotationSpeed * Time.deltaTime);
                isMoving = true;
            }
            if (Input.GetKey(KeyCode.S))
            {
                cannonCameraInner.transform.Rotate(Vector3.left, rotationSpeed * Time.deltaTime);
                isMoving = true;
            }
            if (Input.GetKey(KeyCode.D))
            {
                cannonCameraInner.transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
                isMoving = true;
            }
            if (Input.GetKey(KeyCode.A))
            {
                cannonCameraInner.transform.Rotate(Vector3.down, rotationSpeed * Time.deltaTime);
                isMoving = true;
            }

            if (isMoving)
            {
                // The sound is restarted only when it has stopped, so holding a key keeps one
                // playback going, and any frame with no key stops it.
                if (!source.isPlaying)
                {
                    source.clip = cannonMove;
                    source.Play();
                }
            }
            else
            {
                source.Stop();
            }

            // Setting the flag ends the loop on its next check, after this frame's yield.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                cannonControls = false;
            }
            yield return null;
        }

        mainCam.GetComponent<Camera>().fieldOfView = 60;
        // The player is teleported first and then given a velocity of 100 along the pivot's
        // unit-length forward.
        PlayerData.instace.playerController.TeleportToPointInstant(cannonCameraInner.position);
        PlayerData.instace.playerController.AddVelocity(cannonCameraInner.forward * 100);
        SoundManager.Instance.PlayAudio(cannonFire, 1);
        UnInitializeCannon();

    }
}
