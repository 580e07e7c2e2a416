/*
 * Public methods for animation events that forward to ViewmodelHandler and SoundManager. They
 * switch viewmodels, signal interact timing and play sounds at a volume that lasts for one sound.
 */
using UnityEngine;
using UnityEngine.Events;

public class ViewModelAnimationEvents : MonoBehaviour
{
    public float volume = 1;
    public UnityEvent debugEvent = default;
    private bool cantriggerDebugEvent = false;

    public void Interact()
    {
        ViewmodelHandler.Instance.AnimInteractEvent();
    }

    public void InteractDelayComplete()
    {
        ViewmodelHandler.Instance.InteractDelayComplete();
    }

    public void PlaySound(AudioClip clip)
    {
        SoundManager.Instance.PlayAudio(clip, volume);
        // The volume resets after each sound, so SetVolume affects only the next PlaySound.
        volume = 1;
    }

    public void SetVolume(float newVolume)
    {
        volume = newVolume;
    }

    /// <summary>
    /// Changes viewmodel instantly
    /// </summary>
    /// <param name="model"> the model to switch to</param>
    public void ChangeViewModel(OldViewmodel model)
    {
        ViewmodelHandler.Instance.SwitchToViewmodel(model);
    }

    public void ResetLeftHand()
    {
        // Always switches to OldViewmodel.HandL.
        ViewmodelHandler.Instance.SwitchToViewmodel(OldViewmodel.HandL);
    }

    /// <summary>
    /// Changes viewmodel after animation complete
    /// </summary>
    /// <param name="model"> the model to switch to</param>
    public void ChangeViewModelAfterAnim(OldViewmodel model)
    {
        ViewmodelHandler.Instance.SwitchToViewmodelAfterAnim(model);
    }

    public void triggerCurrentDebugEvent()
    {
        if (cantriggerDebugEvent)
        {
            Debug.Log("TriggeringDebug");
            debugEvent.Invoke();
        }
        // The flag flips on each call, so the event fires on every second call, starting with the
        // second: calls 1, 2, 3, 4 fire on 2 and 4.
        cantriggerDebugEvent = !cantriggerDebugEvent;
    }
}
