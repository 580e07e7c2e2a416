/*
 * Links electricity to a light beam by switching canCastLight on the ReflectiveLightBeamController
 * on the same object.
 */
using System.Collections;
using UnityEngine;

public class LightSpotPower : RequireElectricity
{
    ReflectiveLightBeamController reflectLightCOntroller;

    protected override void Start()
    {
        // It is fetched before base.Start, so it is already set if the base start code turns the
        // light on or off.
        reflectLightCOntroller = GetComponent<ReflectiveLightBeamController>();
        base.Start();
    }

    public override void TurnOff()
    {
        reflectLightCOntroller.canCastLight = false;
    }

    public override void TurnOn()
    {
        reflectLightCOntroller.canCastLight = true;
    }

    /// <summary>
    /// Switches the beam on and off every half second, a one-second cycle, until the coroutine is
    /// stopped or the object is disabled.
    /// </summary>
    IEnumerator TurnOnflickeringLight()
    {
        while (true)
        {
            reflectLightCOntroller.canCastLight = true;
            yield return new WaitForSeconds(0.5f);
            reflectLightCOntroller.canCastLight = false;
            yield return new WaitForSeconds(0.5f);
        }
    }

}
