/*
 * Makes a particle system advance in fixed steps of 1/FPS seconds rather than every frame. Update
 * gathers elapsed time and calls Simulate with one step whenever a step's worth has built up.
 */
using UnityEngine;

public class QuantizeParticles : MonoBehaviour
{
    ParticleSystem sys;
    public int FPS;
    float Delay
    {
        get
        {
            // 1/FPS seconds; when FPS is 0 or negative it is 1 second. For example, FPS 12 gives
            // about 0.083.
            return (FPS > 0 ? (1f / FPS) : (1f)) * 1;
        }
    }
    public float timer;

    void Start()
    {
        sys = GetComponent<ParticleSystem>();
        if (sys == null)
        {
            Debug.LogError("No particle system found to quantize");
            enabled = false;
            return;
        }

        if (sys.isPlaying)
            sys.Stop();

        sys.Play();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime * 1;
        if (timer > Delay)
        {
            // Subtracting instead of resetting keeps the leftover time. At most one step runs per
            // frame.
            timer -= Delay;
            sys.Simulate(Delay, false, false);
        }
    }
}
