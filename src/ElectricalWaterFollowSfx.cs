/*
 * Plays a boot-up clip at the player's horizontal position, then switches this object's
 * AudioSource to a looping clip. Once StartAudio sets running, Update keeps the object at the
 * player's x and z while holding its own height. KillAudio ends the sound by destroying the
 * object.
 */
using UnityEngine;

public class ElectricalWaterFollowSfx : MonoBehaviour
{
    [SerializeField]
    private AudioClip bootUpClip;
    [SerializeField]
    private AudioClip loopClip;
    private AudioSource source;

    private bool running = false;
    [SerializeField]
    private float timeBeforeLoop = 1f;

    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    void Update()
    {
        if(!running)
        {
            return;
        }
        Vector3 pos = PlayerData.instace.playerTransform.position;
        pos.y = this.transform.position.y;
        this.transform.position = pos;
    }
    public void StartAudio()
    {
        this.running = true;
        Vector3 pos = PlayerData.instace.playerTransform.position;
        pos.y = this.transform.position.y;
        SoundManager.Instance.PlayAudioOnLocation(bootUpClip, pos, 1f, 500f, 1f, AudioRolloffMode.Logarithmic);
        // The switch to the loop is timed to the boot-up clip's length so the two clips play back
        // to back.
        Invoke(nameof(SwitchToLooping), bootUpClip.length);
    }
    void SwitchToLooping()
    {
        source.clip = loopClip;
        source.loop = true;
        source.Play();
    }

    public void KillAudio()
    {
        Destroy(gameObject);

    }
}
