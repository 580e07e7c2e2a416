/*
 * Five seconds after start, loops the serialized clip through the sound manager at a fixed point,
 * then removes that loop five seconds later.
 */
using UnityEngine;

public class AudioTest : MonoBehaviour {

    [SerializeField] private AudioClip SoundToLoop;
    private void Start() {
        Invoke("LoopSound",5f);
    }

    private void LoopSound() {
        SoundManager.Instance.PlayLoopingAudioOnLocation(SoundToLoop,Vector3.one,1f,500f,1f);
        Invoke("StopSound",5f);
    }

    private void StopSound() {
        SoundManager.Instance.RemoveLoopingSound(SoundToLoop);
    }

    void Update() {
        
    }
}
