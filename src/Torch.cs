/*
 * An interactable torch that lights when the player interacts while holding a candle. Lighting
 * shows the light object, blocks further interaction and plays the lighting sound at the torch.
 */
using FMODUnity;
using Unity.VisualScripting;
using UnityEngine;

public class Torch : GenericInteractable
{
    [SerializeField]
    GameObject lightObject;

    [SerializeField]
    AudioClip torchLightingSound;
    [SerializeField]
    float torchingLightingSoundVolume;
    private void Start()
    {
        // A torch that starts lit is not interactable, and ToggleCanInteract below is ignored once
        // the light is on.
        if (lightObject.activeSelf)
        {
            CanInteract = false;
        }
    }
    override public void Interact()
    {
        base.Interact();

        // base.Interact runs even without a candle; only the lighting depends on holding one.
        if (PlayerData.instace.HasCandle)
        {
            Light();
        }
    }

    public override void ToggleCanInteract()
    {
        if (!lightObject.activeSelf)
        {
            base.ToggleCanInteract();
        }
    }

    public void Light()
    {
        CanInteract = false;
        lightObject.SetActive(true);
        SoundManager.Instance.PlayAudioOnLocation(torchLightingSound, transform.position, torchingLightingSoundVolume, 500, 1, AudioRolloffMode.Logarithmic);
    }
}
