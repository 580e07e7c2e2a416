/*
 * Consumable that, on interaction, plays a tripping sound and one random clip, hides itself and
 * fires onInteract. It also hands the RawImage, effect duration and strength curve to the shader
 * controller. The object is destroyed after timeForEffect seconds, and OnDestroy then puts
 * screenTex back on the RawImage.
 */
using FMOD.Studio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Mushroom : Interactable
{
    public UnityEvent onInteract;

    [SerializeField] private AudioClip trippingSound;
    [SerializeField] private MushroomShaderController mushroomShaderController;
    [SerializeField] private MeshRenderer myRenderer;
    [SerializeField] private Collider myCollider;
    [SerializeField] private RawImage canvasRawImage;
    [SerializeField] private RenderTexture screenTex;
    [SerializeField] private float timeForEffect;
    [SerializeField] private AnimationCurve curveForEffectStrength;

    [SerializeField] private AudioClip[] sounds;
    [SerializeField] private SoundSettings[] soundSettings;

    private void Start()
    {
        // Replaces any inspector value with the scene object named RawImage.
        canvasRawImage = GameObject.Find("RawImage").GetComponent<RawImage>();
    }

    public override void Interact()
    {
        base.Interact();
        if (trippingSound != null)
        {
            SoundManager.Instance.PlayAudio(trippingSound, 1);
        }

        mushroomShaderController.enabled = true;
        mushroomShaderController.Init(canvasRawImage, timeForEffect, curveForEffectStrength);
        
        // Integer Random.Range excludes the upper bound, so any index of sounds can be picked.
        // soundSettings must be at least as long as sounds.
        int randomSoundnumber = Random.Range(0, sounds.Length);

        SoundManager.Instance.PlayAudio(sounds[randomSoundnumber], soundSettings[randomSoundnumber].volume);  

        Destroy(gameObject, timeForEffect);

        // Hidden and its collider disabled instead of being destroyed at once, so the component
        // lives on until the delayed Destroy.
        if (myRenderer != null)
        {
            myRenderer.enabled = false;
        }

        if (myCollider != null)
        {
            myCollider.enabled = false;
        }

        onInteract.Invoke();
    }

    public void OnDestroy()
    {
        canvasRawImage.texture = screenTex;
    }
}
