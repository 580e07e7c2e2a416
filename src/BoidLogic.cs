/*
 * Steers one boid each frame from nearby boids found with physics overlap spheres, reading its
 * tunables from BoidsController's static properties. Separation uses every boid within
 * NeighborDist, while alignment and cohesion average only those farther than TooCloseDist. A pull
 * toward the controller's centre, scaled by 50, is added before the boid turns toward the combined
 * direction and moves forward at a Perlin-varied speed.
 */
using UnityEngine;

public class BoidLogic : MonoBehaviour
{
    private float noiseOffset;

    private void Start()
    {
        // Each boid samples a different row of Perlin noise, so speed changes are not
        // synchronized.
        noiseOffset = Random.Range(0.1f, 10f);
    }

    /// <summary>
    /// The weight falls linearly from 1 at contact to 0 at NeighborDist and is divided by distance;
    /// at distance 1 with NeighborDist 2 the result is a 0.5-long vector pointing away from the
    /// target.
    /// </summary>
    private Vector3 GetSeparationVector(Transform target)
    {
        var diff = transform.position - target.transform.position;
        var diffLen = diff.magnitude;
        var scaler = Mathf.Clamp01(1.0f - diffLen / BoidsController.NeighborDist);
        return diff * (scaler / diffLen);
    }

    /// <summary>
    /// Linear search by reference.
    /// </summary>
    private bool FindTransformInList(Transform transformToFind, System.Collections.Generic.List<Transform> transformList)
    {
        for (int i = 0; i < transformList.Count; i++)
        {
            if (transformList[i] == transformToFind)
                return true;
        }
        return false;
    }

    void Update()
    {
        var rotation = transform.rotation;
        var position = transform.position;

        // Maps noise to about −1..1; with Velocity 6 and VelocityVariation 0.25 the speed ranges
        // roughly from 4.5 to 7.5.
        var randomNoise = Mathf.PerlinNoise(Time.time, noiseOffset) * 2.0f - 1.0f;

        var velocity = BoidsController.Velocity * (1.0f + randomNoise * BoidsController.VelocityVariation);

        // Boids calculation.

        var separation_vector = Vector3.zero;
        var forward_vector = transform.forward;
        // Starts from this boid's position so that after averaging it is the centre of the counted
        // boids, and it ends as the direction toward that centre.
        var avoidance_vector = transform.position;

        // Only objects with colliders are found; the boid's own collider is returned too and
        // skipped in the loop.
        var neighbors = Physics.OverlapSphere(transform.position, BoidsController.NeighborDist);
        var tooCloseNeighbors = Physics.OverlapSphere(transform.position, BoidsController.TooCloseDist);

        var tooCloseNeighbouthList = new System.Collections.Generic.List<Transform>();

        // Only colliders carrying BoidLogic count as too close.
        for (int i = 0; i < tooCloseNeighbors.Length; i++)
        {
            if (tooCloseNeighbors[i].GetComponent<BoidLogic>())
                tooCloseNeighbouthList.Add(tooCloseNeighbors[i].transform);
        }

        // Starts at 1 for this boid's own forward and position.
        var count = 1;
        for (int i = 0; i < neighbors.Length; i++)
        {
            if (neighbors[i].GetComponent<BoidLogic>() == null || neighbors[i].gameObject == this.gameObject)
            {
                continue;
            }

            var t = neighbors[i].transform;

            separation_vector += GetSeparationVector(t);

            // Boids inside TooCloseDist still push apart through separation but add nothing to
            // alignment or cohesion.
            if (!FindTransformInList(t, tooCloseNeighbouthList))
            {
                count++;
                forward_vector += t.forward;
                avoidance_vector += t.position;
            }
        }

        // Divides by the number of items summed, this boid included.
        float scaler = 1.0f / count;

        forward_vector *= scaler;
        avoidance_vector *= scaler;

        // If no neighbour was counted, this normalizes a zero vector and contributes nothing.
        avoidance_vector = (avoidance_vector - transform.position).normalized;

        Debug.DrawRay(position, separation_vector, Color.red);
        var direction = separation_vector
            + forward_vector
            + avoidance_vector + BoidsController.GetColliderVector(transform) * 50f;
        // The rotation is built from world forward, so roll is whatever FromToRotation produces.
        var goalRotation = Quaternion.FromToRotation(Vector3.forward, direction.normalized);

        Debug.DrawRay(position, forward_vector, Color.magenta);
        Debug.DrawRay(position, avoidance_vector, Color.blue);
        Debug.DrawRay(position, direction.normalized * 2, Color.yellow);

        if (goalRotation != rotation)
        {
            // With RotationCoeff 4 at 60 fps, t = exp(−4/60) ≈ 0.94, so the boid turns about 6% of
            // the way toward the goal each frame.
            var t = Mathf.Exp(-BoidsController.RotationCoeff * Time.deltaTime);
            transform.rotation = Quaternion.Slerp(goalRotation, rotation, t);
        }

        // Uses the forward vector after the rotation update, so movement follows the new heading.
        transform.position = position + (transform.forward * (velocity * Time.deltaTime));
    }
}
