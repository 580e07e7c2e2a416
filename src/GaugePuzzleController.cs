/*
 * Runs a three-gauge steam puzzle. Each call to CheckIfPuzzleSolved counts the gauges whose
 * storedAngle is at or below their red-zone minimum, keeps shakingGauges in step with that count,
 * and raises looping shake audio and door jitter through CheckAndChangeAudioLevel. When a pass
 * counts three, StartPuzzleSolvedSequence plays a timed cutscene: camera shake, recurring steam,
 * valve animations and screws launched at a quickening pace. The door is then unparented and
 * blasted away with an impulse. DoorKillability keeps the respawn trigger live for deathWindow
 * seconds, then disables the blocker colliders and destroys the trigger. Update reads
 * gaugeControllers[0] to [2], so that list needs at least three entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;
using NaughtyAttributes;

public class GaugePuzzleController : MonoBehaviour
{
    [Header("Main Settings")]
    [SerializeField] private int minSteamEffectsUsed = 2;
    [SerializeField] private int maxSteamEffectsUsed = 5;
    [SerializeField] private float minSteamBurstDelay = 0.05f;
    [SerializeField] private float maxSteamBurstDelay = 0.2f;
    [SerializeField] private float steamBursts = 3;
    [SerializeField] private float forceAppliedToDoor = 1250;
    [SerializeField] private float torqueAppliedToDoor = 500;
    [SerializeField] private float maxShakeIntensity = 1.0f;
    /// <summary>
    /// PuzzleDoorShaker offsets the pivot by a random amount in [-minShakeIntensity,
    /// maxShakeIntensity] on X and Y, so the jitter is symmetric only when the two values are
    /// equal.
    /// </summary>
    [SerializeField] private float minShakeIntensity = 1.0f;
    [SerializeField] private float shakeLevelMultiplier = 1.35f;
    [SerializeField] private float steamReleaseVolume = 1.0f;
    [SerializeField] private float steamReleaseWaitTime = 0.5f;
    [SerializeField] private float explosionVolume = 1.0f;
    [SerializeField] private float explosionWaitTime = 3.0f;
    [SerializeField] private float deathWindow = 2.0f;

    [Header("Screws")]
    [SerializeField] private List<FlyingScrew> flyingScrews;
    [SerializeField] private AudioClip screwSound;
    
    [Header("Steam and VFX")]
    [SerializeField] private List<VisualEffect> steamEffects;

    [Header("Door")]
    [SerializeField] private AudioClip puzzleDoorExplosionSound;
    [SerializeField] private GameObject puzzleDoorPivot;
    [SerializeField] private GameObject puzzleDoorObject;
    [SerializeField, Layer] private int puzzleDoorLayer;
    [SerializeField] private GameObject respawnTriggerObject;
    [SerializeField] private GameObject respawnTriggerAntiSoftlock;
    /// <summary>
    /// These are captured in Start, so that StartShakingDoor(false) can undo the compounding done
    /// by StartShakingDoor(true).
    /// </summary>
    private float defaultMinShaekIntensity;
    private float defaultMaxShaekIntensity;
    /// <summary>
    /// The pivot's starting world position. Each shake frame replaces the position relative to it
    /// instead of adding to it, and StopShakingDoor puts the pivot back here.
    /// </summary>
    private Vector3 originalPosition;
    
    [Header("Audio")]
    [SerializeField] private List<GaugeController> gaugeControllers;
    [SerializeField] private List<GaugeValveInteractable> gaugeValveInteractables;
    [SerializeField] private List<ObjectShake> shakePipes;
    [SerializeField] private AudioClip lvl1ShakingAudio;
    [SerializeField] private float lvl1ShakingVolume;
    [SerializeField] private AudioClip lvl2ShakingAudio;
    [SerializeField] private float lvl2ShakingVolume;
    [SerializeField] private AudioClip lvl3ShakingAudio;
    [SerializeField] private float lvl3ShakingVolume;
    [SerializeField] private AudioSource audioSource1;
    [SerializeField] private AudioSource audioSource2;
    [SerializeField] private AudioSource audioSource3;
    /// <summary>
    /// This holds the gauges found in the red zone by the latest check. Its Count is the only input
    /// that CheckAndChangeAudioLevel uses to pick the audio and shake level.
    /// </summary>
    [SerializeField] private List<GaugeController> shakingGauges;

    /// <summary>
    /// This is recounted from zero on every unsolved pass of CheckIfPuzzleSolved.
    /// </summary>
    private int puzzleSolveCounter;
    private int amountOfGauges;

    private int defaultLayer;

    public bool puzzleIsSolved;
    
    [Header("Cutscene")]
    [SerializeField] private AudioClip steamReleaseSound;
    [SerializeField] private AudioClip explosionSound;
    [SerializeField] private AudioClip revealFinalPieceSound;
    [SerializeField] private float revealFinalPieceVolume;
    [SerializeField] private float revealFinalPieceTime;
    
    private bool shouldShakeDoor = false;
    private bool shouldCheckDoorVel;
    private bool shouldRandomlySpawnSteam;
    private float lastVelocity;
    private bool whistleActive;
    private GameObject whistle;
    [SerializeField] private AudioClip whistleAudio;
    private Rigidbody puzzleDoorRb;

    [SerializeField] private RespawnTrigger respawnTrigger;
    [SerializeField] private List<Collider> doorBlockerColliders;
    [SerializeField] private Transform doorTransformOnDeath;

    //enable stopping audio after disabling door
    private void OnDisable()
    {
        // Clearing shouldRandomlySpawnSteam stops RandomlySpawnSteam from scheduling another
        // Invoke of itself.
        shouldShakeDoor = false;
        shouldCheckDoorVel = false;
        shouldRandomlySpawnSteam = false;
    }

    void Start()
    {
        // Keeps the door from counting as lethal until DetachAndLaunchDoorAtMach10 turns the
        // trigger on.
        respawnTrigger.isActive = false;
        respawnTriggerAntiSoftlock.SetActive(false);
        // The door's starting layer is saved so that DoorKillability can restore it after the
        // launch layer has served its purpose.
        defaultLayer = puzzleDoorObject.layer;
        puzzleDoorRb = puzzleDoorObject.GetComponent<Rigidbody>();
        originalPosition = puzzleDoorPivot.transform.position;
        defaultMinShaekIntensity = minShakeIntensity;
        defaultMaxShaekIntensity = maxShakeIntensity;
        amountOfGauges = gaugeControllers.Count;

        // Each source is preloaded with its level's clip and volume, so CheckAndChangeAudioLevel
        // only has to Play and Stop them.
        audioSource1.clip = lvl1ShakingAudio;
        audioSource1.volume = lvl1ShakingVolume;
        audioSource2.clip = lvl2ShakingAudio;
        audioSource2.volume = lvl2ShakingVolume;
        audioSource3.clip = lvl3ShakingAudio;
        audioSource3.volume = lvl3ShakingVolume;
    }

    void Update()
    {
        if (whistleActive && whistle != null)
        {
            // The pitch is 1 minus the average of the first three stored angles. For example,
            // angles 0.2, 0.4 and 0.6 average 0.4 and give a pitch of 0.6.
            whistle.GetComponent<AudioSource>().pitch = -(((gaugeControllers[0].storedAngle 
                                                         + gaugeControllers[1].storedAngle 
                                                         + gaugeControllers[2].storedAngle)/3) - 1);
        }

        if (shouldShakeDoor)
        {
            PuzzleDoorShaker();
        }
    }

    private void PuzzleDoorShaker()
    {
        float randomX = Random.Range(-minShakeIntensity, maxShakeIntensity);
        float randomY = Random.Range(-minShakeIntensity, maxShakeIntensity);
        Vector3 newPosition = originalPosition + new Vector3(randomX, randomY, 0f);
        puzzleDoorPivot.transform.position = newPosition;
    }
    
    /// <summary>
    /// Starts one round of steam and then reschedules itself 0.5 to 1.5 s later for as long as
    /// shouldRandomlySpawnSteam stays true.
    /// </summary>
    private void RandomlySpawnSteam()
    {
        StartCoroutine(RandomSteamEffect(minSteamEffectsUsed-1, maxSteamEffectsUsed-1));
        
        if(shouldRandomlySpawnSteam)
        {
            Invoke("RandomlySpawnSteam", Random.Range(0.5f, 1.5f));    
        }
    }
    
    private IEnumerator RandomSteamEffect(int min, int max)
    {
        // The integer Random.Range excludes max. With the defaults shifted down by one (1 and 4)
        // this fires 1 to 3 effects, and unlike StartSteamEnum the same effect can be picked
        // twice.
        int numEffectsToActivate = Random.Range(min, max);

        for (int i = 0; i < numEffectsToActivate; i++)
        {
            int index = Random.Range(0, steamEffects.Count);
            StartCoroutine(SteamVFXEnum(steamEffects[index]));
        }

        yield return null;
    }

    /// <summary>
    /// With true, both intensities are multiplied by shakeLevelMultiplier and this compounds on
    /// repeated calls: 1.0, then 1.35, then 1.8225. With false, the values captured in Start come
    /// back.
    /// </summary>
    private void StartShakingDoor(bool shakeALot)
    {
        if (shakeALot)
        {
            minShakeIntensity *= shakeLevelMultiplier;
            maxShakeIntensity *= shakeLevelMultiplier;
        }
        else
        {
            minShakeIntensity = defaultMinShaekIntensity;
            maxShakeIntensity = defaultMaxShaekIntensity;
        }
        shouldShakeDoor = true;
    }

    private void StopShakingDoor()
    {
        shouldShakeDoor = false;
        puzzleDoorPivot.transform.position = originalPosition;
    }
    
    public void CheckIfPuzzleSolved()
    {
        // Once the puzzle is solved, later valve checks are ignored.
        if(puzzleIsSolved) return;

        foreach (GaugeController tmpController in gaugeControllers)
        {

            // A gauge at or below its red-zone minimum counts toward the solve and joins
            // shakingGauges. Any other gauge is taken out of that list.
            if (tmpController.storedAngle <= tmpController.redzoneMinValue)
            {
                puzzleSolveCounter++;
                if(!shakingGauges.Contains(tmpController))
                {
                    shakingGauges.Add(tmpController);
                }
            }
            else
            {
                if (shakingGauges.Contains(tmpController))
                {
                    shakingGauges.Remove(tmpController);
                }
            }
                                
            // The count is tested inside the loop, so the sequence starts as soon as the third
            // qualifying gauge is counted, and puzzleIsSolved stops a second start.
            if(puzzleSolveCounter >= 3 && !puzzleIsSolved)
            {
                StartCoroutine(StartPuzzleSolvedSequence());
                puzzleIsSolved = true;
                Debug.Log("Solved");
            }
        }
        
        if (!puzzleIsSolved)
        {
            // Resetting here makes the next call count from zero, and the audio level is refreshed
            // from the current shakingGauges.
            puzzleSolveCounter = 0;
            CheckAndChangeAudioLevel(false);
        }
        
    }

    //would reset all of the gauges doing a punishment for messing up
    public void ResetAllGauges()
    {
        // The shake audio and door shaking are stopped even after the puzzle is solved; only the
        // gauge reset and steam are skipped in that case.
        CheckAndChangeAudioLevel(true);
        if (puzzleIsSolved)
        {
            return;
        }
        foreach (GaugeController gaugeController in gaugeControllers)
        {
            gaugeController.ResetGauge();
        }
        StartCoroutine(StartSteamEnum(minSteamEffectsUsed, maxSteamEffectsUsed));
    }

    private IEnumerator StartSteamEnum(int min, int max)
    {
        // The max is exclusive, so the defaults 2 and 5 give 2 to 4 effects. numEffectsToActivate
        // must not exceed steamEffects.Count, because the do/while keeps drawing until it finds an
        // index not used yet.
        int numEffectsToActivate = Random.Range(min, max);
        HashSet<int> activatedIndices = new HashSet<int>();

        for (int i = 0; i < numEffectsToActivate; i++)
        {
            int randomIndex;
            do
            {
                randomIndex = Random.Range(0, steamEffects.Count);
            } while (activatedIndices.Contains(randomIndex));

            activatedIndices.Add(randomIndex);

            StartCoroutine(SteamVFXEnum(steamEffects[randomIndex]));

            // Staggers the starts slightly so the effects do not all puff on the same frame.
            yield return new WaitForSeconds(Random.Range(0.05f, 0.1f));
        }

        yield return null;
    }

    private IEnumerator SteamVFXEnum(VisualEffect visualEffect)
    {
        // The burst count is a random float, and the loop runs while i is below it. With
        // steamBursts 3 the range is 1 to 5, and a draw of 2.4 gives three bursts (i = 0, 1, 2).
        float usedSteamBursts = Random.Range(steamBursts-2, steamBursts+2);
        
        for (int i = 0; i < usedSteamBursts; i++)
        {
            visualEffect.SendEvent("OnPlay");
            yield return new WaitForSeconds(Random.Range(minSteamBurstDelay, maxSteamBurstDelay));
        }

        yield return null;
    }

    private IEnumerator StartPuzzleSolvedSequence()
    {
        //give give camera a lil shake to start report
        ScreenShake.Instance.Shake(5.85f, 0.025f, ScreenShake.ShakeCurveType.ShakeCurveContinuous);
        // The flag is set before the first call so that RandomlySpawnSteam keeps rescheduling
        // itself.
        shouldRandomlySpawnSteam = true;
        RandomlySpawnSteam();

        //do valve sequence
        foreach (GaugeValveInteractable valveInteractable in gaugeValveInteractables)
        {
            valveInteractable.PuzzleSolved();
        }
        
        shouldShakeDoor = true;
        // The multiplier is applied on top of whatever intensity the audio logic last left, so the
        // door shakes harder than at any earlier level.
        StartShakingDoor(true);

        yield return new WaitForSeconds(1.5f);
        // The wait shrinks by 0.65 after each screw while the pitch rises by 0.25: 1.5 s at pitch
        // 0.5, then 0.975 s at 0.75, then about 0.634 s at 1.0.
        float timeBetweenScrews = 1.5f;
        float pitch = 0.5f;
        for (int i = 0; i < flyingScrews.Count; i++)
        {
            flyingScrews[i].LaunchScrew();
            SoundManager.Instance.PlayAudioPitched(screwSound, 1, pitch);
            yield return new WaitForSeconds(timeBetweenScrews);
            timeBetweenScrews *= 0.65f;
            pitch += 0.25f;
            yield return null;
        }

        DetachAndLaunchDoorAtMach10();
        // The anti-softlock trigger is active for only 0.125 s, right as the door leaves.
        respawnTriggerAntiSoftlock.SetActive(true);
        
        yield return new WaitForSeconds(0.125f);
        respawnTriggerAntiSoftlock.SetActive(false);

        foreach (GaugeController tmpController in gaugeControllers)
        {
            tmpController.puzzleMode = false;
            tmpController.randomMode = true;
            tmpController.StopShaking();
            // This stop call repeats once per gauge; all gauges are then switched from puzzle mode
            // to random mode.
            CheckAndChangeAudioLevel(true);
            tmpController.StopMovingVerticalBars();
        }
    }
    
    private void DetachAndLaunchDoorAtMach10()
    {
        // Stopping the shake first puts the pivot back at originalPosition before the door is
        // unparented, so physics starts from the resting pose.
        StopShakingDoor();
        if (whistleActive)
        {
            SoundManager.Instance.RemoveLoopingSound(whistle);
        }
        
        shouldCheckDoorVel = true;
        // Once unparented and freed of its constraints, the rigidbody moves on its own instead of
        // following the pivot.
        puzzleDoorObject.transform.parent = null;
        puzzleDoorRb.freezeRotation = false;
        puzzleDoorObject.layer = puzzleDoorLayer;
        puzzleDoorRb.constraints = RigidbodyConstraints.None;
        respawnTrigger.isActive = true;
        
        // The push is opposite this controller's forward axis. With ForceMode.Impulse, 1250
        // changes the door's velocity by 1250 divided by its mass.
        Vector3 direction = -transform.forward * forceAppliedToDoor; 

        ScreenShake.Instance.Shake(0.5f, 0.3f, ScreenShake.ShakeCurveType.ShakeCurve);
        puzzleDoorRb.AddForce(direction, ForceMode.Impulse);
        puzzleDoorRb.AddTorque(new Vector3(-torqueAppliedToDoor, 0f, 0f), ForceMode.Impulse);
        SoundManager.Instance.PlayAudio(explosionSound, 1.0f);
        
        // Clearing this after removing the whistle keeps Update from writing pitch to a whistle
        // that no longer plays.
        whistleActive = false;
        StartCoroutine(DoorKillability());
    }

    /// <summary>
    /// Timeline after launch: the door can kill for deathWindow seconds, then the blocker colliders
    /// switch off, and one second later the door's layer is restored and the trigger component is
    /// destroyed (the component, not its GameObject).
    /// </summary>
    IEnumerator DoorKillability()
    {
        respawnTrigger.isActive = true;

        yield return new WaitForSeconds(deathWindow);
        respawnTrigger.isActive = false;

        foreach (Collider collider in doorBlockerColliders)
        {
            collider.enabled = false;
        }
        
        yield return new WaitForSeconds(1.0f);

        puzzleDoorObject.layer = defaultLayer;
        Destroy(respawnTrigger);
        
        yield return null;
    }
    
    /// <summary>
    /// The levels are Count 0 (everything stopped), 1 (source 1 with base shake), 2 (sources 1 and
    /// 2 with stronger shake) and 3 or more (all three sources). Count 2 passes both the first and
    /// second tests in one call. The isPlaying guards keep sources that are already running from
    /// restarting.
    /// </summary>
    private void CheckAndChangeAudioLevel(bool stopAllSound)
    {
        // Every non-stopping call makes sure the looping whistle exists.
        if(!stopAllSound)StartWhistle();
        
        if (shakingGauges.Count == 0 || stopAllSound)
        {
            audioSource1.Stop();
            StopShakingDoor();
            audioSource2.Stop();
            audioSource3.Stop();
        }
        
        if(shakingGauges.Count >= 1 && shakingGauges.Count < 3 && !audioSource1.isPlaying && !stopAllSound)
        {
            StartShakingDoor(false);
            audioSource1.Play();
            audioSource2.Stop();
            audioSource3.Stop();
        }
        
        if(shakingGauges.Count >= 2 && shakingGauges.Count < 5 && !audioSource2.isPlaying && !stopAllSound)
        {
            StartShakingDoor(true);
            if (!audioSource1.isPlaying)
            {
                audioSource1.Play();    
            }
            audioSource2.Play();
            audioSource3.Stop();
        }
        
        if(shakingGauges.Count >= 3 && !audioSource3.isPlaying && !stopAllSound)
        {
            StartShakingDoor(true);
            if (!audioSource1.isPlaying)
            {
                audioSource1.Play();    
            }
            if (!audioSource2.isPlaying)
            {
                audioSource2.Play();
            }
            audioSource3.Play();
        }
    }

    /// <summary>
    /// Creates at most one looping whistle, at audioSource2's position, and whistleActive guards
    /// against duplicates.
    /// </summary>
    private void StartWhistle()
    {
        if (whistleActive)
        {
            return;
        }
        else
        {
            whistleActive = true;

            whistle = SoundManager.Instance.PlayLoopingAudioOnLocation(whistleAudio, audioSource2.transform.position, 0.5f, 500.0f, 1.0f);
        }
    }

    public void PlaceMach10DoorOnFloor()
    {
        // Snaps the door to the stored pose, leaving its rigidbody velocity as it was.
        puzzleDoorObject.transform.position = doorTransformOnDeath.position;
        puzzleDoorObject.transform.rotation = doorTransformOnDeath.rotation;
    }
}
