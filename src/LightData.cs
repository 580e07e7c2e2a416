/*
 * Serializable named set of light range, intensity, scales and spotlight outer angle.
 */
using UnityEngine;

[System.Serializable]
public struct LightData
{
    public string name;
    public float lightRange;
    public float lightIntensity;
    public float sphereScale;
    public float onBulbScale;
    public float spotlightOuterAngle;
}
