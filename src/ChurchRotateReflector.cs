using UnityEngine;

public class ChurchRotateReflector : Interactable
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

        var turnDirection = churchPushObject.roomManager.RotateReflector(churchPushObject.position.x, churchPushObject.position.y);

        //Only continue when there is a reflector at the current position.
        if (turnDirection != 0)
        {
            // The return is 1 or -1, so the model turns by plus or minus 90 degrees to match the
            // flipped reflector.
            transform.eulerAngles += new Vector3(0, (90 * turnDirection), 0);
            SoundManager.Instance.PlayAudioOnLocation(clip, transform.position, volume);
        }
    }
}
