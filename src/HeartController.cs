/*
 * Plays a heartbeat FMOD event together with the attached Animation, at most once per
 * timeBetweenHeartbeat seconds. Update starts a beat whenever isPlaying is clear, then sets the
 * flag and schedules ResetHeartBeat to clear it. Outside the main menu scene, a beat also needs
 * PlayerData to exist with the heart enabled and visible.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class HeartController : MonoBehaviour
{
    public EventReference heartBeatSound;
    public bool playOnCamera;
    public float timeBetweenHeartbeat = 5;
    public float defaultVolume = 1f;
    private float currentVolume = 1f;
    private Transform soundPosition;
    private Animation anim;
    private bool isPlaying;
    private bool mainMenuFix;

    private EventInstance audioInstance;

    void Start()
    {
        currentVolume = defaultVolume;
        soundPosition = transform;
        anim = GetComponent<Animation>();
        // Fixed at Start. In that scene, the PlayerData checks are skipped.
        mainMenuFix = SceneController.GetCurrentScene().name == "MainMenuReal";
    }

    /// <summary>
    /// A new event instance is made for every beat, so volume and position changes take effect from
    /// the next beat.
    /// </summary>
    void StartInstance()
    {
        if (heartBeatSound.IsNull)
            return;

        audioInstance = AudioManager.CreateEventInstance(heartBeatSound);
        // playOnCamera places the sound at the main camera instead of at soundPosition.
        AudioManager.SetEventInstancePos(audioInstance, playOnCamera ? Camera.main.transform : soundPosition);
        audioInstance.setVolume(currentVolume);
        audioInstance.start();
        AudioManager.CleanUpSpecific(audioInstance, false);
    }

    void Update()
    {
        if (!mainMenuFix)
        {
            if (PlayerData.instace == null)
                return;
            if (PlayerData.instace.disableHeart)
                return;
            if (!PlayerData.instace.canSeeHeart)
                return;
        }

        if(!isPlaying)
        {
            isPlaying = true;
            StartInstance();
            anim.Play();
            Invoke("ResetHeartBeat", timeBetweenHeartbeat);
        }
    }

    public void SetVolume(float volume)
    {
        currentVolume = volume;
    }

    public void ResetVolume()
    {
        currentVolume = defaultVolume;
    }

    public void SetSoundPosition(Transform pos)
    {
        soundPosition = pos;
    }

    public void ResetHeartBeat()
    {
        isPlaying = false;
    }
}
