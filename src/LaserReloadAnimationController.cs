using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserReloadAnimationController : MonoBehaviour
{
    List<ParticleSystem> particleSystems;
    public void TriggerReload()
    {
        
    }

    private IEnumerator Reload()
    {
        yield return null;
    }
}
