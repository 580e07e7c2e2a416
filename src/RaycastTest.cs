/*
 * Draws a debug line to a child object placed at a serialized local offset. CalcRays casts rings
 * of rays around this object's forward and stores each ray with the distance to its hit, or the
 * full length when nothing is hit. OnValidate creates the child the first time it runs, and
 * OnDrawGizmos repositions it on every editor draw.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaycastTest : MonoBehaviour
{
    [SerializeField] private float[] visionLines;

    [SerializeField] private float visionRadiusStart;
    [SerializeField] private float visionRadiusExpansion;
    [SerializeField] private float visionLenght;

    [SerializeField] private Vector2 vector2;
    [SerializeField] private Vector3 vector3;

    GameObject g;

    private List<RayInfo> rays;


    private void OnDrawGizmos()
    {

        // Relies on OnValidate having already created g.
        g.transform.localPosition = vector3;

        Debug.DrawLine(transform.position, g.transform.position);
        Debug.DrawRay(transform.position, transform.TransformDirection(vector3), Color.black);
    }

    private void OnValidate()
    {
        if (g == null)
        {
            g = new GameObject();
            g.transform.parent = transform;
        }
    }

    private void CalcRays()
    {
        rays = new List<RayInfo>();

        for (int i = 0; i < visionLines.Length; i++) // По кольцам
        {
            for (int j = 0; j < visionLines[i]; ++j) // По точкам в кольце
            {
                // Values shrink linearly with ring index: with 3 rings and expansion 30, rings 0,
                // 1 and 2 get 30, 20 and 10.
                float radius = visionRadiusStart * (visionLines.Length - i) / visionLines.Length;
                float expansion = visionRadiusExpansion * (visionLines.Length - i) / visionLines.Length;

                // j = 0 gives 2π, the same direction as 0, and the angles step evenly around the
                // ring.
                var angle = 2 * Mathf.PI * (visionLines[i] - j) / visionLines[i];

                var xTurn = expansion * Mathf.Sin(angle);
                var yTurn = expansion * Mathf.Cos(angle);

                var x = radius * Mathf.Sin(angle);
                var y = radius * Mathf.Cos(angle);

                RaycastHit hit;
                float existingLenght = visionLenght;
                Vector3 origin = transform.position;
                // Quaternion.Euler takes degrees, so expansion acts as a tilt angle spread by sine
                // and cosine.
                Vector3 direction = Quaternion.Euler(xTurn, yTurn, 0) * transform.forward;
                Ray ray = new Ray(origin, direction);

                if (Physics.Raycast(ray.origin, ray.direction, out hit, existingLenght))
                {
                    // Measured from transform.position, which is also the ray origin.
                    existingLenght = Vector3.Distance(hit.point, transform.position);
                }

                rays.Add(new RayInfo(ray, existingLenght));
            }
        }
    }

    private struct RayInfo
    {
        public Ray ray;
        public float lenght;

        public RayInfo(Ray ray, float lenght)
        {
            this.ray = ray;
            this.lenght = lenght;
        }
    }
}
