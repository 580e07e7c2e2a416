/*
 * Runs a hidden well sequence and its exit. Each lever pull animates a crank. When the pull count
 * reaches timesToCrank and canCrankInf is false, the lever stays locked and CartridgeSeq blocks
 * the walkway, shakes the screen with a rumble, removes the grate and raises the cartridge before
 * making it interactable. ExitEasterEgg fades out, swaps the shed for the normal well, holds and
 * teleports the player, then restores gravity, fades in and launches them upward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CuckShedEasterEggController : MonoBehaviour
{
    public UnityEvent onExit;

    [SerializeField] private Collider exitGrateCollider;
    [SerializeField] private Collider walkwayBlocker;
    [SerializeField] private Collider walkwayCollider;
    [SerializeField] private Transform teleportExitPoint;
    [SerializeField] private ParticleSystem partyEffect;

    [Header("GameObjects")]
    [SerializeField] private GameObject normalWellObject;
    [SerializeField] private GameObject shedObject;
    [SerializeField] private GameObject easerEggGrate;
    [SerializeField] private GameObject walkwayHiderObject;
    [SerializeField] private GameObject well;
    [SerializeField] private GameObject lever;
    [SerializeField] private GameObject cartridge;

    [Header("Sounds")]
    [SerializeField] private AudioClip exitWellSound;
    [SerializeField] private AudioClip fallingSound;
    [SerializeField] private AudioClip woodCrankSound;
    [SerializeField] private AudioClip partySound;
    [SerializeField] private AudioClip rumbleSound;
    [SerializeField] private AudioClip buildUpSound;
    [SerializeField] private AudioClip ambianceSound;

    [SerializeField] private int timesToCrank = 3;

    private int timesCranked;
    private bool canCrankInf;
    private bool canCrank = true;

    private Animator animator;

    private void Start()
    {
        animator = cartridge.GetComponent<Animator>();
    }

    public void PullLever()
    {
        StartCoroutine(PullLeverAnimation());
    }

    /// <summary>
    /// Plays the same crank animation without counting toward the cartridge sequence.
    /// </summary>
    public void PullLeverNormal()
    {
        StartCoroutine(PullLeverAnimationNormal());
    }

    private IEnumerator PullLeverAnimation()
    {
        // Pitch for the crank sound
        float randomPitch = UnityEngine.Random.Range(0.8f, 1.1f);

        //Play sfx
        SoundManager.Instance.PlayPitchedAudioOnLocation(woodCrankSound, lever.transform.position, 1f, randomPitch, 500f, 1f);

        float elapsed = 0f;
        float duration = 0.45f;

        Quaternion startRotation = lever.transform.rotation;
        Quaternion endRotation = startRotation * Quaternion.Euler(-120, 0, 0);

        // The pull is counted as it starts. With timesToCrank 3, the third pull triggers the
        // sequence once its 0.45-second swing ends.
        timesCranked++;

        lever.GetComponent<GenericInteractable>().CanInteract = false;

        while (elapsed < duration)
        {
            lever.transform.rotation = Quaternion.Lerp(startRotation, endRotation, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        lever.transform.rotation = endRotation;

        // Breaking out here skips the re-enable below, so the lever stays non-interactable after
        // the final counted pull.
        if (timesCranked >= timesToCrank && !canCrankInf)
        {
            StartCoroutine(CartridgeSeq());

            canCrank = false;
            yield break;
        }

        lever.GetComponent<GenericInteractable>().CanInteract = true;
    }

    IEnumerator PullLeverAnimationNormal()
    {
        // Pitch for the crank sound
        float randomPitch = UnityEngine.Random.Range(0.8f, 1.1f);

        //Play sfx
        SoundManager.Instance.PlayPitchedAudioOnLocation(woodCrankSound, lever.transform.position, 1f, randomPitch, 500f, 1f);

        float elapsed = 0f;
        float duration = 0.45f;

        Quaternion startRotation = lever.transform.rotation;
        Quaternion endRotation = startRotation * Quaternion.Euler(-120, 0, 0);

        lever.GetComponent<GenericInteractable>().CanInteract = false;

        while (elapsed < duration)
        {
            lever.transform.rotation = Quaternion.Lerp(startRotation, endRotation, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        lever.transform.rotation = endRotation;
        lever.GetComponent<GenericInteractable>().CanInteract = true;
    }

    IEnumerator CartridgeSeq()
    {
        // The walkway collider is turned off, the hider shown and the blocker enabled, all before
        // the first wait.
        walkwayCollider.enabled = false;
        walkwayHiderObject.SetActive(true);
        walkwayBlocker.enabled = true;

        // The waits add up to 0.75+1+8.5+0.25+4 = 14.5 seconds before the cartridge becomes
        // interactable.
        yield return new WaitForSeconds(0.75f);

        ScreenShake.Instance.Shake(9.85f, 0.05f, ScreenShake.ShakeCurveType.ShakeCurveContinuous);
        SoundManager.Instance.PlayLoopingAudioOnLocation(rumbleSound, well.transform.position, 1f, 500f, 1f);

        yield return new WaitForSeconds(1f);

        SoundManager.Instance.PlayAudio(buildUpSound, 0.55f);

        yield return new WaitForSeconds(8.5f);

        // Stops the looping rumble started above at the same moment the grate disappears.
        SoundManager.Instance.RemoveLoopingSound(rumbleSound);
        easerEggGrate.SetActive(false);
        yield return new WaitForSeconds(0.25f);
        animator.SetTrigger("Ascend");
        partyEffect.Play();

        SoundManager.Instance.PlayAudioOnLocation(partySound, well.transform.position, 1f, 500f, 1f);

        yield return new WaitForSeconds(4);

        partyEffect.Stop();

        cartridge.GetComponent<GenericInteractable>().CanInteract = true;

        yield return null;
    }

    public void ExitEasterEgg()
    {
        StartCoroutine(ExitEasterEggSeq());
    }

    private IEnumerator ExitEasterEggSeq()
    {
        // The shed and well objects swap in the same frame the fade starts. The 0.15-second wait
        // below is slightly longer than the 0.145 passed to Fadeout.
        FadeController.Instance.Fadeout(0.145f);

        shedObject.SetActive(false);
        normalWellObject.SetActive(true);

        yield return new WaitForSeconds(0.15f);

        SoundManager.Instance.PlayAudio(fallingSound);

        // Zero gravity plus a velocity reset holds the player still for the second before the
        // teleport.
        PlayerData.instace.playerController.Gravity = Vector3.zero;
        PlayerData.instace.playerController.ResetVelocity();

        yield return new WaitForSeconds(1f);

        PlayerData.instace.playerController.TeleportToPointInstant(teleportExitPoint.position);

        // The player waits five seconds at the exit point. After that, onExit fires, gravity is
        // restored, the fade-in starts and an upward velocity of 20 is added.
        yield return new WaitForSeconds(5f);

        onExit.Invoke();
        PlayerData.instace.disableHeart = false;
        PlayerData.instace.playerController.ResetGravity();
        FadeController.Instance.FadeIn(0.5f);

        PlayerData.instace.playerController.AddVelocity(new Vector3(0, 20f, 0));

        SoundManager.Instance.PlayAudio(exitWellSound);


        AmbianceController.Instance.StartAmbiance(AmbianceZone.Main_Docks);

        yield return new WaitForSeconds(0.25f);

        // The exit grate collider is enabled only 0.25 seconds after the launch.
        exitGrateCollider.enabled = true;

        yield return null;
    }
}
