/*
 * Each interaction fires the Oral animation trigger and plays the throat sound; while
 * hasInteracted is false it also enables the objects of an ActivateObjects component on this
 * object, when one exists.
 */
using UnityEngine;

public class MouthRoomInteraction : Interactable
{
    [SerializeField] private Animator anim;
    [SerializeField] private AudioClip throatOpenSound;
    private bool hasInteracted;

    /// <summary>
    /// Override method to interact.
    /// </summary>
    public override void Interact()
    {
        base.Interact();
        anim.SetTrigger("Oral");
        SoundManager.Instance.PlayAudio(throatOpenSound, 1);

        if (!hasInteracted)
        {
            ActivateObjects activateObjects = GetComponent<ActivateObjects>();

            if (activateObjects != null)
            {
                activateObjects.EnableObjects();
            }
        }
    }
}
