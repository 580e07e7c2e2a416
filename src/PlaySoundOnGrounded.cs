/*
 * Plays a sound when the player lands after leaving this trigger: OnTriggerExit arms a flag, and
 * Update plays the clip once, on the first frame the player's motor reports any ground.
 */
using UnityEngine;

public class PlaySoundOnGrounded : MonoBehaviour
{
    [SerializeField] private AudioClip soundeffect;
    private bool waitforground;
    // Update is called once per frame
    void Update()
    {
        if (waitforground && PlayerData.instace.playerController.Motor.GroundingStatus.FoundAnyGround) 
        {
            waitforground = false;
            SoundManager.Instance.PlayAudio(soundeffect, 1);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player")) 
        {
            waitforground = true;
        }
    }
}
