/*
 * TriggerReload starts every particle system in the list at once, and none of them are stopped
 * here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserReloadAnimationController : MonoBehaviour
{
    [SerializeField] List<ParticleSystem> particleSystems;
    public void TriggerReload()
    {
        StartCoroutine(Reload());
    }

    private IEnumerator Reload()
    {
        foreach (ParticleSystem particle in particleSystems) particle.Play();
        yield return null;
    }
}
