/*
 * A valve that, on interaction, plays its turn animation, pushes each listed gauge by its
 * configured amount, and then asks the puzzle controller whether the puzzle is solved. In binary
 * mode it toggles between on and off: it applies the amounts when turned on, reverses them when
 * turned off, and shows the state through light and material colors. PuzzleSolved sets the solved
 * color and clears CanInteract.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

public class GaugeValveInteractable : Interactable
{
    [SerializeField] GaugePuzzleController gaugePuzzleController;
    [SerializeField] bool binaryMode = true;
    [SerializeField] private Animator gaugeValveInteractAnimation;
    [SerializeField] private AudioClip interactAudio;
    [SerializeField] private Color isOnLightColor;
    [SerializeField] private Color isOffLightColor;
    [SerializeField] private Color isSolvedLightColor;
    [SerializeField] private GameObject onOffLight;
    [SerializeField] private List<GaugeData> gaugeData;
    [SerializeField] private GameObject outerPlasticObject;
    private Material outerPlasticObjectMaterial;
    private bool isOn = false;
    void Start()
    {
        if (outerPlasticObject != null)
        {
            // Reading .material gives this renderer its own material instance, so the color
            // changes below do not affect other objects that share it.
            outerPlasticObjectMaterial = outerPlasticObject.GetComponent<MeshRenderer>().material;
        }
        else
        {
            Debug.LogError("OuterPlasticObject does not have a reference, make sure to add reference");
        }
        UpdateLights();
    }
    public override void Interact()
    {
        base.Interact();
        StartCoroutine(InteractIEnum());
    }
    private System.Collections.IEnumerator InteractIEnum()
    {
        if(gaugeValveInteractAnimation != null)
        {
            gaugeValveInteractAnimation.SetTrigger("turn");
        }
        if (binaryMode == true)
        {
            ChangeAllGaugeValuesBinary();
        }
        else
        {
            ChangeAllGaugeValues();
        }
        yield return null;
    }
    private void ChangeAllGaugeValues()
    {
        // In non-binary mode, every turn adds the amounts with no way back, and the solve check
        // runs after each gauge rather than once.
        foreach (GaugeData gauge in gaugeData)
        {
            gauge.gaugeController.RotateGauge(gauge.gaugeChangeAmount);
            gaugePuzzleController.CheckIfPuzzleSolved();
        }
    }
    private void ChangeAllGaugeValuesBinary()
    {
        // The toggle comes first, so the first interaction turns the valve on. Turning it on and
        // then off restores each reading, unless CheckGaugeLevel capped it at 0.95 in between.
        isOn = !isOn;
        if (isOn == true)
        {
            TurnedOn();
        }
        if (isOn == false)
        {
            TurnedOff();
        }
        UpdateLights();
        gaugePuzzleController.CheckIfPuzzleSolved();
    }
    private void TurnedOn()
    {
        foreach (GaugeData gauge in gaugeData)
        {
            gauge.gaugeController.RotateGauge(gauge.gaugeChangeAmount);
        }
    }
    private void TurnedOff()
    {
        foreach (GaugeData gauge in gaugeData)
        {
            gauge.gaugeController.RotateGauge(-gauge.gaugeChangeAmount);
        }
    }
    private void UpdateLights()
    {
        onOffLight.GetComponentInChildren<Light>().color = isOn == true ? isOnLightColor : isOffLightColor;
        outerPlasticObjectMaterial.color = isOn == true ? isOnLightColor : isOffLightColor;
    }
    public void PuzzleSolved()
    {
        onOffLight.GetComponentInChildren<Light>().color = isSolvedLightColor;
        outerPlasticObjectMaterial.color = isSolvedLightColor;
        CanInteract = false;
    }
}
