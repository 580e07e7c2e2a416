/*
 * Counts how many colliders with a HangingPig component or the Player tag are on the plate, and
 * marks it pushed while any are. Each such entry or exit plays the plate sound at the plate. Only
 * entries ask the controller to recheck all plates.
 */
using UnityEngine;
using UnityEngine.PlayerLoop;

public class ARCHIVEDPressurePlate : MonoBehaviour
{
    [SerializeField] PressurePlateController controller;
    [SerializeField] AudioClip pressurePlateAudio;
    public bool isPushed;
    int touchingObjects;

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("Entered");
        if (other.GetComponent<HangingPig>() != null || other.gameObject.CompareTag("Player"))
        {
            PlayPressureplateAudio();
            Debug.Log("IsValid");
            touchingObjects++;
            isPushed = true;
            controller.CheckAllPlates(); //checks if all platesare pushed.
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<HangingPig>() != null || other.gameObject.CompareTag("Player"))
        {
            PlayPressureplateAudio();
            touchingObjects--;
            // The plate is released once the count drops to 0 or below, so a pig and the player
            // together keep it pushed until both have left.
            if (touchingObjects <= 0)
            {
                isPushed = false;
            }
        }
    }


    void PlayPressureplateAudio()
    {
        SoundManager.Instance.PlayAudioOnLocation(pressurePlateAudio, gameObject.transform.position, 1f, 500f, 1f, AudioRolloffMode.Logarithmic);
    }
}
