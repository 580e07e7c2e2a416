/*
 * Toggles a lantern's light object on interaction and swaps the renderer's materials and FMOD
 * parameters to match. Start waits one frame, then builds the on and off material arrays. Each
 * array holds the renderer's first material, the on or off material, and the interact outline
 * material. Interact relies on these arrays already existing. The lit state is read from the light
 * object's active flag, not stored separately.
 */
using FMODUnity;
using System.Collections;
using UnityEngine;

public class LanternInteract : Interactable
{
    private bool isOn => lightObject.activeSelf;
    private const string FMOD_LANTERN_INTERACT = "LanternInteract";
    private const string FMOD_LANTERN_ON = "LanternOn";

    [SerializeField] private GameObject lightObject;
    [SerializeField] private MeshRenderer objectRenderer;
    [SerializeField] private Material emissionMat;
    [SerializeField] private Material offMat;
    [SerializeField] private StudioEventEmitter emitter;
    private Material[] onMats;
    private Material[] offMats;


    public override void Interact()
    {
        base.Interact();
        lightObject.SetActive(!lightObject.activeSelf);
        // isOn is read after the toggle above, so it already reflects the new state.
        objectRenderer.materials = isOn ? onMats : offMats;
        UpdateSounds();
    }

    [ContextMenu("Toggle State")]
    void ChangeStateEditor()
    {
        // Editor toggle that builds two-slot arrays without the outline material, taking the base
        // from sharedMaterials.
        Debug.LogWarning("USE THIS ONLY IN EDITOR FROM CONTEXT MENU");

        offMats = new Material[2];
        offMats[0] = objectRenderer.sharedMaterials[0];
        offMats[1] = offMat;

        onMats = new Material[2];
        onMats[0] = offMats[0];
        onMats[1] = emissionMat;

        lightObject.SetActive(!lightObject.activeSelf);
        objectRenderer.materials = lightObject.activeSelf ? onMats : offMats;
    }

    void UpdateSounds()
    {
        // With no emitter or no event assigned, the toggle makes no sound.
        if (emitter == null || emitter.EventReference.IsNull)
            return;

        if (isOn)
        {
            // Turning on starts the emitter before setting the parameters. Turning off only
            // changes the parameters and does not stop the emitter.
            emitter.Play();
            emitter.EventInstance.setParameterByName(FMOD_LANTERN_INTERACT, 1);
            emitter.EventInstance.setParameterByName(FMOD_LANTERN_ON, 1);
        }
        else
        {
            emitter.EventInstance.setParameterByName(FMOD_LANTERN_INTERACT, 2);
            emitter.EventInstance.setParameterByName(FMOD_LANTERN_ON, 0);
        }
    }

    private IEnumerator Start()
    {
        yield return null; //one frame delay cause sometimes dont update

        InteractViewmodel = Viewmodel.DCIV_Point;

        if (lightObject.activeSelf)
        {
            UpdateSounds();
        }

        offMats = new Material[3];
        offMats[0] = objectRenderer.materials[0];
        offMats[1] = offMat;
        offMats[2] = InteractController.Instance.outlineMaterial;

        onMats = new Material[3];
        onMats[0] = offMats[0];
        onMats[1] = emissionMat;
        onMats[2] = InteractController.Instance.outlineMaterial;
    }
}
