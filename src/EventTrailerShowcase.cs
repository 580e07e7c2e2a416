/*
 * Plays a looping video as an idle screen. After cooldown seconds with no mouse movement or key
 * press, it shows the video, hides the cursor and sets Time.timeScale to 0. Any input stops it
 * again, and F1 starts it at once. In event-demo builds the component disables itself once its
 * five-second start delay ends.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class EventTrailerShowcase : MonoBehaviour
{
    [SerializeField] VideoPlayer cutscenePlayer;
    [SerializeField] VideoClip clip;
    [SerializeField] RawImage cutsceneImage;
    [SerializeField] float cooldown = 90;
    Vector3 lastMousePos;
    Vector3 mouseDelta;
    float timer = 0;
    bool isPlayingTrailer;
    bool isEvent;
    IEnumerator Start()
    {
        cutscenePlayer.clip = clip;
        cutscenePlayer.Prepare();
        cutscenePlayer.isLooping = true;
        cutsceneImage.gameObject.SetActive(false);

        // isEvent stays false during this wait, so the idle timer also runs in event builds for
        // these five seconds.
        yield return new WaitForSeconds(5);

        isEvent = SaveController_OLD.IsEventDemo;
    }

    private void Update()
    {
        if (isEvent)
        {
            this.enabled = false;
            return;
        }

        mouseDelta = Input.mousePosition - lastMousePos;

        if (!isPlayingTrailer)
            TrailerNotPlaying();
        else
            TrailerIsPlaying();

        lastMousePos = Input.mousePosition;

        // This check comes after the input handling. Pressing F1 while the trailer plays first
        // stops it through anyKeyDown, then restarts it from zero in the same frame.
        if (Input.GetKeyDown(KeyCode.F1))
            PlayTrailer();
    }

    void TrailerNotPlaying()
    {

        if (mouseDelta.x != 0 || mouseDelta.y != 0 || Input.anyKeyDown)
            timer = 0;

        if (timer >= cooldown)
        {
            timer = 0;
            PlayTrailer();
        }

        // The timer is added after the check and uses scaled time; it only runs while the trailer
        // is not playing.
        timer += Time.deltaTime;
    }

    void TrailerIsPlaying()
    {
        if (mouseDelta.x != 0 || mouseDelta.y != 0 || Input.anyKeyDown)
            DisableTrailer();
    }

    void PlayTrailer()
    {
        Cursor.visible = false;
        Time.timeScale = 0;
        isPlayingTrailer = true;
        cutsceneImage.gameObject.SetActive(true);
        cutscenePlayer.time = 0;
        cutscenePlayer.Play();

    }

    void DisableTrailer()
    {
        Cursor.visible = true;
        Time.timeScale = 1;
        isPlayingTrailer = false;
        cutsceneImage.color = new Vector4(0, 0, 0, 0);
        cutscenePlayer.time = 0;
        cutscenePlayer.targetTexture.Release();
        cutsceneImage.gameObject.SetActive(false);
        cutsceneImage.color = new Vector4(1, 1, 1, 1);
        cutscenePlayer.Stop();
    }
}
