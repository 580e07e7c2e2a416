/*
 * An interactable that plays all clips of an Animation and holds them on their last frame, plays a
 * positional sound, and raises OnInteract. When usableOnce is set, this happens only on the first
 * use.
 */
using UnityEngine;

public class KeyInteractAnimation : GenericInteractable
{
    [SerializeField] private bool isLocked;
    [SerializeField] private Animation animationComponent;
    [SerializeField] private bool usableOnce;
    [SerializeField] AudioClip sfx;
    [SerializeField] Transform sfxPos;
    [SerializeField] float volume = 1;
    
    [SerializeField] private UnityEngine.Events.UnityEvent OnInteract;
    
    private bool hasBeenUsed;

    public override void Interact()
    {
        // The base interaction runs on every call, even after a once-only use has been spent.
        base.Interact();
        
        if (usableOnce && hasBeenUsed)
            return;
        
        if (animationComponent != null)
            PlayAnimation();
        
        if (usableOnce)
        {
            hasBeenUsed = true;
            CanInteract = false;
        }

        OnInteract?.Invoke();
    }

    private void PlayAnimation()
    {
        // The sound only plays from here, so it is skipped when no Animation is assigned.
        if (sfx != null)
            SoundManager.Instance.PlayAudioOnLocation(sfx, sfxPos.position, volume);
        
        if (animationComponent)
        {
            foreach (AnimationState state in animationComponent)
            {
                // ClampForever keeps the final pose instead of snapping back when the clip ends.
                state.wrapMode = WrapMode.ClampForever;
            }

            animationComponent.Play();
        }

    }
}
