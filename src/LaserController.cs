/*
 * Drives a laser device with two modes. TryShoot spawns a duck aimed along the player camera and
 * locks the player's interaction flag. It then plays a reload particle and a pitched sound,
 * switches to standby particles, and frees the player and the next shot. EnableLaserInteract turns
 * on the interaction collider with the same reload-then-standby effects. TeleportPlayer turns on
 * two post-processing overrides from the global volume and then moves the player to teleportPos.
 * The interaction flag is reset on disable, destroy and DisableLasterInteract, so the player is
 * not left locked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class LaserController : MonoBehaviour
{
    [SerializeField] private GameObject teleportPos;
    [SerializeField] private Volume globalVolume;
    /// <summary>
    /// TryGet leaves these null when the volume profile lacks the override, so the profile must
    /// contain both for TeleportEnum to work.
    /// </summary>
    private ChromaticAberration chromaticAberration;
    private PaniniProjection paniniProjection;
    [SerializeField] private GameObject duckyObject;
    [SerializeField] private GameObject duckySpawnPos;
    [SerializeField] private float reloadTime = 2f;
    [SerializeField] private float reloadVolume = 1f;
    [SerializeField] private float standbyVolume = 0.75f;

    [SerializeField] private ParticleSystem reloadParticleSystem;
    [SerializeField] private ParticleSystem standByParticleSystem;

    [SerializeField] private GameObject laserPrefab;
    [SerializeField] private GameObject spawnPos;
    [SerializeField] private GameObject mainCamera;

    [Header("Animation Times")]
    [SerializeField] private float timeBetweenShotAndReload = 0.1f;
    [SerializeField] private float reloadDuration = 2f;  // Adjust the delay to match spin-up time of particle
    /// <summary>
    /// False from the moment of a shot until its reload finishes, so TryShoot ignores calls in that
    /// window.
    /// </summary>
    private bool canShoot = true;

    [Header("Sounds")]
    [SerializeField]
    private AudioClip reloadSound;

    [SerializeField]
    private AudioClip standbySound;

    private BoxCollider myBoxCollider;



    private void Start()
    {
        globalVolume.profile.TryGet<ChromaticAberration>(out chromaticAberration);
        globalVolume.profile.TryGet<PaniniProjection>(out paniniProjection);
        myBoxCollider = GetComponent<BoxCollider>();
        // Collider starts off; only EnableLaserInteract turns it on.
        myBoxCollider.enabled = false;
        reloadParticleSystem.Stop();
        standByParticleSystem.Stop();
    }

    void Update()
    {
        // Keyboard shortcuts: G turns the collider off, and P teleports the player immediately
        // without the post effects.
        if (Input.GetKeyDown(KeyCode.G))
        {
            myBoxCollider.enabled = false;
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            PlayerData.instace.playerController.TeleportToPointInstant(teleportPos.transform.position);
        }
    }

    public void TryShoot()
    {
        if (canShoot)
        {
            // Also cancels any EnableLaserEnum or TeleportEnum still running on this component, so
            // a shot during a pending teleport stops that teleport.
            StopAllCoroutines();
            standByParticleSystem.Stop();
            StartCoroutine(Shoot());
        }
    }

    private IEnumerator Shoot()
    {
        canShoot = false;
        // Player interaction stays off from the shot until the reload wait ends.
        PlayerData.instace.canInteract = false;
        ShootOutDucky();

        yield return new WaitForSeconds(timeBetweenShotAndReload);

        // Reload duration
        reloadParticleSystem.Play();
        // Pitch varies between 0.85 and 1.1 on each reload.
        float randomPitch = Random.Range(0.85f, 1.1f);
        if (reloadSound != null)
        {
            SoundManager.Instance.PlayAudioPitched(reloadSound, reloadVolume, randomPitch);
        }
        yield return new WaitForSeconds(reloadDuration);
        reloadParticleSystem.Stop();

        // Transition to standby mode
        standByParticleSystem.Play();
        // Reached only after timeBetweenShotAndReload plus reloadDuration, 0.1 + 2 = 2.1 s with
        // the defaults.
        PlayerData.instace.canInteract = true;
        canShoot = true;  // Re-enable shooting after reload
        yield return new WaitForSeconds(.25f);
        yield return null;
    }
    public void EnableLaserInteract()
    {
        StartCoroutine(EnableLaserEnum());
    }
    public void TeleportPlayer()
    {
        StartCoroutine(TeleportEnum());
    }

    IEnumerator TeleportEnum()
    {
        // The effects come on after 0.15 s and the move happens 1 s later, about 1.15 s in total;
        // nothing here turns the effects back off.
        yield return new WaitForSeconds(0.15f);
        chromaticAberration.active = true;
        paniniProjection.active = true;
        yield return new WaitForSeconds(1f);
        PlayerData.instace.playerController.TeleportToPointInstant(teleportPos.transform.position);
        yield return null;
    }
    private IEnumerator EnableLaserEnum()
    {
        myBoxCollider.enabled = true;

        // Reload duration
        reloadParticleSystem.Play();
        float randomPitch = Random.Range(0.85f, 1.1f);
        if (reloadSound != null)
        {
            SoundManager.Instance.PlayAudioPitched(reloadSound, reloadVolume, randomPitch);
        }
        yield return new WaitForSeconds(reloadDuration);
        reloadParticleSystem.Stop();

        // Transition to standby mode
        standByParticleSystem.Play();
    }

    private void ShootOutDucky()
    {
        // The duck faces the camera's forward direction, then is pitched -90 degrees about its own
        // X axis.
        GameObject dj = Instantiate(duckyObject, duckySpawnPos.transform.position, Quaternion.LookRotation(PlayerData.instace.playerCameraTransform.forward));
        dj.transform.Rotate(-90, 0, 0);
    }

    public void DisableLasterInteract()
    {
        myBoxCollider.enabled = false;
        PlayerData.instace.canInteract = true;
    }

    private void OnDestroy()
    {
        // Shoot's coroutine never reaches its re-enable line if the object goes away mid-reload,
        // so the flag is restored here.
        PlayerData.instace.canInteract = true;
    }

    private void OnDisable()
    {
        PlayerData.instace.canInteract = true;
    }
}
