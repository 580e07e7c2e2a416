/*
 * Hands the view from ScreenCamera back to a detached player camera that keeps backing away.
 * EnableEffect places ScreenCamera at the player camera, moves the player camera to
 * PlayerCameraPos, restarts the music parented to that camera and starts EffectUpdate. That loop
 * never ends: each frame it lowers the pitch, drifts the music, backs the camera away and fades
 * the ambiance. After the first frame it hides ScreenCamera and the listed objects. Later it jumps
 * the camera back in steps and finally fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarketingScreenTransition : MonoBehaviour
{
    [SerializeField]
    GameObject musicObj, ScreenCamera, PlayerCameraPos;

    [SerializeField]
    AudioClip mouseclick;

    [SerializeField]
    AudioSource ambianceToFadeOut;

    [SerializeField]
    GameObject[] objectsToTurnOff;

    [SerializeField]
    float backAwaySpeed = 5f;

    /// <summary>
    /// Read from PlayerData on every access.
    /// </summary>
    Transform playerCam => PlayerData.instace.playerCameraTransform;

    Transform cameraParent;
    AudioSource source;
    /// <summary>
    /// The world-space offset from the camera to the music object, captured right after reparenting
    /// and reused every frame.
    /// </summary>
    Vector3 dirSound;

    public void EnableEffect()
    {
        SoundManager.Instance.PlayAudio(mouseclick, 0.5f);

        ScreenCamera.SetActive(true);

        InGameMenuManager.Instance.TogglePause(false, false);

        ViewmodelHandler.Instance.rightHand.gameObject.SetActive(false);

        cameraParent = playerCam.parent;
        ScreenCamera.transform.position = playerCam.position;
        ScreenCamera.transform.rotation = playerCam.rotation;


        PlayerData.instace.cameraDecoupled = true;
        playerCam.parent = null;
        playerCam.position = PlayerCameraPos.transform.position;
        playerCam.rotation = PlayerCameraPos.transform.rotation;

        source = musicObj.GetComponent<AudioSource>();
        source.Stop();
        // Stop followed by Play restarts the music from its beginning.
        source.Play();

        musicObj.transform.parent = playerCam.transform;
        dirSound = musicObj.transform.position - playerCam.position;

        // Stops any earlier loop, so calling EnableEffect again never leaves two loops changing
        // the same pitch and position.
        StopAllCoroutines();
        StartCoroutine(EffectUpdate());
    }

    IEnumerator EffectUpdate()
    {
        float timer = 0;

        float cooldown = 2.75f;

        bool hasRemovedObjects = false;
        bool hasStartedFade = false;
        int fadeChecker = 0;


        // Nothing breaks out of this loop, so it runs for as long as the component runs
        // coroutines. The pitch drops 0.025 per second, which is 0.5 lower after 20 seconds.
        while (true)
        {
            timer += Time.deltaTime;

            source.pitch -= 0.025f * Time.deltaTime;

            // Because the music object is parented to the camera, this drift adds to the camera's
            // own movement.
            musicObj.transform.position += dirSound * 0.0625f * Time.deltaTime;

            // Moves opposite PlayerCameraPos's forward, not the camera's.
            playerCam.position += (PlayerCameraPos.transform.forward * -backAwaySpeed * Time.deltaTime);

            if (ambianceToFadeOut != null && ambianceToFadeOut.volume > 0)
            {
                ambianceToFadeOut.volume -= 0.1f * Time.deltaTime;
            }


            // The objects are hidden only after the first frame has finished rendering, so that
            // frame is still drawn with ScreenCamera and the listed objects active.
            yield return new WaitForEndOfFrame();
            if (!hasRemovedObjects)
            {
                ScreenCamera.gameObject.SetActive(false);

                foreach (GameObject g in objectsToTurnOff)
                {
                    g.SetActive(false);
                }

                hasRemovedObjects = true;
            }

            // Steps land at 2.75, 5.25, 7.75 and 10.25 seconds. Each one jumps 12.5 units back and
            // doubles the speed, and the fourth starts the screen fade.
            if (timer >= cooldown)
            {
                playerCam.position += (PlayerCameraPos.transform.forward * -12.5f);
                cooldown += 2.5f;

                // backAwaySpeed is a serialized field, so the doubled value stays and a later
                // EnableEffect starts faster.
                backAwaySpeed *= 2;

                fadeChecker++;

                if (fadeChecker > 3 && !hasStartedFade)
                {
                    hasStartedFade = true;
                    FadeController.Instance.Fadeout(10);
                }
            }

            if (hasStartedFade)
            {
                // Once the fade has started, the music volume drops by 0.025 per second.
                source.volume -= 0.025f * Time.deltaTime;
            }
        }
    }
}
