/*
 * Copies the respawn-room emitter's sound into a separate tracked instance at radioPos and keeps
 * it in time with the emitter's timeline. SlowDown tweens pitch to 0 over 5 seconds and volume to
 * 0 over 10 seconds. A coroutine pushes those values into the copy each frame and releases it
 * afterwards. ResetRadio stops any slowdown, restarts the copy and lets SlowDown fire again.
 */
using DG.Tweening;
using FMODUnity;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;

public class AudioSlowdownForDeathHospital : MonoBehaviour
{
    public StudioEventEmitter emitterInRespawnRoom;
    private AudioSource source;
    private FMOD.Studio.EventInstance eventInstance;

    private Coroutine logic;

    private float pitch = 1;
    [EnableIf("")]
    public Vector3 radioPos;
    private float volume = 1;

    private bool hasTriggered;

    void Start()
    {
        source = GetComponent<AudioSource>();
    }
    public void ResetRadio()
    {
        // A running slowdown is stopped and any previous instance released before a new one is made.
        if (logic != null)
        {
            StopCoroutine(logic);
            logic = null;
        }
        if (eventInstance.isValid())
            AudioManager.CleanUpSpecific(eventInstance);

        eventInstance = AudioManager.CreateEventInstance(emitterInRespawnRoom.EventReference);
        AudioManager.SetEventInstancePos(eventInstance, radioPos);
        int timelinepos = 0;
        // The copy starts at the emitter's current timeline position, in milliseconds, so both
        // play in step.
        emitterInRespawnRoom.EventInstance.getTimelinePosition(out timelinepos);
        eventInstance.setTimelinePosition(timelinepos);
        eventInstance.start();
        hasTriggered = false;
    }

    public void SlowDown()
    {
        if(hasTriggered)
            return;

        if(emitterInRespawnRoom == null)
            return;
      
        // The starting pitch and volume are read from the emitter's instance, not from the copy
        // that gets changed.
        emitterInRespawnRoom.EventInstance.getPitch(out pitch);
        emitterInRespawnRoom.EventInstance.getVolume(out volume);

        // The tweens change only these fields. EventLogic is what applies them to the copy.
        DOTween.To(() => pitch,
            x => pitch = x,             // Changes the Pitch.
            0, 5)

            .SetEase(Ease.InCirc);

        DOTween.To(() => volume,
          x => volume = x,              // Changes the Volume
          0, 10)
              .SetEase(Ease.OutCirc);

        logic = StartCoroutine(EventLogic());
        hasTriggered = true;
    }

    IEnumerator EventLogic()
    {
        // Runs until the tweened volume drops to 0.05 or lower, then waits a further 10 seconds
        // before releasing the copy.
        while (volume > 0.05f)
        {
            eventInstance.setPitch(pitch);
            eventInstance.setVolume(volume);
            yield return null;
        }

        yield return new WaitForSeconds(10);

        // Cleanup the event
        AudioManager.CleanUpSpecific(eventInstance);

        logic = null;
    }
}
