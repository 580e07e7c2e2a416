/*
 * Switches a light's colour and a mesh's material colour together to one of several preset
 * entries, either through ChangeLightSettings or once at Start when changeOnStart is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericLightSwitch : MonoBehaviour
{
    [SerializeField] List<GenericLightSwitchSettings> lightSettings;
    [SerializeField] Light lightObject;
    [SerializeField] GameObject materialObject;

    [SerializeField] bool changeOnStart;
    [SerializeField] int settingToChangeToOnStart;

    private void Start()
    {
        if (changeOnStart)
        {
            ChangeLightSettings(settingToChangeToOnStart);
        }
    }

    /// <summary>
    /// settingToUse indexes lightSettings directly, so it must be between 0 and Count - 1. Reading
    /// .material gives this renderer its own material instance, so other meshes sharing the
    /// material keep their colour.
    /// </summary>
    public void ChangeLightSettings(int settingToUse)
    {
        lightObject.color = lightSettings[settingToUse].lightColor;
        materialObject.GetComponent<MeshRenderer>().material.color = lightSettings[settingToUse].materialColor;
    }
}
