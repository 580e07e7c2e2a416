/*
 * Casts rays outward from this object's forward direction in concentric rings and reports each ray
 * with a length cut short at its first hit. Each read of sightLines raycasts afresh and builds a
 * new list, and OnDrawGizmos draws the same rays.
 */
using System.Collections.Generic;
using UnityEngine;

public class SightLineScript : MonoBehaviour
{
    [SerializeField] private int nrOfVisionCones;
    [SerializeField] private int linesPerCone;

    [SerializeField] private float visionLenght;
    [SerializeField] private float visionRadiusExpansion;
    [SerializeField] private float visionRadiusStart;

    [SerializeField] private float visionAngle;

    //returns list of raydata
    public List<RayData> sightLines => GenerateVisionCone();

    private List<RayData> GenerateVisionCone()
    {
        List<RayData> listOfRays = new List<RayData>();

        //first loop is for cones
        for (int n = 0; n < nrOfVisionCones; n++)
        {
            //second loop is every line in that cone
            for (int j = 0; j < linesPerCone; j++)
            {
                // Rings shrink inward: with 3 cones and an expansion of 0.6, n = 0, 1, 2 give
                // radii 0.6, 0.4 and 0.2, so the innermost ring never reaches zero.
                float radToUse = visionRadiusExpansion * (nrOfVisionCones - n) / nrOfVisionCones;

                // Angles step down from 2π to 2π/linesPerCone, spacing the lines evenly around
                // each ring.
                float angleForLine = ((Mathf.PI * 2) * (linesPerCone - j)) / (linesPerCone);
                float x = radToUse * Mathf.Sin(angleForLine);
                float y = radToUse * Mathf.Cos(angleForLine);

                RaycastHit hit;

                float visionMax = visionLenght;

                var rayOrigin = transform.position;
                var rayDir = transform.forward + transform.TransformDirection(new Vector3(x, y, 0));

                var projectileRay = new Ray(rayOrigin, rayDir);

                if (Physics.Raycast(projectileRay.origin, projectileRay.direction, out hit, visionMax))
                {
                    // A hit shortens the recorded length to the distance from the origin to the
                    // hit point.
                    visionMax = Vector3.Distance(hit.point, transform.position);
                }

                listOfRays.Add(new RayData(projectileRay, visionMax));
            }
        }

        return listOfRays;
    }

    //gizmos is for testing where the rays are drawn
    private void OnDrawGizmos()
    {
        var sightlines = GenerateVisionCone();

        foreach (var sightline in sightlines)
        {
            Gizmos.DrawRay(sightline.ray.origin, sightline.ray.direction * sightline.lenght);
        }
    }

    public struct RayData
    {
        public Ray ray;
        public float lenght;

        public RayData(Ray ray, float lenght)
        {
            this.ray = ray;
            this.lenght = lenght;
        }
    }
}
