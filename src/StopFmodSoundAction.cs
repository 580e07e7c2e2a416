using UnityEngine;
using FMODUnity;

public class StopFmodSoundAction : MonoBehaviour
{
    [Header("Stop Options")]
    [Tooltip("If true, stops sounds immediately. If false, allows sounds to fade out naturally.")]
    public bool stopImmediately = false;

    public void StopAllFMODSounds()
    {
        // Find all active Studio Event Emitters in the scene
        StudioEventEmitter[] emitters = FindObjectsOfType<StudioEventEmitter>();

        // FindObjectsOfType skips inactive objects, so emitters on disabled objects are not
        // stopped here.
        if (emitters.Length == 0)
        {
            Debug.Log("No FMOD Studio Event Emitters found in the scene.");
            return;
        }

        foreach (var emitter in emitters)
        {
            if (emitter != null)
            {
                if (stopImmediately)
                {
                    emitter.Stop(); // Stop immediately
                }
                else
                {
                    emitter.SetParameter("fadeOut", 1f); // Example parameter for soft stop
                    emitter.Stop(); // Stops with a user-defined fade-out behavior
                }
            }
        }
    }

    /// <summary>
    /// Alternative method: Stops all event instances created by FMOD.
    /// </summary>
    public void StopAllFMODSoundsAndSystem()
    {
        // Emitters are stopped first. The loop below then stops every instance of every loaded
        // bank, including instances no emitter owns.
        StopAllFMODSounds();

        // Also stops any active event instances from runtime
        FMOD.Studio.Bank[] banks;
        if (RuntimeManager.StudioSystem.getBankList(out banks) == FMOD.RESULT.OK)
        {
            foreach (var bank in banks)
            {
                FMOD.Studio.EventDescription[] eventDescriptions;
                bank.getEventList(out eventDescriptions);

                foreach (var eventDescription in eventDescriptions)
                {
                    FMOD.Studio.EventInstance[] instances;
                    eventDescription.getInstanceList(out instances);

                    foreach (var instance in instances)
                    {
                        // The same flag chooses IMMEDIATE or ALLOWFADEOUT for these instances.
                        instance.stop(stopImmediately ? FMOD.Studio.STOP_MODE.IMMEDIATE : FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    }
                }
            }
        }
    }
}
