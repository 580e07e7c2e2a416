/*
 * Starts a heartbeat by playing the sound and animation together, then uses Invoke to clear
 * isPlaying after timeBetweenHeartbeat seconds so the next Update starts the next beat.
 */
using UnityEngine;

public class MenuHeart : MonoBehaviour
{
    public float timeBetweenHeartbeat = 5;
    Animation anim;
    public AudioSource audiosauce;
    bool isPlaying;
    void Start()
    {
        anim = GetComponent<Animation>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            audiosauce.Play();
            anim.Play();
            // Invoke runs on scaled time, so while timeScale is 0 the next beat waits.
            Invoke(nameof(ResetHeartBeat), timeBetweenHeartbeat);
        }
    }

    public void ResetHeartBeat()
    {
        isPlaying = false;
    }
}
