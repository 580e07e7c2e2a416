/*
 * Two colors: one for a light, one for a material.
 */
using UnityEngine;

[System.Serializable]
public struct GenericLightSwitchSettings
{
    public Color lightColor;
    public Color materialColor;
}
