/*
 * Stands in for a retired speed zone: it logs a warning naming its type and disables itself in
 * Start and whenever something enters its trigger. When an object tagged Player leaves, it lowers
 * a counter shared by every instance and asks the player controller to return to normal move
 * speed.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class GenericChangeMovespeedZone : MonoBehaviour
{
    [SerializeField] private float zoneMovespeedChange = 0.35f;
    [SerializeField] private float zoneJumpUpChange = 0.50f;
    [SerializeField] private float zoneSharpnessChange = 3.0f;
    [SerializeField] private AudioClip soundUponEntering;
    [SerializeField] private float soundVolume = 1.0f;
    [SerializeField] private float minDelayBetweenEnteringSound = 0.1f;
    [SerializeField] private bool canPlaySound = true;

    /// <summary>
    /// Static, so the count is shared by every zone in the scene rather than kept per object.
    /// </summary>
    private static int overlappingZonesCount = 0;

    void Start()
    {
        WarningMessage();
        enabled = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        WarningMessage();
        enabled = false;
    }

    private void WarningMessage()
    {
        Debug.LogWarning(GetType().Name + " is a deprechated speed trigger please switch it out for MovespeedTrigger");
    }

    private void OnTriggerExit(Collider other)
    {
        // Exits by anything not tagged Player are ignored.
        if (!other.gameObject.CompareTag("Player")) return;
            
        overlappingZonesCount--;
        
        // Clamped so that more exits than entries cannot leave the shared count negative.
        if (overlappingZonesCount < 0) 
        {
            overlappingZonesCount = 0;
        }

        // Normal speed is restored on every player exit, whatever the shared count still holds.
        PlayerData.instace.playerController.ResetToNormalMovespeed();
    }
    
    private void PlayEnterSound()
    {
        if (!canPlaySound || soundUponEntering == null) return;

        if (soundUponEntering != null)
        {
            float randomPitch = Random.Range(0.9f, 1.1f);
            SoundManager.Instance.PlayAudioPitched(soundUponEntering, soundVolume, randomPitch);
        }
        
        StartCoroutine(PlayEnterSoundCooldown());
    }

    // wait before being able to play the sound again
    private System.Collections.IEnumerator PlayEnterSoundCooldown()
    {
        canPlaySound = false;
        yield return new WaitForSeconds(minDelayBetweenEnteringSound);
        canPlaySound = true;
    }
}
