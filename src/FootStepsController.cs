/*
 * Plays FMOD footstep, ladder, jump, mid-air and landing sounds through one event, picking a
 * surface value from a downward floor raycast, and dips the camera after landings. Awake keeps the
 * first instance as the singleton, and Start links it to the player and builds a tag lookup of
 * floor entries. Every frame, Update runs FallSound, which counts air time while ungrounded, loops
 * a mid-air sound once that time passes airSoundTime, and on touch-down plays the landing sound
 * and sets a negative camera height offset. MainCameraMover reads that offset through
 * LandingHeightChange, and Update eases it back to zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.Events;

public class FootStepsController : MonoBehaviour
{
    
    
    /// <summary>
    /// Parameter names set by name on the footstep event, so they must match the event's
    /// parameters.
    /// </summary>
    private const string FMOD_SURFACE_PARAMETER = "SurfaceType";
    private const string FMOD_MOVMENT_TYPE_PARAMETER = "MovementType";
    private const string FMOD_FALLDISTANCE_PARAMETER = "FallDistance";
    private const string FMOD_LADDER_PARAMETER = "LadderType";
    private const string FMOD_PLAYERMIDAIR_PARAMETER = "PlayerMidAir";
    
    private const string FMOD_LEAVEWATER_PARAMETER = "LeaveWater";
    
    /// <summary>
    /// Surface value treated as water: a step on it arms the LeaveWater parameter for the next
    /// non-water step.
    /// </summary>
    private const int FMOD_WATER_SURFACETYPE = 0;
    
    private static FootStepsController _instance;

    /// <summary>
    /// Ray length handed to PlayerToFloorHandler for the floor lookup.
    /// </summary>
    [SerializeField] private float maxDistanceToGround = 1;
    [SerializeField] private float footStepOffset = 0.3f;
    /// <summary>
    /// Maps the normalized fall value (0 to 1) before it is sent as FallDistance.
    /// </summary>
    [SerializeField] private AnimationCurve fallDistanceCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField] private float walkStepDistance = 1.15f;
    [SerializeField] private float crouchStepDistance = 0.5f;
    /// <summary>
    /// Seconds airborne before the mid-air loop starts.
    /// </summary>
    [SerializeField] private float airSoundTime = 1.5f;

    [Header("Land Settings")] [SerializeField]
    private float landSoundTime = 0.4f;
    /// <summary>
    /// Air time at which the normalized fall value reaches 1, before the curve is applied.
    /// </summary>
    [SerializeField] private float hardLandTime = 4f;
    [SerializeField] private float distanceOverride = 2;

    [SerializeField] private FMODUnity.EventReference footstepEvent;
    [SerializeField] private FloorParams[] floorParamsArray;
    [SerializeField] private PlayerController player;
    /// <summary>
    /// When true, FindFloorParams returns the "Water_SFX" entry, if present, ahead of any raycast
    /// match.
    /// </summary>
    public bool inWater = false;
    public UnityEvent OnPlaySound;

    /// <summary>
    /// While set, landings play no sound and apply no camera or viewmodel effect.
    /// </summary>
    [NaughtyAttributes.ReadOnly][SerializeField] private bool disableLandSound;
    /// <summary>
    /// Makes the next grounded frame clear both flags.
    /// </summary>
    [NaughtyAttributes.ReadOnly][SerializeField] private bool enableLandSoundOnGround;
    /// <summary>
    /// Position at the first airborne frame, compared with the landing position in
    /// PlayLandingSound.
    /// </summary>
    private Vector3 airStartPos;
    
    [Header("Debug")][SerializeField] private bool debug;
    
    /// <summary>
    /// Alternates on each played step to choose which side the sound is offset to.
    /// </summary>
    private bool rightFootDown;
    private bool checkForLandSound;
    private float airTimer;
    private Vector3 previousFramePosition;
    private float distanceSinceLastStep;
    private bool updateAirStartPos;
    /// <summary>
    /// Camera height offset: negative just after a landing, then eased back to zero in Update.
    /// </summary>
    private float landingHeightTarget;

    /// <summary>
    /// Set by a water step and consumed by the first later step on another surface.
    /// </summary>
    private bool playLeaveWater = false;

	public static FootStepsController Instance => _instance;

	private FMOD.Studio.EventInstance fallInstance;
	private Dictionary<string, FloorParams> floorParamsCache;
	private PlayerToFloorHandler floorRaycastHandler;


	/// <summary>
	/// MainCameraMover may not exist yet here, so Start repeats the registration.
	/// </summary>
	private void OnEnable()
	{
		StopAllCoroutines();
		CheckAddLanding();
	}

	/// <summary>
	/// Unregisters so the camera stops reading this component's offset while it is disabled.
	/// </summary>
	private void OnDisable()
	{
		if (MainCameraMover.instance != null && MainCameraMover.instance.HasHeightModifier(LandingHeightChange)) {
			MainCameraMover.instance.RemoveHeightModifier(LandingHeightChange);
		}
	}

	private void CheckAddLanding()
	{
		if (MainCameraMover.instance != null && !MainCameraMover.instance.HasHeightModifier(LandingHeightChange))
		{
			MainCameraMover.instance.AddHeightModifier(LandingHeightChange);
		}
	}

	/// <summary>
	/// The first instance becomes Instance. Later ones disable themselves, so only the first runs
	/// Update.
	/// </summary>
	private void Awake()
    {
        if (_instance == null) {
            _instance = this;
        } else {
            enabled = false;
        }
    }
    
    private void Start()
    {
	    player = PlayerController.Instance;
	    player.footstepsController = this;
	    
	    floorRaycastHandler = new PlayerToFloorHandler(transform, maxDistanceToGround);
	    landingHeightTarget = 0;
	    CheckAddLanding();

        // Grouping by tag keeps the first entry for each repeated tag, so ToDictionary never sees
        // a duplicate key.
        floorParamsCache = floorParamsArray.GroupBy(e => e.tag).Select(e => e).ToDictionary(e => e.Key, e => e.First());
        updateAirStartPos = true;
    }
    
    private float LandingHeightChange() => landingHeightTarget;
    



    private void Update() {
		FallSound();
		// Eases the offset toward zero. At 60 fps, t is about 0.083, so -0.4 becomes about -0.367
		// on the next frame.
		landingHeightTarget = Mathf.Lerp(landingHeightTarget, 0, Time.deltaTime * 5);
	}

	private MoveType GetMoveType()
    {
        if (!player.isMoving) return MoveType.Still;
        return player.isCrouching ? MoveType.Crouch : MoveType.Walk;
    }

    /// <summary>
    /// Casts toward the floor and returns null when nothing is hit.
    /// </summary>
    private FloorParams GetFloorParams()
    {
        floorRaycastHandler.PerformRayCast();

		if (floorRaycastHandler._Hit.collider == null) return null;
		
        return FindFloorParams(floorRaycastHandler._Tag, floorRaycastHandler._Texture, floorRaycastHandler._Material);
    }

    /// <summary>
    /// Lookup order is water override, exact tag, tag plus "_SFX", texture, then material. For
    /// example, a tag "Wood" with no "Wood" entry is looked up as "Wood_SFX".
    /// </summary>
    private FloorParams FindFloorParams(string tag, Texture texture, Material material)
    {
        if (inWater) {
            if (floorParamsCache.TryGetValue("Water_SFX", out var waterP)) {
                return waterP;
            }
        }

        if (!tag.Contains("_SFX") && !floorParamsCache.TryGetValue(tag, out var _)) {
            tag += "_SFX";
        }
        if (floorParamsCache.TryGetValue(tag, out var p)) return p;
        if (TryGetFloorParamsByTexture(texture, out var p1)) return p1;
        if(TryGetFloorParamsByMaterial(material, out var p2)) return p2;
        return null;
    }

    /// <summary>
    /// Returns the first entry in array order whose materials list contains the material.
    /// </summary>
    public bool TryGetFloorParamsByMaterial(Material material, out FloorParams floorParams)
    {
        floorParams = floorParamsArray.FirstOrDefault(fp => fp.materials.Contains(material));
        return floorParams != null;
    }
    
    /// <summary>
    /// Same search as by material, over each entry's textures list.
    /// </summary>
    public bool TryGetFloorParamsByTexture(Texture texture, out FloorParams floorParams)
    {
        floorParams = floorParamsArray.FirstOrDefault(fp => fp.textures.Contains(texture));
        return floorParams != null;
    }
    
    
    /// <summary>
    /// Plays only while the player is moving and grounded. OnPlaySound fires before the floor
    /// lookup, so listeners run even when no sound is played.
    /// </summary>
    public void FootstepSound()
    {
        if (!PlayerData.IsPlayerMoving()) return;

        if (!PlayerData.instace.playerController.Motor.GroundingStatus.FoundAnyGround) return;
        
        OnPlaySound?.Invoke();

        // Offsets the sound diagonally forward, to the right or the left. With footStepOffset 0.3
        // it lands about 0.42 units from the player.
        var footOffsetPos = rightFootDown switch {
			true => (transform.forward + transform.right) * footStepOffset,
			false => (transform.forward - transform.right) * footStepOffset
		};
        rightFootDown = !rightFootDown;
        
        // The flag is already flipped, so after a right-side step the viewbob receives
        // HandType.Left.
        GrabsiumViewmodelController.Instance.viewbob.AddFootstepOffset(rightFootDown ? HandType.Right : HandType.Left);

        var floorParams = GetFloorParams();
        // Entries left at the default surfaceType of -1 produce no step sound.
        if (!footstepEvent.IsNull && floorParams != null && floorParams.surfaceType >= 0) {
			Vector3 soundPos = transform.position + footOffsetPos;
			EventInstance fsInstance = AudioManager.CreateEventInstance(footstepEvent);
			AudioManager.SetEventInstancePos(fsInstance, soundPos);
			fsInstance.setParameterByName(FMOD_MOVMENT_TYPE_PARAMETER, GetFMODMoveType(player.isCrouching ? FmodMovementType.Crouch : FmodMovementType.Walk));
			fsInstance.setParameterByName(FMOD_SURFACE_PARAMETER, floorParams.surfaceType);
			if (floorParams.surfaceType != FMOD_WATER_SURFACETYPE && playLeaveWater) {
				fsInstance.setParameterByName(FMOD_LEAVEWATER_PARAMETER, 1);
				playLeaveWater = false;
			}
			fsInstance.start();
			AudioManager.CleanUpSpecific(fsInstance, false);


			if (floorParams.surfaceType == FMOD_WATER_SURFACETYPE) {
				playLeaveWater = true;
			}
		}
    }

	/// <summary>
	/// Sends the enum's position as an int, so reordering FmodMovementType changes the values FMOD
	/// receives.
	/// </summary>
	private int GetFMODMoveType(FmodMovementType FmodMoveType)
    {
        return (int)FmodMoveType;
    }
    /// <summary>
    /// Plays at the camera position with no surface value and no floor lookup.
    /// </summary>
    public void LadderSound(LadderType ladderType)
    {
        EventInstance fsInstance = AudioManager.CreateEventInstance(footstepEvent);
        AudioManager.SetEventInstancePos(fsInstance, MainCameraMover.instance.transform.position);
        fsInstance.setParameterByName(FMOD_MOVMENT_TYPE_PARAMETER, GetFMODMoveType(FmodMovementType.Ladder));
        fsInstance.setParameterByName(FMOD_LADDER_PARAMETER, (float)ladderType);
        fsInstance.start();
        AudioManager.CleanUpSpecific(fsInstance, false);
    }

    /// <summary>
    /// Unlike footsteps, this does not check surfaceType or footstepEvent.IsNull before playing.
    /// </summary>
    public void JumpSound() {
        var floorParams = GetFloorParams();
        if (floorParams == null) return;
        EventInstance fsInstance = AudioManager.CreateEventInstance(footstepEvent);
        AudioManager.SetEventInstancePos(fsInstance, transform.position);
        fsInstance.setParameterByName(FMOD_MOVMENT_TYPE_PARAMETER, GetFMODMoveType(FmodMovementType.Jump));
        fsInstance.setParameterByName(FMOD_SURFACE_PARAMETER, floorParams.surfaceType);
        fsInstance.start();
        AudioManager.CleanUpSpecific(fsInstance, false);
    }


    /// <summary>
    /// Below airSoundTime, any running fall instance is cleaned up. Otherwise a new instance is
    /// created when none is valid or the previous one has stopped, so at most one plays at a time.
    /// It is attached to the camera and uses a fixed surface value.
    /// </summary>
    public void MidAirSound() {
		if (airTimer < airSoundTime) {
			AudioManager.CleanUpSpecific(fallInstance, true);
			return;
		}


		bool play = false;
		if (!fallInstance.isValid()) {
			play = true;
		}
		if (!play) {
			fallInstance.getPlaybackState(out var ps);
			if (ps == FMOD.Studio.PLAYBACK_STATE.STOPPED) {
				AudioManager.CleanUpSpecific(fallInstance, true);
				play = true;
			}
		}
		if (play) {
			fallInstance = AudioManager.CreateEventInstance(footstepEvent);
			AudioManager.AttachInstance(fallInstance, MainCameraMover.instance.gameObject);
			fallInstance.setParameterByName(FMOD_PLAYERMIDAIR_PARAMETER, 1);
			fallInstance.setParameterByName(FMOD_SURFACE_PARAMETER, 18);
			fallInstance.start();
		}
    }

    /// <summary>
    /// Runs every frame. Sitting in a seat stops the fall sound and resets tracking, so leaving the
    /// seat never counts as a landing.
    /// </summary>
    public void FallSound()  {
        // Handle special state - player is seated
        if (PlayerData.isInSeat) {
            if (fallInstance.isValid()) {
	            AudioManager.CleanUpSpecific(fallInstance, true);
	            
            }
            ResetFallState();
            return;
        }

        // Check grounded status
        var isGrounded = PlayerData.instace.playerController.Motor.GroundingStatus.FoundAnyGround;
        
        if (!isGrounded) {
            // Player is in air - start tracking
            HandleInAirState();
            return;
        }

        // Player has landed - process landing
        HandleLandingState();
    }

    /// <summary>
    /// The start position is captured only on the first airborne frame, because updateAirStartPos
    /// is set again only by ResetFallState.
    /// </summary>
    private void HandleInAirState() {
        // Record starting position once when becoming airborne
        if (updateAirStartPos) {
            airStartPos = transform.position;
            updateAirStartPos = false;
        }

        // Track airborne time and play falling sound
        checkForLandSound = true;
        airTimer += Time.deltaTime;
        MidAirSound();
    }

    /// <summary>
    /// Runs on every grounded frame. The "until grounded" flags are cleared before the landing
    /// check, so the touch-down that clears them is processed like any other landing.
    /// </summary>
    private void HandleLandingState()
    {
        AudioManager.CleanUpSpecific(fallInstance, true);
        
        // Clear "disable until grounded" flag
        if (enableLandSoundOnGround) {
            enableLandSoundOnGround = false;
            disableLandSound = false;
        }

        // Process landing sound and effects
        if (checkForLandSound && !disableLandSound) {
            ProcessLanding();
        }

        // Reset state for next jump
        ResetFallState();
    }

    /// <summary>
    /// Air times under landSoundTime are ignored, so short hops and small bounces produce nothing.
    /// </summary>
    private void ProcessLanding() {
        var currentAirTime = airTimer;

        // Check for minimum landing time (avoid micro-bounces)
        if (currentAirTime < landSoundTime) {
            if (debug) {
                Debug.Log($"Landing too short: {currentAirTime:F2}s (min: {landSoundTime}s)");
            }
            return;
        }

        if (debug) {
            Debug.Log($"Processing landing: airTime={currentAirTime:F2}s");
        }

        // Add visual landing effects
        AddLandingVisualEffects(currentAirTime);

        // Play landing sound
        PlayLandingSound(currentAirTime);
    }

    private void AddLandingVisualEffects(float airTime) {
        // Add viewmodel jerk
        GrabsiumViewmodelController.Instance.AddViewmodelToQueue(
            ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_JumpLand),
            HandType.Right,
            0,
            true,
            false,
            false
        );

        // Calculate and apply camera height offset based on fall duration
        landingHeightTarget = CalculateLandingHeightOffset(airTime);

        if (debug) {
            Debug.Log($"Landing height offset: {landingHeightTarget:F3}");
        }
    }

    /// <summary>
    /// Dips 0.5 units per second of air time, capped at -0.8. For example, 1.0 s gives -0.5, and
    /// anything from 1.6 s up gives -0.8.
    /// </summary>
    private float CalculateLandingHeightOffset(float airTime) {
        // Offset grows linearly with the time spent in the air
        var normalizedOffset = -(airTime / 2);

        // Clamp to maximum dip amount
        return Mathf.Max(-0.8f, normalizedOffset);
    }

    /// <summary>
    /// With landSoundTime 0.4, hardLandTime 4 and an air time of 2.2 s, the value is (2.2 − 0.4) /
    /// 3.6 = 0.5 before the curve is applied.
    /// </summary>
    private void PlayLandingSound(float airTime) {
        var floorParams = GetFloorParams();

        // Validate audio requirements
        if (footstepEvent.IsNull || floorParams == null || floorParams.surfaceType < 0) {
            if (debug) {
                Debug.LogWarning("Cannot play landing sound - missing floor params or event");
            }
            return;
        }

        // Calculate normalized fall distance for audio parameter
        var fallDistance = Mathf.InverseLerp(landSoundTime, hardLandTime, airTime);
        fallDistance = Mathf.Clamp01(fallDistance);

        if (debug) {
            Debug.Log("Landingsound before curve: " + fallDistance);
        }
        // Apply animation curve for more varied sound response
        fallDistance = fallDistanceCurve.Evaluate(fallDistance);

        if (debug) {
            Debug.Log($"Landing sound: surface={floorParams.surfaceType}, fallDistance={fallDistance:F2}");
        }
        
        // Landing more than 2 units from the takeoff point forces the maximum, even after a short
        // air time.
        if (!InDistance(airStartPos, transform.position, 2f)) {
	        fallDistance = 1;
        }

        // Create and configure FMOD event
        var fsInstance = AudioManager.CreateEventInstance(footstepEvent);
        AudioManager.SetEventInstancePos(fsInstance, transform.position);

        // Set FMOD parameters
        fsInstance.setParameterByName(FMOD_MOVMENT_TYPE_PARAMETER, GetFMODMoveType(FmodMovementType.Land));
        fsInstance.setParameterByName(FMOD_SURFACE_PARAMETER, floorParams.surfaceType);
		// FallDistance is set as a global parameter rather than on this instance, so any event
		// reading it sees the value.
		AudioManager.SetGlobalParameterValue(FMOD_FALLDISTANCE_PARAMETER, fallDistance);


        // Play sound with automatic cleanup
        fsInstance.start();
        AudioManager.CleanUpSpecific(fsInstance, false);
    }

    /// <summary>
    /// Compares squared lengths to avoid a square root, and includes the boundary. A difference of
    /// (1,1,1) gives 3 ≤ 4, so it is within 2.
    /// </summary>
    public static bool InDistance(Vector3 a, Vector3 b, float maxRange) {
        var dx = a.x - b.x;
        var dy = a.y - b.y;
        var dz = a.z - b.z;

        var distanceSquared = dx * dx + dy * dy + dz * dz;
        var maxRangeSquared = maxRange * maxRange;

        return distanceSquared <= maxRangeSquared;
    }

    /// <summary>
    /// Clears air tracking so the next takeoff records a fresh start position and time.
    /// </summary>
    private void ResetFallState() {
        checkForLandSound = false;
        updateAirStartPos = true;
        airTimer = 0f;
    }

	/// <summary>
	/// Clears both suppression flags immediately.
	/// </summary>
	public void EnableLandSounds()
    {
        disableLandSound = false;
        enableLandSoundOnGround = false;
    }
    public void DisableLandSounds() {
        disableLandSound = true;
    }
    
    /// <summary>
    /// Suppresses landings until the next grounded frame clears both flags.
    /// </summary>
    public void DisableLandSoundsUntilGrounded() {
        disableLandSound = true;
        enableLandSoundOnGround = true;
    }

	public void Log(string msg) {
		if (!debug) return;
		Debug.Log(msg);
	}
    
    /// <summary>
    /// One surface entry, matched by tag, texture or material. Its surfaceType is the value sent to
    /// FMOD.
    /// </summary>
    [Serializable]
    public class FloorParams
    {
        public string tag;
        public List<Material> materials;
        public List<Texture> textures;
        public int surfaceType = -1;
    }

    

    enum FmodMovementType
    {
        Walk,
        Crouch,
        Jump,
        Land,
        Ladder,
        Crouching,
    }

    enum MoveType
    {
        Still,
        Crouch,
        Walk,
    }
}
