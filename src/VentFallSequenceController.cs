/*
 * Plays a fall through a vent. StartSequence drops the grate as a physics body, plays a break
 * sound and a looping wind sound, and shakes the screen. While the sequence runs, Update stretches
 * the hallway's height each frame according to the player's vertical distance from it.
 * StopSequence ends the stretching, removes the wind loop and, half a second later, activates and
 * drops a separate grate object with its own sound.
 */
using FMODUnity;
using UnityEngine;

public class VentFallSequenceController : MonoBehaviour
{
    [SerializeField] private AudioClip VentBreakSfx;
    [SerializeField] private AudioClip FallingWind;
    [SerializeField] private GameObject grate;
    [SerializeField] private GameObject hallway;
    [SerializeField] private float sequenceTime = 10f;
    [SerializeField] private AudioClip grateFall;
    [SerializeField] private GameObject grateFallObj;
    bool sequencePlaying = false;
    float timer = 0;
    GameObject wind = null;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(sequencePlaying)
        {
            sequence();
        }
    }

    public void StartSequence()
    {
        sequencePlaying = true;
        Rigidbody rb = grate.GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.AddForce(Vector3.down * 15f, ForceMode.VelocityChange);
        // As a trigger, the grate's collider no longer physically blocks anything passing through
        // it.
        grate.GetComponent<BoxCollider>().isTrigger = true;
        // Subtracting Vector3.down places the sound one unit above the player.
        SoundManager.Instance.PlayAudioOnLocation(VentBreakSfx, (PlayerData.instace.playerTransform.position - Vector3.down), 0.6f, 5000, 500);
        SoundManager.Instance.PlayGlobalLoopingSound(FallingWind,1);

        ScreenShake.Instance.Shake(0.5f, 0.2f, ScreenShake.ShakeCurveType.ShakeCurve);

    }

    void sequence()
    {
        float value = Mathf.Abs(hallway.transform.position.y - PlayerData.instace.playerTransform.position.y);
        // InverseLerp(135, 1, value) maps a gap of 135 or more to 0 and a gap of 1 or less to 1,
        // clamped. A 68-unit gap gives 0.5, so the hallway's y scale becomes 100 + (5.5 − 100) ×
        // 0.5 = 52.75.
        timer = Mathf.InverseLerp(135, 1, value);

        hallway.transform.localScale = new Vector3(5.5f, Mathf.Lerp(100, 5.5f, timer), 5.5f);

    }

    public void StopSequence()
    {
        sequencePlaying = false; 
        SoundManager.Instance.RemoveLoopingSound(FallingWind);
        // Invoke looks the method up by name, so renaming grateAfterFall silently stops the drop.
        Invoke("grateAfterFall", 0.5f);
    }

    private void grateAfterFall()
    {
        grateFallObj.SetActive(true);
        grateFallObj.GetComponent<Rigidbody>().AddForce(Vector3.down * 1f, ForceMode.VelocityChange);
        grateFallObj.GetComponent<Rigidbody>().isKinematic = false;
        SoundManager.Instance.PlayAudioOnLocation(grateFall, grateFallObj.transform.position + Vector3.down, 0.6f, 500);
    }

}
