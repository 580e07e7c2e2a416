/*
 * An interactable switch with an on/off state. Interact flips switchEnabled, plays the matching
 * animator trigger and positional sound at once, and blocks interaction, re-enabling it after
 * cooldownTime unless useOnce is set. After triggerEventDelayTime it fires OnInteractOn or
 * OnInteractOff for the state current at that moment.
 */
using UnityEngine;
using UnityEngine.Events;

public class ElectricalSwitchInteractable : Interactable
{
    Animator anim;
    [SerializeField]
    bool useOnce;
    [SerializeField]
    private float cooldownTime = 1f;
    [SerializeField]
    private float triggerEventDelayTime = 1.7f;
    [SerializeField]
    bool switchEnabled;



    public UnityEvent OnInteractOn;
    public UnityEvent OnInteractOff;
    public UnityEvent OnInteract;

    [SerializeField]
    AudioClip onSound;

    [SerializeField]
    AudioClip offSound;

    void Start()
    {
        anim = GetComponent<Animator>();
        // A switch serialized as on only gets its "on" animation here; no sound or events fire at
        // start.
        if (switchEnabled)
        {
            anim.SetTrigger("on");
        }
    }


    public override void Interact()
    {
        base.Interact();
        OnInteract.Invoke();
        switchEnabled = !switchEnabled;
        CanInteract = false;
        if (switchEnabled)
        {
            EnableSwitch();

        }
        else
        {
            DisableSwitch();
        }
        if (!useOnce)
        {
            Invoke(nameof(interactCooldown), cooldownTime);
        }
        // TriggerEvent reads switchEnabled when it runs, not when queued: with the defaults,
        // pressing at 0 s and again at 1.2 s makes both delayed calls, at 1.7 s and 2.9 s, invoke
        // OnInteractOff.
        Invoke(nameof(TriggerEvent), triggerEventDelayTime);
    }


    public void ToggleTheCanInteract()
    {
        CanInteract = !CanInteract;
    }

    void EnableSwitch()
    {
        anim.SetTrigger("on");
        SoundManager.Instance.PlayAudioOnLocation(onSound, transform.position, 1f, 500f, 1f, AudioRolloffMode.Logarithmic);

    }

    void DisableSwitch()
    {
        anim.SetTrigger("off");
        SoundManager.Instance.PlayAudioOnLocation(offSound, transform.position, 1f, 500f, 1f, AudioRolloffMode.Logarithmic);

    }


    void interactCooldown()
    {
        CanInteract = true;
    }

    void TriggerEvent()
    {
        if (switchEnabled)
        {
            OnInteractOn.Invoke();
        }
        else
        {
            OnInteractOff.Invoke();
        }

    }

   


}
