/*
 * Plays the referenced FMOD event once at the player's position, shifted randomly up to 2 units
 * either way along world x.
 */
using FMODUnity;
using UnityEngine;

public class TestFmod : MonoBehaviour
{
    public EventReference sound;
    public void PlaySound(){
        AudioManager.PlayOneShot(sound, PlayerData.instace.playerTransform.position + Vector3.right * Random.Range(-2f,2f));
    }
}
