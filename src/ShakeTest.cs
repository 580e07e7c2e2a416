/*
 * Starts a camera shake built from Perlin parameters set in the inspector whenever PlayShake is
 * called.
 */
using UnityEngine;

public class ShakeTest : MonoBehaviour
{
    public PerlinShake.Params shakeParams;

    public void PlayShake()
    {
        CameraShaker.Shake(new PerlinShake(shakeParams, 20));
    }
}
