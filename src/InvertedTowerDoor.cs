/*
 * Drives a door puzzle through a sequence of DoorStates. EnterState first runs the exit logic of
 * the current state and then the enter logic of the new one. Exit handlers record targetState,
 * which the door's interact listener jumps to next: Tentacles to Barnacles, Barnacles to
 * Multi_Handles, Multi_Handles to Open. Leaving Barnacles starts a timed burn in Update that
 * blackens the barnacle material and enables barnacle physics, then fires the one-shot callback
 * set by SetOnBurnEndState. Entering Multi_Handles pops in the handles and ramps light and bloom
 * over one second, and interacting with the randomly chosen correct stigmata handle opens the
 * door.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class InvertedTowerDoor : MonoBehaviour
{
    public DoorStates state;

    public List<Renderer> tentacles;
    /// <summary>
    /// Float property on each tentacle material that receives tentaclePercentage every frame.
    /// </summary>
    string tentacleMaterialField = "_displayFrame";
    /// <summary>
    /// Current tentacle value, eased toward tentaclePercentageTarget in Update; 0 is retracted and
    /// 1 is fully out.
    /// </summary>
    [ProgressBar("Tentacle Progress", nameof(tentaclePercentageTarget), EColor.Orange)] [SerializeField] private float tentaclePercentage;
    private float tentaclePercentageTarget;

    public Material BarnacleMaterial;

    public LightColorAdjustment lightAdjustment;
    public VolumeProfile volumeProfile;
    public List<ParticleSystem> BarnacleBurningParticleSystems;

    private float burnTimer;
    private const float burnLength = 3;

    public bool Burning => burnTimer > 0;
    /// <summary>
    /// burnTimer counts down from burnLength, so burnTimer 1.5 gives 1 - 0.5 = 0.5, halfway through
    /// the burn.
    /// </summary>
    private float BurnProgress => 1 - Mathf.Clamp01(burnTimer/burnLength); //0% = start, 100% = done

    public GameObject tentacleInteractable;
    public GameObject barnacleInteractable;
    public GenericInteractable doorInteractable;
    
    public List<EnablePhysics> barnaclePhysics;
    public List<EnablePhysics> handlePhysics;

    public List<GenericInteractable> correctHandlePool;
    public List<GameObject> correctStigmataHandlePool;

    public List<PopIn> Handles;
    public List<PopIn> stigmataHandles;
    [SerializeField] UnityEvent onInteractCorrectHandle = new UnityEvent();


    public List<PopIn> barnaclePopInSystems;

    public GameObject endInteractable;
    public GameObject endTeleport;

    public Animator doorAnim;
    
    Action onBurnEnd;
    
    [SerializeField] UnityEvent onDoorHandlesSpawn = new UnityEvent(); // handles popping in after all barnacles are gone

    
    bool adjustLighting = false;
    float lightingAdjustmentTimer;
    float startBloom;
    
    /// <summary>
    /// State that the door's interact listener enters next; the exit handlers of each puzzle stage
    /// set it.
    /// </summary>
    DoorStates targetState;
    
    [ReadOnly] [SerializeField] GenericInteractable correctHandle;
    [SerializeField] GameObject correctStigmataHandle; //one way only

    private void Awake()
    {
        endInteractable.SetActive(false);
        endTeleport.SetActive(false);
        SetPhysics(barnaclePhysics, false);
        // Each barnacle gets its own random delay between 0 and 2, so they do not all react at
        // once.
        SetDelay(barnaclePhysics, 0, 2);
        tentacleInteractable.SetActive(false);
        barnacleInteractable.SetActive(false);
    }

    void SetInteractablePhysics(List<EnablePhysics> enablePhysics)
    {
        foreach (var handle in enablePhysics)
        {
            if (handle.TryGetComponent(out GenericInteractable interactable))
            {
                interactable.onInteract.AddListener(() =>
                {
                    handle.SetEnabled(true);
                });
            }
        }
    }
    void SetDelay(List<EnablePhysics> handlePhysics, float v1, float v2)
    {
        if(handlePhysics == null || handlePhysics.Count == 0) return;
        foreach (var obj in handlePhysics)
        {
            obj.SetDelay(UnityEngine.Random.Range(v1, v2));
        }
    }
    /// <summary>
    /// true makes the colliders solid and moves the objects to layer 9; false turns the colliders
    /// into triggers on layer 0. Colliders stay enabled either way.
    /// </summary>
    void SetPhysics(List<EnablePhysics> listOfPhysicsObjects, bool tf)
    {
        foreach (var obj in listOfPhysicsObjects)
        {
            obj.SetEnabled(tf);
            obj.GetComponent<Collider>().isTrigger = !tf;
            obj.GetComponent<Collider>().enabled = true;
            obj.gameObject.layer = tf ? 9 : 0;
        }
    }
    
    private void Start()
    {
        burnTimer = 0;
        
        SetHandleSpawnDelayByDistance();


        DisableBurningParticles();

        if (volumeProfile.TryGet(out Bloom vol))
        {
            startBloom = vol.intensity.value;
        }
        tentaclePercentage = 0;
        tentaclePercentageTarget = 0;
        ManipulateTentacles();
        // No state is current yet, so the guard passes and the initial state's enter logic runs.
        var initialState = state;
        state = (DoorStates)(-1);
        EnterState(initialState);

        // The same index selects from both pools, so correctHandlePool and
        // correctStigmataHandlePool must be parallel lists. correctHandlePool must not be empty,
        // because Random.Range(0, 0) returns 0 and the indexing would then fail.
        var randomHandleIndex = UnityEngine.Random.Range(0, correctHandlePool.Count);
        
        
        correctHandle = correctHandlePool[randomHandleIndex];
        correctStigmataHandle = correctStigmataHandlePool[randomHandleIndex];
        
        // Only the chosen stigmata handle gets a listener, so only it can open the door.
        correctStigmataHandle.GetComponent<GenericInteractable>().onInteract.AddListener(()=> EnterState(DoorStates.Open) );

    }

    private void SetHandleSpawnDelayByDistance()
    {
        // The delay equals the world distance from the door, so a handle 3 units away gets 3 and
        // farther handles pop in later.
        Handles.ForEach(x => x.SetManualDelay(
            Vector3.Distance(x.gameObject.transform.position, transform.position)));
    }

    void DisableBurningParticles()
    {
        foreach (var ps in BarnacleBurningParticleSystems)
        {
            var emission = ps.emission;
            emission.enabled = false;
        }
    }

    private void OnDisable()
    {
        // Burning writes directly to the color of this Material, so the tint would otherwise stay
        // black after the object is disabled.
        BarnacleMaterial.color = Color.white;
    }

    private void EnterState(DoorStates newState)
    {
        // Re-entering the current state does nothing, so no exit or enter logic runs twice.
        if (state == newState) return;
        
        ExitCurrentState();

        state = newState;
        switch (state)
        {
            case DoorStates.Normal:
                EnterNormal();
                break;
            case DoorStates.Tentacles:
                SpawnTentacles();
                break;
            case DoorStates.Barnacles:
                SpawnBarnacles();
                break;
            case DoorStates.Multi_Handles:
                SpawnHandles();
                break;
            case DoorStates.Open:

                
                doorInteractable.CanInteract = false;
                
                onInteractCorrectHandle?.Invoke();
                endTeleport.SetActive(true);
                doorAnim.SetTrigger("Open");
                break;
        }
    }

    /// <summary>
    /// The int overload lets inspector UnityEvents select a state by enum index, e.g. 3 gives
    /// Multi_Handles.
    /// </summary>
    public void EnterState(int state)
    {
        EnterState((DoorStates)state);
    }

    private void EnterNormal()
    {
        // The lambda reads targetState when the door is used, not when the listener is added, so
        // it follows whatever the last exit handler stored.
        doorInteractable.onInteract.AddListener(() => EnterState(targetState));
        doorInteractable.gameObject.SetActive(true);
    }
    void SpawnHandles()
    {
        onDoorHandlesSpawn?.Invoke_Safe();
        Handles.ForEach(x => x.entering = true);
        stigmataHandles.ForEach(x => x.entering = true);
        // Update then raises lightingAdjustmentTimer to 1 over one second.
        adjustLighting = true;
    }
    private void SpawnBarnacles()
    {
        barnaclePopInSystems.ForEach(x => x.entering = true);
        barnacleInteractable.SetActive(true);
    }
    void SpawnTentacles()
    {
        tentacles.ForEach(x => x.enabled = true);
        // Restarting from 0 means the tentacles always grow out from nothing on entry.
        tentaclePercentage = 0;
        tentaclePercentageTarget = 1;
        tentacleInteractable.SetActive(true);
    }

    public void SetTentaclePercentageTarget(float newTarget)
    {
        tentaclePercentageTarget = newTarget;
    }

    void ExitCurrentState()
    {
        Debug.Log("SHOULD EXIT "+state.ToString());
        // Each case undoes its state's visuals and, for the puzzle stages, sets targetState for
        // the next stage.
        switch (state)
        {
            case DoorStates.Normal:
                ExitNormal();
                break;
            case DoorStates.Tentacles:

                RetractAndDespawnTentacles();
                break;
            case DoorStates.Barnacles:

                TurnBarnaclesToAsh();
                break;
            case DoorStates.Multi_Handles:
                targetState = DoorStates.Open;
                break;
            case DoorStates.Open:
                doorInteractable.CanInteract = true;
                doorInteractable.gameObject.SetActive(true);
                doorAnim.SetTrigger("Close");
                break;
        }
    }
    void ExitNormal()
    {
        doorInteractable.onInteract.RemoveAllListeners();
        doorInteractable.gameObject.SetActive(false);
    }

    void MakeFakeHandlesFallOff()
    {
        targetState = DoorStates.Open;
    }
    

    public void TurnBarnaclesToAsh()
    {
        // Starting the countdown here makes Update call ProgressBurning until the timer runs out.
        burnTimer = burnLength;
        foreach (var ps in BarnacleBurningParticleSystems)
        {
            var emission = ps.emission;
            emission.enabled = true;
        }
        barnacleInteractable.SetActive(false);
        targetState = DoorStates.Multi_Handles;
    }

    public void SetOnBurnEndState(int newState)
    {
        // Replaces any earlier callback; ProgressBurning runs it once and then clears it.
        onBurnEnd = (() => EnterState(newState));
    }

    void RetractAndDespawnTentacles()
    {
        tentaclePercentageTarget = 0;
        tentacleInteractable.SetActive(false);
        targetState = DoorStates.Barnacles;
    }
    private void Update()
    {
        if (tentaclePercentage != tentaclePercentageTarget)
        {
            // Using deltaTime as the lerp factor closes a fixed fraction of the gap each frame,
            // e.g. at 60 fps from 0 toward 1 the first frame gives about 0.017, so the value eases
            // in without a fixed end time.
            tentaclePercentage = Mathf.Lerp(tentaclePercentage, tentaclePercentageTarget, Time.deltaTime);
        }

        ManipulateTentacles();
        
        if(Burning) ProgressBurning();

        if (adjustLighting)
        {
            lightingAdjustmentTimer += Time.deltaTime;
            // Clamping at 1 holds the lighting at its final look once the one-second ramp ends.
            lightingAdjustmentTimer = Mathf.Min(1, lightingAdjustmentTimer);
            lightAdjustment.UpdateProperty(lightingAdjustmentTimer);
            if (volumeProfile.TryGet(out Bloom vol))
            {
                // Bloom moves from the intensity saved in Start to 1.15 as the timer goes from 0
                // to 1.
                vol.intensity.value = Mathf.Lerp(startBloom, 1.15f, lightingAdjustmentTimer);
            }
        }

    }

    private void OnDestroy()
    {
        if (volumeProfile.TryGet(out Bloom vol))
        {
            // A lerp factor of 0 yields startBloom, so the shared profile gets back its starting
            // intensity.
            vol.intensity.value = Mathf.Lerp(startBloom, 1f, 0);
        }
    }

    void ProgressBurning()
    {
        burnTimer -= Time.deltaTime;
        // Fades the barnacle tint from white at the start to black when BurnProgress reaches 1.
        BarnacleMaterial.color = Color.Lerp(Color.white, Color.black, BurnProgress);
        // Runs on the first frame the timer reaches zero or less, because Update only calls this
        // while Burning is true.
        if (!Burning)
        {
            DisableBurningParticles();
            SetPhysics(barnaclePhysics, true);
            onBurnEnd?.Invoke();
            onBurnEnd = null;
        }
    }
    void ManipulateTentacles()
    {
        if(tentacles == null || tentacles.Count == 0) return;
        
        // Renderer.material gives each renderer its own material instance, so the shared tentacle
        // material asset is not changed.
        tentacles.ForEach(x => x.material.SetFloat(tentacleMaterialField, tentaclePercentage));
    }

    void HandStateOverride()
    {
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            EnterState(DoorStates.Tentacles);
        }

        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            EnterState(DoorStates.Barnacles);
        }

        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            TurnBarnaclesToAsh();
        }

        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            EnterState(DoorStates.Multi_Handles);
        }

        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            MakeFakeHandlesFallOff();
        }
    }

    public void SetStigmataIsOut(bool stigmataIsOut)
    {
        correctStigmataHandle.SetActive(stigmataIsOut);
        // While the stigmata handle is out, the normal correct handle can't be used or hit, so
        // only one of the two is active at a time.
        correctHandle.CanInteract = !stigmataIsOut;
        correctHandle.GetComponent<Collider>().enabled = !stigmataIsOut;
        
        if (stigmataIsOut)
        {
            correctHandle.gameObject.layer = 23; // Set layer to MaskedButton
            return;
        }
        
        correctHandle.gameObject.layer = 0; // Set layer to default
    }


    public enum DoorStates
    {
        Normal,
        Tentacles,
        Barnacles,
        Multi_Handles,
        Open
    }
}
