using UnityEngine;

/// <summary>
/// Plays the lower deck's looping ambience from Start until StopAmbience is called (entering the
/// baby room stops it).
/// </summary>
public class LowerDeckController : MonoBehaviour
{
    [SerializeField] private AudioClip ambienceSound;
    [SerializeField] private float ambienceVolume = 1f;

    private GameObject ambienceLoop;

    private void Start()
    {
        ambienceLoop = SoundManager.Instance.PlayGlobalLoopingSound(ambienceSound, ambienceVolume);
    }

    public void StopAmbience()
    {
        SoundManager.Instance.RemoveLoopingSound(ambienceLoop);
        ambienceLoop = null;
    }
}
