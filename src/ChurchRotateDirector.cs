/*
 * Turns the director under the linked push object a quarter turn through the room manager, and
 * only when a director is really there spins this object 90 degrees and plays its clip.
 */
using UnityEngine;

public class ChurchRotateDirector : Interactable
{
    [SerializeField] private ChurchPushObject churchPushObject;
    [SerializeField] private AudioClip clip;
    [SerializeField] private float volume; 

    /// <summary>
    /// Override method to interact.
    /// </summary>
    public override void Interact()
    {
        base.Interact();

        if (churchPushObject.roomManager.RotateDirector(churchPushObject.position.x, churchPushObject.position.y))
        {
            transform.eulerAngles += new Vector3(0, 90, 0);
            SoundManager.Instance.PlayAudioOnLocation(clip, transform.position, volume);
        }
    }
}
