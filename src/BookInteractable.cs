/*
 * Toggles a book open or closed on each interaction. It fires the animator's OpenClose trigger,
 * swaps the viewmodel, plays the matching FMOD sound, and then blocks interaction for 1/openSpeed
 * seconds.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;

public class BookInteractable : Interactable
{
    [SerializeField] private Animator animator;
    [SerializeField] private float openSpeed = 0.5f;
    [SerializeField] private AudioClip interactSoundUSETHISONE;
    
    [SerializeField] private EventReference interactSoundOpen;
    [SerializeField] private EventReference interactSoundClose;
    private bool isOpen;
    

    public override void Interact()
    {
        base.Interact();
        isOpen = !isOpen;
        StartCoroutine(InteractCooldown());
        OpenCloseBookAnimation();
        InteractSound();
    }

    IEnumerator InteractCooldown()
    {
        CanInteract = false;
        // With openSpeed at 0.5 the lock lasts 2 seconds; the same value is fed to the animator's
        // Speed parameter.
        yield return new WaitForSeconds(1/openSpeed);
        CanInteract = true;
    }
     
    private void OpenCloseBookAnimation()
    {
        if (animator == null)
        {
            Debug.LogError("animator missing reference");
            return;
        }
        
        animator.SetFloat("Speed",openSpeed);
        animator.SetTrigger("OpenClose");
        
        
        if (isOpen)
        {
            InteractViewmodel = Viewmodel.DEPRICATED_CIV_Grab;
          
        }
        else
        {
            InteractViewmodel = Viewmodel.CIV_Slap;
        }
        // Keeps the index in step with the viewmodel just chosen.
        viewmodelIndex = ViewmodelIndex.FindIndex(InteractViewmodel);
    }

    private void InteractSound()
    {
        EventReference sound = isOpen ? interactSoundOpen : interactSoundClose;
        // If the sound for the new state is unset, the other state's sound plays instead, so a
        // book with only an open sound still makes noise when closing.
        if (sound.IsNull)
        {
            sound = !isOpen ? interactSoundOpen : interactSoundClose;
        }
        AudioManager.PlayOneShot(sound, transform.position);
    }
      
    
}
