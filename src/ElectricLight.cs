using UnityEngine;

[RequireComponent(typeof(Light))]
public class ElectricLight : RequireElectricity
{
    private float lightIntensity;

    //source of the effect
    private Light lightObj;

    //called when the game starts
    protected override void Start()
    {

        lightObj = GetComponent<Light>();
        // Stored before base.Start() runs, so TurnOn can restore the scene-set intensity; TurnOff
        // sets 0.
        lightIntensity = lightObj.intensity;
        base.Start();
    }

    //turns on the light
    public override void TurnOn()
    {
        lightObj.intensity = lightIntensity;
    }

    //turns off the light
    public override void TurnOff()
    {
        lightObj.intensity = 0;
    }
}
