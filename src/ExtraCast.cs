/*
 * Approximates the volume a Light covers with spheres, for physics queries and gizmo drawing. For
 * a spot light, SpotlightCast returns one entry per sample sphere along the cone. For a point
 * light it returns the hits of one sphere the size of the light's range. Any other light type
 * gives an empty list. VisualizeLightCast draws the same spheres, and VisualizeSpotlightCast
 * forwards to it.
 */
using System.Collections.Generic;
using UnityEngine;

public struct SphereCastHit
{
    public RaycastHit hit;
    public Vector3 position;
    public float size;

    public SphereCastHit(RaycastHit hit, Vector3 position, float size)
    {
        this.hit = hit;
        this.position = position;
        this.size = size;
    }
}
public static class ExtraCast
{
    /// <summary>
    /// With onlyPositions, physics is skipped and the sample spheres come back with empty hits. A
    /// numRays of 0 or less gives no spot samples.
    /// </summary>
    public static List<SphereCastHit> SpotlightCast(Light light, int numRays = 10, int layerMask = -1, bool onlyPositions = false)
    {
        var hits = new List<SphereCastHit>();

        if (light == null)
            return hits;

        if (light.type == LightType.Spot)
        {
            Vector3 spotPosition = light.transform.position;
            Vector3 spotDirection = light.transform.forward;
            float spotAngle = light.spotAngle;
            float lightRange = light.range;

            float halfSpotAngleRad = Mathf.Deg2Rad * (spotAngle / 2f);

            for (int i = 1; i <= numRays; i++)
            {
                // Exponential falloff scaling
                float falloffStrength = 3f; // Higher = stronger exponential effect
                float t = (i / (float)numRays);
                // A normalized exponential curve that rises to 1 at i == numRays, so samples crowd
                // near the light and spread out toward the end. With 10 rays, i = 1 gives about
                // 0.018, i = 5 about 0.18 and i = 10 gives 1.
                float exponentialFactor = (Mathf.Exp(t * falloffStrength) - 1f) / (Mathf.Exp(falloffStrength) - 1f);

                float pos = exponentialFactor * lightRange;
                // The radius equals the cone's half-width at that distance; a 60° spot with range
                // 10 gives about 5.77 at the last sample.
                float sphereRadius = Mathf.Tan(halfSpotAngleRad) * pos;

                Vector3 sphereCenter = spotPosition + spotDirection * pos;
                if (!onlyPositions)
                {
                    // Casts forward only over the remaining range, so the last sphere casts zero
                    // distance. The return value is ignored and the entry is added whether or not
                    // anything was hit.
                    Physics.SphereCast(sphereCenter, sphereRadius, spotDirection, out RaycastHit hit, lightRange - pos, layerMask);

                    hits.Add(new SphereCastHit(hit, sphereCenter, sphereRadius));
                }
                else
                {
                    hits.Add(new SphereCastHit(new RaycastHit(), sphereCenter, sphereRadius));
                }

            }
        }
        else if (light.type == LightType.Point)
        {
            Vector3 pointPosition = light.transform.position;
            float lightRange = light.range;

            if (!onlyPositions)
            {
                // SphereCastAll also reports colliders overlapping the sphere at its start, with distance 0.
                RaycastHit[] found = Physics.SphereCastAll(pointPosition, lightRange, Vector3.up, 0.01f, layerMask);

                // With no overlap, one empty entry still carries the position and range, so
                // point-light results are never empty.
                if (found.Length == 0)
                    hits.Add(new SphereCastHit(new RaycastHit(), pointPosition, lightRange));
                foreach (RaycastHit hit in found)
                    hits.Add(new SphereCastHit(hit, pointPosition, lightRange));
            }
            else
            {
                hits.Add(new SphereCastHit(new RaycastHit(), pointPosition, lightRange));
            }

        }

        return hits;
    }

    /// <summary>
    /// Uses Gizmos, so it draws only when called from a gizmo callback such as OnDrawGizmos.
    /// </summary>
    public static void VisualizeLightCast(Light light, int numRays = 10, Color gizmoColor = default)
    {
        if (light == null)
            return;

        // The default Color is transparent black, so passing Color.clear also gives yellow.
        if (gizmoColor == default)
            gizmoColor = Color.yellow;

        if (light.type == LightType.Spot)
        {
            Vector3 spotPosition = light.transform.position;
            Vector3 spotDirection = light.transform.forward;
            float spotAngle = light.spotAngle;
            float lightRange = light.range;

            float halfSpotAngleRad = Mathf.Deg2Rad * (spotAngle / 2f);

            for (int i = 1; i <= numRays; i++)
            {
                // Exponential falloff scaling
                float falloffStrength = 3f; // Higher = stronger exponential effect
                float t = (i / (float)numRays);
                float exponentialFactor = (Mathf.Exp(t * falloffStrength) - 1f) / (Mathf.Exp(falloffStrength) - 1f);

                float pos = exponentialFactor * lightRange;
                float sphereRadius = Mathf.Tan(halfSpotAngleRad) * pos;

                Vector3 sphereCenter = spotPosition + spotDirection * pos;

                Gizmos.color = gizmoColor;
                // Spot samples are drawn as solid spheres, while a point light gets a single wire
                // sphere.
                Gizmos.DrawSphere(sphereCenter, sphereRadius);

            }
        }
        else if (light.type == LightType.Point)
        {
            Vector3 pointPosition = light.transform.position;
            float lightRange = light.range;

            Gizmos.color = gizmoColor;
            Gizmos.DrawWireSphere(pointPosition, lightRange);

        }


    }

    public static void VisualizeSpotlightCast(Light light, int numRays = 10, Color gizmoColor = default)
    {
        VisualizeLightCast(light, numRays, gizmoColor);
    }
}
