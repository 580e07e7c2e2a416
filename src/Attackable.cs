/*
 * Counts down health on each Attack call. While health stays above zero, it plays the hit sound
 * and fires onAttack. At zero or below, it plays the death sound, fires onDeath and can destroy
 * the object. Each sound falls back to the other when unset.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class Attackable : MonoBehaviour
{
    [SerializeField] private int health = 1;
    [SerializeField] private UnityEvent onAttack;
    [SerializeField] private UnityEvent onDeath;

    [SerializeField] private bool destroyOnSlay;
    [SerializeField] private EventReference hitSound;
    [SerializeField] private EventReference deathSound;

    public void Attack()
    {
        health --;

        // With the default health of 1, the first attack runs the death branch, and any later call
        // runs it again.
        if(health > 0)
        {
            PlaySound(hitSound, deathSound);
            onAttack?.Invoke();
        }
        else
        {
            PlaySound(deathSound, hitSound);
            onDeath?.Invoke();
            if (destroyOnSlay)
                Destroy(gameObject);
        }
    }

    void PlaySound(EventReference primary, EventReference secondary)
    {
        if(!primary.IsNull)
        {
            AudioManager.PlayOneShot(primary, transform.position);
        }
        else if(!secondary.IsNull)
        {
            AudioManager.PlayOneShot(secondary, transform.position);
        }
    }


}
