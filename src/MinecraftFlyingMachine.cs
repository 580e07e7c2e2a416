/*
 * Runs an animated machine and moves it one step at a time. Animator speed is TickSpeed divided by
 * 20, so the default of 20 plays at normal speed. OnAnimationLoop shifts the object one step along
 * its negative right axis. When the machine is off, OnAnimationLoop also freezes the animator, so
 * TurnOff takes effect only at the next OnAnimationLoop call. PlaySound picks one of two clips at
 * one of two positions.
 */
using UnityEngine;

public class MinecraftFlyingMachine : MonoBehaviour
{
    private Animator anim;
    [SerializeField] private float TickSpeed = 20.0f;
    [SerializeField] private bool On = true;

    [SerializeField] private AudioClip pistonIn;
    [SerializeField] private AudioClip pistonOut;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        if (!On)
        {
            anim.speed = 0;
        }
    }

    public void OnAnimationLoop()
    {
        if(!On)
        {
            anim.speed = 0;
        }
        // The step is 1.6 scaled by the x lossy scale, so at scale 2 it moves 3.2.
        transform.position -= transform.right * 1.6f * transform.lossyScale.x;
    }

    private void FixedUpdate()
    {
        if(On)
        {
            // A TickSpeed of 10 plays at half speed.
            anim.speed = TickSpeed / 20f;
        }
    }

    public void PlaySound(int i)
    {
        // Indices 0 and 2 play pistonOut and 1 and 3 play pistonIn. 0 and 1 share one offset, 2
        // and 3 share another, and any other index plays nothing. Offsets are scaled by lossy
        // scale so the sound keeps its spot on the model at any size.
        if(i == 0)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(pistonOut, transform.position + new Vector3(-2.4f, 2.4f, 0.8f) * transform.lossyScale.x, transform.lossyScale.x, Random.Range(0.6f,0.85f), 500, 1);
        }
        if(i == 1)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(pistonIn, transform.position + new Vector3(-2.4f, 2.4f, 0.8f) * transform.lossyScale.x, transform.lossyScale.x, Random.Range(0.6f,0.85f), 500, 1);
        }
        if (i == 2)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(pistonOut, transform.position + new Vector3(-0.8f, 0.8f, -0.8f) * transform.lossyScale.x, transform.lossyScale.x, Random.Range(0.6f, 0.85f), 500, 1);
        }
        if (i == 3)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(pistonIn, transform.position + new Vector3(-0.8f, 0.8f, -0.8f) * transform.lossyScale.x, transform.lossyScale.x, Random.Range(0.6f, 0.85f), 500, 1);
        }
    }

    public void TurnOn()
    {
        On = true;
        // Unlike TurnOff, this changes the speed immediately.
        anim.speed = TickSpeed / 20f;
    }
    public void TurnOff()
    {
        On = false;
    }
}
