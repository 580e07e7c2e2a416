/*
 * Drives a darkness meter that fills while no counted light is active and drains otherwise, and
 * turns that meter into screen, audio, movement and viewmodel effects. Lights register through
 * AddLight and RemoveLight on one static counter, and EnableDarkness starts LogicLoop, which calls
 * DarknessLogic once per frame while darknessIsActive stays true. When amountConsumed reaches 1
 * the loop can raise onFullyConsumed and call KillPlayer, which resets the effects through
 * ResetEffects before picking one death outcome. DisableDarkness and OnDisable also go through
 * ResetEffects, while DisableDarknessWithoutReset only stops the loop and leaves the current
 * effects in place.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using Steamworks;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(Volume))]
public class DarknessController : MonoBehaviour
{
    #region FMOD

    /// <summary>
    /// Name of the global FMOD parameter that receives amountConsumed each frame when
    /// updateForestParameter is set.
    /// </summary>
    public const string FOREST_DARKNESS_PARAM = "ForestDarkness";

    #endregion

    #region Singleton

    /// <summary>
    /// Set by the first controller to run Awake; later ones only log errors and leave it unchanged,
    /// so Instance keeps pointing at the first.
    /// </summary>
    private static DarknessController _instance;

    public static DarknessController Instance => _instance;

    #endregion

    /// <summary>
    /// Meter from 0 to 1, clamped in DarknessLogic; LogicLoop treats 1 as fully consumed and
    /// ResetEffects puts it back to 0.
    /// </summary>
    [ReadOnly] public float amountConsumed;

    /// <summary>
    /// Units of amountConsumed gained per second in darkness once the grace time is over; at 1, an
    /// empty meter fills one second after graceTime.
    /// </summary>
    [SerializeField] private float darknessSpeed = 1f;

    /// <summary>
    /// Units lost per second in light; at 2, a full meter drains in half a second.
    /// </summary>
    [SerializeField] private float decreaseSpeed = 2f;

    /// <summary>
    /// Seconds of darkness, measured by timer, before the meter starts to rise.
    /// </summary>
    [SerializeField] private float graceTime = 1f;

    [SerializeField] private float initialPlayerSpeed = 0.5f;

    [SerializeField] private float killingPlayerSpeed = 0.09f;

    [SerializeField] private bool slowDownMoveSpeedInDarkness = true;

    [Header("Darkness Settings")]
    [HideIf("useWeight")]
    [SerializeField] private AnimationCurve vignetteCurve;

    [ShowIf("useWeight")]
    [SerializeField] private AnimationCurve weightCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [SerializeField] private bool usePostProcessing;

    [SerializeField] private bool useWeight;

    [Header("Audio Settings")]

    [SerializeField] private bool updateForestParameter;

    [Header("Tendrils Settings")]
    [Tooltip("Please assign the eyeTentacles mesh renderer")]
    [SerializeField] private bool useTendrils = true;

    [ShowIf("useTendrils")]
    [SerializeField] private GameObject tendrilsPrefab;
    [ShowIf("useTendrils")]
    [SerializeField] private AnimationCurve tentaclesShrinkCurve = AnimationCurve.Linear(0, 0, 1, 1);
    [SerializeField, ReadOnly, ShowIf("useTendrils")] public Transform tendrilsParent;
    /// <summary>
    /// Units per second that tendrilDisplayValue may fall toward its target while the meter drains;
    /// at 10 it crosses the whole 0 to 1 range in a tenth of a second.
    /// </summary>
    private float tendrilRetractSpeed = 10f;

    [ShowIf("useTendrils")]
    private List<GameObject> spawnedTendrilsList = new();

    [Header("ScreenShake")]
    [SerializeField] private PerlinShake.Params struggleShakeParams;
    private PerlinShake struggleShake;

    [Header("Death Settings")]
    [SerializeField] private UnityEvent onFullyConsumed = new();
    /// <summary>
    /// With triggerDeathManually also set, the meter stays at 1 and this event is raised on every
    /// frame the loop keeps running.
    /// </summary>
    [SerializeField] private bool triggerOnFullyConsumed;
    /// <summary>
    /// When true, LogicLoop does not call KillPlayer itself; death then waits for an outside call
    /// to the public KillPlayer.
    /// </summary>
    [SerializeField] private bool triggerDeathManually;
    [SerializeField] private bool removeAllCachedLightsOnDeath;
    [SerializeField] bool disableDarknessOnDeath = true;
    [SerializeField] bool teleportOnDeath;
    [ShowIf("teleportOnDeath")]
    [SerializeField] private Transform teleportPoint;
    [SerializeField] private bool dieOnDeath = true;
    [SerializeField] bool canTriggerOnDeathSpecial;
    [SerializeField] private UnityEvent onDeathSpecial;
    [SerializeField] public UnityEvent onDeath = new();

    [Header("Respawn In Hospital")]
    [SerializeField] private bool respawnInHospitalOnDeath;
    [ShowIf("respawnInHospitalOnDeath")]
    [SerializeField] private List<RespawnTrigger> respawnTriggers;
    [ShowIf("respawnInHospitalOnDeath")]
    [ReadOnly] public int currentRespawnTrigger;


    private Material tendrilsMat;
    private bool playerConsumed;
    private float timer;
    [ShowNonSerializedField]
    private static int activeLights;
    [ShowNonSerializedField]
    private bool canAddLights = true;
    /// <summary>
    /// Records whether the cover-face viewmodel is queued, so it is added and removed once per
    /// stretch of darkness rather than every frame.
    /// </summary>
    private bool viewmodelAdded;
    private float growthFactor;
    private bool isGettingConsumed;
    private UnityEngine.Rendering.Universal.Vignette vignette;
    private CustomPPFog fog;
    private float viggnetteStartValue;
    [ShowNonSerializedField] private bool darknessIsActive;
    private float tendrilDisplayValue;

    private Volume postProcessVolume;
    private VolumeProfile postProcessProfile;

    public bool DarknessActive => darknessIsActive;

    private IEnumerator logicCoroutine;

    private void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("MORE THAN ONE DarknessController IN THE SCENE");

            foreach (var controller in FindObjectsOfType(typeof(DarknessController)))
            {
                Debug.LogError(controller.name + " Has DarknessController", controller);
            }

            return;
        }

        _instance = this;
    }

    private void Start()
    {
        // Only creates the iterator; nothing runs until EnableDarkness, which replaces it with a
        // fresh LogicLoop anyway.
        logicCoroutine = LogicLoop();

        if (usePostProcessing)
        {
            postProcessVolume = gameObject.GetComponent<Volume>();

            // vignette and fog are fetched only when usePostProcessing is set, and every later use
            // of vignette and postProcessVolume sits behind the same flag.
            postProcessVolume.profile.TryGet(out vignette);
            postProcessVolume.profile.TryGet(out fog);

            // useWeight picks whether vignette intensity or volume weight carries the effect, and
            // that value starts at zero so the scene begins without darkening.
            if (!useWeight)
            {
                vignette.intensity.value = 0;
            }
            else
            {
                postProcessVolume.weight = 0;
            }
        }

        if (useTendrils == true)
        {
            // Uses the prefab's shared material, so one SetFloat on it drives every tendril that
            // renders with that material.
            tendrilsMat = tendrilsPrefab.GetComponentInChildren<MeshRenderer>().sharedMaterial;
            // Tendrils are later spawned as children of the main camera mover, so they follow the
            // view.
            tendrilsParent = MainCameraMover.instance.transform;
        }
    }

    public void SetDisableDarknessOnDeath(bool disableDarknessOnDeath) { this.disableDarknessOnDeath = disableDarknessOnDeath; }
    public void SetCanTriggerSpecialDeath(bool canTrigger) { canTriggerOnDeathSpecial = canTrigger; }
    public void SetCanAddLights(bool setCanAddLights) { canAddLights = setCanAddLights; }
    /// <summary>
    /// Each accepted call adds one to the shared count; calls made while canAddLights is false are
    /// dropped, not queued.
    /// </summary>
    public void AddLight()
    {
        if (!canAddLights)
        {
            Debug.Log("CANT ADD LIGHTS " + this);
            return;
        }

        activeLights++;
    }
    /// <summary>
    /// Stops at zero, so an unmatched RemoveLight cannot make the count negative.
    /// </summary>
    public void RemoveLight()
    {
        if (activeLights == 0)
            return;

        activeLights--;
    }
    public void EnableDarkness()
    {
        Debug.LogError("DARKNESS ENABLED");
        darknessIsActive = true;

        // Stopping the previous iterator first keeps a repeated call from running two LogicLoops
        // at once, which would apply the meter change twice per frame.
        if (logicCoroutine != null)
            StopCoroutine(logicCoroutine);
        logicCoroutine = LogicLoop();
        StartCoroutine(logicCoroutine);
    }
    public void DisableDarkness()
    {
        Debug.LogError("DARKNESS DISABLED");
        darknessIsActive = false;
        if (logicCoroutine != null)
            StopCoroutine(logicCoroutine);
        ResetEffects();
    }
    /// <summary>
    /// Stops the loop but leaves amountConsumed, the speed adjuster and the screen effects at their
    /// current values.
    /// </summary>
    public void DisableDarknessWithoutReset()
    {
        Debug.LogError("DARKNESS DISABLED");
        darknessIsActive = false;
        if (logicCoroutine != null)
            StopCoroutine(logicCoroutine);
    }
    public void SetTriggerDeathManually(bool triggerDeathManually) { this.triggerDeathManually = triggerDeathManually; }
    public void SetRespawnInHospitalOnDeath(bool respawnInHospital) { respawnInHospitalOnDeath = respawnInHospital; }
    public void SetTeleportOnDeath(bool teleportOnDeath) { this.teleportOnDeath = teleportOnDeath; }
    public void SetDieOnDeath(bool dieOnDeath) { this.dieOnDeath = dieOnDeath; }
    private void DarknessLogic()
    {
        // Zero counted lights means the player is in darkness this frame.
        isGettingConsumed = activeLights <= 0;

        if (isGettingConsumed)
        {
            // The face cover waits for half a second of darkness, and from then interaction stays
            // blocked until the meter is back at 0 or ResetEffects runs.
            if (useTendrils == true && viewmodelAdded == false && timer > .5f)
            {
                GrabsiumViewmodelController.Instance.AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AAV_CoverFace), HandType.Right);
                GrabsiumViewmodelController.Instance.input.actionAnimLoopRight = true;
                GrabsiumViewmodelController.Instance.input.actionAnimLoopLeft = true;

                viewmodelAdded = true;
                PlayerData.instace.canInteract = false;
            }
            if (spawnedTendrilsList.Count == 0 && useTendrils == true)
            {
                SpawnTendrils();
            }

            // timer grows only in darkness and drops to 0 on the first lit frame, so both the
            // grace period and the half-second delay start over after any light.
            timer += Time.deltaTime;
        }
        else
        {
            timer = 0;
            if (viewmodelAdded == true)
            {
                viewmodelAdded = false;
                GrabsiumViewmodelController.Instance.input.actionAnimLoopRight = false;
                GrabsiumViewmodelController.Instance.input.actionAnimLoopLeft = false;
                GrabsiumViewmodelController.Instance.RemoveViewmodelFromQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AAV_CoverFace));
            }
        }

        // Skips the update when the meter already sits at the end it is moving toward, at 1 in
        // darkness or 0 in light, leaving the effects as they are.
        if ((isGettingConsumed && amountConsumed < 1f) || (!isGettingConsumed && amountConsumed > 0f))
        {
            // The early return during grace also skips the forest audio update at the end of this
            // method for those frames.
            if (isGettingConsumed && timer < graceTime)
                return;

            // Example: with darknessSpeed 1 a 0.02 s frame adds 0.02 in darkness; with
            // decreaseSpeed 2 it removes 0.04 in light.
            amountConsumed += (isGettingConsumed ? darknessSpeed : -decreaseSpeed) * Time.deltaTime;
            amountConsumed = Mathf.Clamp01(amountConsumed);

            float displayAmountConsumed = amountConsumed;

            if (useTendrils)
            {
                // Tendrils reach full display at amountConsumed of about 0.57, that is 1 / 1.75,
                // well before the meter is full.
                float tendrilTargetValue = Mathf.Clamp01(displayAmountConsumed * 1.75f);

                // Growth follows the meter directly, while retraction is eased through MoveTowards
                // at tendrilRetractSpeed.
                if (isGettingConsumed)
                {
                    tendrilDisplayValue = tendrilTargetValue;
                }
                else
                {
                    tendrilDisplayValue = Mathf.MoveTowards(tendrilDisplayValue, tendrilTargetValue, tendrilRetractSpeed * Time.deltaTime);
                }

                tendrilsMat.SetFloat("_displayFrame", tendrilDisplayValue);
            }
            
            if (slowDownMoveSpeedInDarkness)
            {
                // The first frame only registers the adjuster at 1, so slowdown begins on the next
                // frame; Lerp clamps its factor, so speed bottoms out at 0.275 from amountConsumed
                // 0.4, and at 0.2 the factor is 0.5 giving 0.6375.
                if (!PlayerSpeed.HasAdjuster("DarknessController"))
                    PlayerSpeed.AddAdjuster("DarknessController", 1);
                else
                    PlayerSpeed.SetAdjusterValue("DarknessController", Mathf.Lerp(1f, 0.275f, displayAmountConsumed * 2.5f));
            }

            if (usePostProcessing)
            {
                if (!useWeight)
                {
                    vignette.intensity.value = vignetteCurve.Evaluate(displayAmountConsumed);
                }
                else
                {
                    postProcessVolume.weight = weightCurve.Evaluate(displayAmountConsumed);
                }
            }
        }
        else if (amountConsumed == 0)
        {
            PlayerData.instace.canInteract = true;
        }

        if (updateForestParameter)
        {
            // Runs on every frame that passed the grace return, even when the meter did not move.
            AudioManager.SetGlobalParameterValue(FOREST_DARKNESS_PARAM, amountConsumed);
        }
    }

    private void OnDisable()
    {
        // Stopping coroutines ends LogicLoop here; darknessIsActive itself is cleared only through
        // ResetEffects when disableDarknessOnDeath is set.
        StopAllCoroutines();
        ResetEffects();
    }

    private IEnumerator LogicLoop()
    {
        // The flag is checked once per frame, so clearing darknessIsActive, for example in
        // ResetEffects during KillPlayer, ends the loop after the current frame.
        while (darknessIsActive)
        {
            DarknessLogic();

            if (amountConsumed >= 1)
            {
                if (triggerOnFullyConsumed)
                    onFullyConsumed?.Invoke_Safe();
                if (!triggerDeathManually)
                    KillPlayer();
            }

            yield return null;
        }
    }

    public void KillPlayer()
    {
        // Effects are reset before any handler runs, so handlers see amountConsumed at 0 and, with
        // disableDarknessOnDeath, darknessIsActive already false.
        ResetEffects();

        // The special handler replaces every other outcome, including onDeath.
        if (canTriggerOnDeathSpecial)
        {
            onDeathSpecial?.Invoke();
        }
        else
        {
            if (respawnInHospitalOnDeath)
            {
                onDeath?.Invoke();

                // currentRespawnTrigger comes from SetTeleportZone and must be a valid index into
                // respawnTriggers.
                respawnTriggers[currentRespawnTrigger].Trigger();
            }
            else
            {
                if (!teleportOnDeath)
                {
                    RespawnManager.Instance.RespawnAtCurrent();
                }
                else
                {
                    // With teleportOnDeath set but dieOnDeath false the player is not moved, yet
                    // onDeath below still fires.
                    if (dieOnDeath == true)
                    {
                        PlayerController.Instance.TeleportToPointInstant(teleportPoint.position);
                        MainCameraMover.instance.SetCameraForward(teleportPoint.forward);
                    }
                }

                onDeath?.Invoke();
            }
        }

    }

    public void SetTeleportZone(int newZone)
    {
        currentRespawnTrigger = newZone;
    }
    public void SetTeleportPoint(Transform newTeleportPoint)
    {
        teleportPoint = newTeleportPoint;
    }
    public void SetCanTriggerFullyConsumed(bool canTriggerFullyConsumed)
    {
        triggerOnFullyConsumed = canTriggerFullyConsumed;
    }
    /// <summary>
    /// Also resets activeLights, so lights counted before the reset are forgotten until they call
    /// AddLight again; an equipped fire hand stays counted.
    /// </summary>
    private void ResetEffects()
    {
        // This is what ends LogicLoop after a death; without disableDarknessOnDeath the loop keeps
        // running and the meter simply starts again from 0.
        if (disableDarknessOnDeath)
            darknessIsActive = false;

        activeLights = FireHandViewmodel.fireHandActive ? 1 : 0;

        if (useTendrils == true)
        {
            tendrilsMat.SetFloat("_displayFrame", 0);
            tendrilDisplayValue = 0;
        }

        PlayerSpeed.RemoveAdjuster("DarknessController");

        amountConsumed = 0;

        if (usePostProcessing)
        {
            if (!useWeight)
            {
                vignette.intensity.value = 0;
            }
            else
            {
                postProcessVolume.weight = 0;
            }
        }

        if (useTendrils)
        {
            // Runs whether or not the viewmodel was queued, so the loop flags are cleared in
            // either case.
            GrabsiumViewmodelController.Instance.input.actionAnimLoopRight = false;
            GrabsiumViewmodelController.Instance.input.actionAnimLoopLeft = false;
            viewmodelAdded = false;
            GrabsiumViewmodelController.Instance.RemoveViewmodelFromQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AAV_CoverFace));
        }

        PlayerData.instace.canInteract = true;

        playerConsumed = false;
        viewmodelAdded = false;
    }

    private void SpawnTendrils()
    {
        Quaternion tendrilsRot = tendrilsParent.rotation;
        Vector3 tendrilsPos = tendrilsParent.position;

        // The extra roll is zero, so the tendril takes the parent's position and rotation
        // unchanged.
        float desiredAngle = 0;
        Quaternion additionalRotation = Quaternion.Euler(0, 0, desiredAngle);

        Quaternion spawnRotation = tendrilsRot * additionalRotation;

        GameObject tendril = Instantiate(tendrilsPrefab, tendrilsPos, spawnRotation, tendrilsParent);
        spawnedTendrilsList.Add(tendril);
    }
}
