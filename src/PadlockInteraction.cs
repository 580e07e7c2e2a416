using TMPro;
using UnityEngine;
using UnityEngine.UIElements;

public class PadlockInteraction : Interactable
{
    [SerializeField] int KeyNum = 727727727; //Default unlikely number, need to set to real key number in editor on a the padlock interaction thing

    [SerializeField] HumanButcheryController humanButcheryController;

    [SerializeField] AudioClip unlockSound;
    [SerializeField] AudioClip rattleSound;

    Animator animator;
    public bool playerHasKey;

    int antiSoftLock;

    private void Start()
    {
        animator = gameObject.GetComponent<Animator>();


    }

    public override void Interact()
    {
        base.Interact();

        if (InventoryController.Instance.HasKey(KeyNum))
        { HasKeyInteraction(); }
        else
        { NoKeyInteraction(); }
    }

    /// <summary>
    /// Opens the exit, drops the mask, enables optional linked objects, and removes the padlock
    /// after 1 second.
    /// </summary>
    void HasKeyInteraction()
    {
        humanButcheryController.OpenExitDoor();
        humanButcheryController.DisblePigfaceMask();
        ActivateObjects ComponentObform = this.GetComponent<ActivateObjects>();
        if (ComponentObform != null )
        {
            ComponentObform.EnableObjects();
        }
        Destroy(gameObject, 1);

        if (unlockSound != null)
        { SoundManager.Instance.PlayAudioOnLocation(unlockSound, gameObject.transform.position, 1f, 500, 1f, AudioRolloffMode.Logarithmic); }
    }

    void NoKeyInteraction()
    {
        // Runs on this padlock, so destroying the padlock also ends the rattle.
        this.StartCoroutine(humanButcheryController.PadlockRattle());


        //next part is to fix a softlock, If the player has already triggered everything in the cranegame but has not picked the key,
        //they will then be wallsmashed. and have no way to get the key to unlock this padlock.
        if (humanButcheryController.HasInteractedWithAll())
        {
            // Counts only keyless tries made after every crane interaction; the third such try
            // unlocks as if the key were held.
            antiSoftLock++;
            if (antiSoftLock >= 3)
            {
                HasKeyInteraction();
            }
        }
    }
}
