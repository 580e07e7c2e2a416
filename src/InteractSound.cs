/*
 * On interaction, plays the FMOD event once, attached to this object. If no event is set, it logs
 * an error and plays nothing.
 */
using FMODUnity;
using UnityEngine;

public class InteractSound : Interactable
{
    [SerializeField] private EventReference sound;
    [SerializeField] private float volume;

    public override void Interact()
    {
        base.Interact();

        if (sound.IsNull)
        {
            Debug.LogError($"{gameObject.name}s InteractSound does not have a sound ", gameObject);
            return;
        }
        AudioManager.PlayOneShotAttached(sound, gameObject);
    }
}
