/*
 * Each press of U flips whether the assigned particle system emits.
 */
using UnityEngine;

public class TurnOffOnKeyPress : MonoBehaviour
{
    public ParticleSystem mono;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.U))
        {
            var emission = mono.emission;
            emission.enabled = !emission.enabled;
        }
    }
}
