// Replacement for the Camera Shake package's Attenuator: shake strength falling off with the distance between its source and the camera.
using System;
using UnityEngine;

public static class Attenuator
{
    [Serializable]
    public class StrengthAttenuationParams
    {
        // Full strength within clippingDistance, then down to zero over falloffScale more metres.
        public float clippingDistance = 10f;
        public float falloffScale = 50f;
        public Degree falloffDegree = Degree.Quadratic;
        // Weights of the world axes in the distance.
        public Vector3 axesMultiplier = Vector3.one;
    }

    public static float Strength(StrengthAttenuationParams parameters, Vector3 sourcePosition, Vector3 cameraPosition)
    {
        float distance = Vector3.Scale(cameraPosition - sourcePosition, parameters.axesMultiplier).magnitude;
        float falloff = Mathf.Clamp01((distance - parameters.clippingDistance) / parameters.falloffScale);
        return Power.Evaluate(1f - falloff, parameters.falloffDegree);
    }
}
