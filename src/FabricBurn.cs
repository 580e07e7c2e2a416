using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls the burning fabric effect using a shader-based dissolve animation.
/// 
/// This script handles the visual effect of a fabric burning away, using a shader
/// property to create the dissolve effect. It's typically attached to decorative
/// fabric objects that can be "burned" by player interaction.
/// 
/// Features:
/// - Shader-based burning effect using dithering
/// - Procedural burning animation
/// - Sound effect integration
/// - One-time burn interaction
/// - Configurable burn speed and timing
/// 
/// Usage:
/// - Attach to fabric/decorative objects
/// - Can be triggered by player interaction
/// - Uses a specific shader property for the burn effect
/// </summary>
public class FabricBurn : MonoBehaviour
{

    private bool hasStartedBurning;
    private BoxCollider boxCollider;

    [SerializeField] float burnSpeed = 3.2f;
    [SerializeField] float timeToBurnAll = 2f;
    [SerializeField] float burnMultipier = 0.1f; 

    private Material burnShader;

    private float initialDitherOffset;
    [SerializeField] float currentDitherOffset;

    [SerializeField] AudioClip burnSound;
    private void Start() 
    {
        boxCollider = GetComponent<BoxCollider>();
        // Uses the first child MeshRenderer's own material instance, so only this fabric burns.
        burnShader = GetComponentInChildren<MeshRenderer>().material;

        initialDitherOffset =burnShader.GetFloat("_DitherOffset");
    }

    private void ResetForTesting()
    {
        burnShader.SetFloat("_DitherOffset", initialDitherOffset);
    }

    /// <summary>
    /// Burning happens once: the flag and the disabled collider both block repeat interaction.
    /// Burning also turns the player's candle light off.
    /// </summary>
    public void Interact()
    {
        if(hasStartedBurning) return;

        SoundManager.Instance.PlayAudioOnLocation(burnSound, transform.position, 1f, 500, 1f, AudioRolloffMode.Logarithmic);

        PlayerData.instace.SetCandleLight(false);
    
        hasStartedBurning = true;
        boxCollider.enabled = false;
        StartCoroutine(BurnDownFabric());
    }

    /// <summary>
    /// Each frame adds burnSpeed × deltaTime to the offset, while the speed grows as initial ×
    /// e^(multiplier × t). With the defaults, the speed goes from 3.2 to about 3.91 at t = 2,
    /// adding roughly 7.1 in total.
    /// </summary>
    private IEnumerator BurnDownFabric()
    {
        float timer = 0;

        float initialBurnSpeed = burnSpeed;
        while(timer <= timeToBurnAll)
        {
            burnShader.SetFloat("_DitherOffset", burnShader.GetFloat("_DitherOffset") + (burnSpeed * Time.deltaTime));
            // The new speed is used from the next frame onward. The burnSpeed field is overwritten
            // as it changes.
            burnSpeed = initialBurnSpeed * Mathf.Exp(burnMultipier * timer);
            timer += Time.deltaTime;
            yield return null;
        }
        yield return null;
    }
}
