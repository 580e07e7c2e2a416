/*
 * Drives a nausea screen effect while the player stands in a portal trigger, and teleports them
 * after five seconds of exposure. timeInPortal rises while the player is inside and falls while
 * they are outside. Each frame it is mapped to shader parameters on nauseaMaterial and to whether
 * a camera overlay exists. At MAX_TIME, Teleport does four things: it pins the level, runs the
 * sibling jumpscare coroutine as a loading image, moves the player and pauses time.
 * TriggerPortalTeleport resumes time after 3.6 real seconds and sets the level to 3, so the effect
 * fades out from there.
 */
using System.Collections;
using UnityEngine;

public class EasterEggMinecraftPortal : MonoBehaviour
{
    public Material nauseaMaterial;
    private float timeInPortal = 0;
    private const float MAX_INTENSITY = 5f;
    private const float MAX_TIME = 5f;

    private bool isInPortal = false;

    private float freezetimeInPortal = 0f;

    [SerializeField] private AnimationCurve overlayCurve;
    [SerializeField] private AudioClip ambientSound;
    [SerializeField] private AudioClip enterSound;
    [SerializeField] AudioClip teleSound;
    [SerializeField] private GameObject cameraOverlayPrefab;
    [SerializeField] private Transform teleportTransform;

    private GameObject activeOverlay;
    private EasterEggJumpscareTrigger loadingScreen;

    private void Start()
    {
        // Teleport uses this sibling component to show the loading image.
        loadingScreen = GetComponent<EasterEggJumpscareTrigger>();
    }

    /// <summary>
    /// Passing true stores the current level so it stays pinned while the player is outside;
    /// passing false releases it.
    /// </summary>
    public void freezetimePortal(bool state)
    {
        if(state == true)
        {
            freezetimeInPortal = timeInPortal;
        }
        else
        {
            freezetimeInPortal = 0;
        }
    }
    void Update()
    {
        
        if (isInPortal)
        {
            timeInPortal += Time.deltaTime;
        }
        else if(timeInPortal > 0)
        {
            if(freezetimeInPortal > 0)
            {
                // While a pinned level is stored, the level is reset to it every frame before the
                // decrement, so it hovers there instead of draining to zero.
                timeInPortal = freezetimeInPortal;
            }
            timeInPortal -= Time.deltaTime;
        }
        else
        {
            timeInPortal = 0;
        }

        timeInPortal = Mathf.Clamp(timeInPortal, 0, MAX_TIME);

        // Halfway, at 2.5 of 5 seconds, intensity is 2.5 and amplitude is 0.05.
        float intensity = Mathf.Lerp(0, MAX_INTENSITY, timeInPortal / MAX_TIME);
        
        float amplitude = Mathf.Lerp(0, 0.1f, timeInPortal / MAX_TIME);

        // The curve maps the 0 to 1 fraction, and Lerp clamps the result into 0 to 1.
        float spriteOpacity = Mathf.Lerp(0,1,overlayCurve.Evaluate(timeInPortal / MAX_TIME));
        
        if(timeInPortal == 0)
        {
            // Forces full transparency at rest, whatever the curve gives at 0.
            spriteOpacity = 0;
        }

        nauseaMaterial.SetFloat("_Intensity", intensity);
        nauseaMaterial.SetFloat("_Amplitude", amplitude);
        nauseaMaterial.SetFloat("_PortalTime", timeInPortal);
        nauseaMaterial.SetFloat("_SpriteOpacity", spriteOpacity);

        HandleCameraOverlay();

        if(timeInPortal >= MAX_TIME)
        {
            // A small positive level means the overlay is not destroyed on the following frames.
            timeInPortal = 0.1f;
            Teleport();
        }
    }

    void HandleCameraOverlay()
    {
        if(timeInPortal > 0 && activeOverlay == null)
        {
            // The overlay is parented to the player camera so it follows the view.
            activeOverlay = Instantiate(cameraOverlayPrefab, PlayerData.instace.playerCameraTransform);
        }
        else if(timeInPortal == 0 && activeOverlay != null)
        {
            Destroy(activeOverlay);
            activeOverlay = null;
        }
    }

    void Teleport()
    {
        freezetimePortal(true);
        StartCoroutine(loadingScreen.TriggerJumpscare());
        PlayerData.instace.playerController.TeleportToPointInstant(teleportTransform.position);
        StartCoroutine(TriggerPortalTeleport());
        // The pause stops the scaled decay of timeInPortal. The realtime wait in
        // TriggerPortalTeleport and the jumpscare's first realtime wait still run.
        Time.timeScale = 0.0f;
        Debug.Log("Teleported!");
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isInPortal = true;
            // The entry sound plays only if the player stays a full second, because leaving
            // cancels it.
            Invoke("PlayPortalEnterSound", 1f);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isInPortal = false;
            CancelInvoke("PlayPortalEnterSound");
        }
    }

    private void PlayPortalEnterSound()
    {
        SoundManager.Instance.PlayAudioPitched(enterSound, 0.25f, Random.Range(0.8f, 1.2f));
    }

    public IEnumerator TriggerPortalTeleport()
    {
        yield return new WaitForSecondsRealtime(3.6f);

        Time.timeScale = 1f;

        SoundManager.Instance.PlayAudioPitched(teleSound,0.25f, Random.Range(0.8f, 1.2f));

        freezetimePortal(false);

        // The fade starts from 3 of 5 seconds, so it takes about 3 seconds once the player is
        // outside.
        timeInPortal = 3f;
    }

    private void OnEnable()
    {
        SoundManager.Instance.PlayAudioPitched(ambientSound, 0.25f, Random.Range(0.8f, 1.2f));
    }
}
