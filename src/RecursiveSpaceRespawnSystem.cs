using System;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Counts cell changes while the player is airborne. After cellsUntilSmudge of them, the smudge and
/// the player's gravity ramp up over timeSpentSmudging seconds. Landing cancels the ramp; running
/// out of time teleports the player to respawnPoint.
/// </summary>
public class RecursiveSpaceRespawnSystem : MonoBehaviour
{
	[SerializeField] private bool isActive = true;

	[SerializeField] private UnityEvent onRespawn;
	[SerializeField] private Transform respawnPoint;
	[Header("Respawn Variables")]
	[SerializeField] private Vector3 respawnGravity = new Vector3(0, -32f, 0);

	[ReadOnly, SerializeField] public UpdateRecursiveRespawnValuesAction updateRecursiveRespawnValuesAction; // scriptable object that normally updates any changes to the respawn point

	[Header("Smudge")]
	[SerializeField] private int cellsUntilSmudge = 2;
	[SerializeField] private float timeSpentSmudging = 5;
	[SerializeField] private VerticalSmudgeManager verticalSmudgeManager;    // Reference to the manager for screen effects
	[SerializeField] private float maxGravityMultiplier = 3.0f;              // How strong the gravity gets during smudge
	[SerializeField] private AnimationCurve smudgeCurve;

	[SerializeField] private bool debugMessages;

	// PRIVATE /////////////////////////////////////
	private int cellsChangedSinceGrounded; // amount of times that the player's cell changed since he was last grounded
	private Vector3 defaultGravity;                // To store the original gravity
	/// <summary>
	/// Holds only the action from the latest SetNewAreaEvent call. It is invoked after the teleport
	/// in KillPlayer, so that listener sees the player already at respawnPoint.
	/// </summary>
	private UnityEvent uniqueRespawnEvent = new UnityEvent(); // Event to invoke for respawn events that should only trigger once
	
	// Smudge state variables
	private Coroutine smudgeCoroutine;
	/// <summary>
	/// This is set true only at the end of DelayedSmudgeStart, not when StartSmudgeSequence is
	/// called. CleanupSmudgeEffect clears it.
	/// </summary>
	private bool smudgeSequenceActive = false;

	private void Awake()
	{
		// Initialize animation curve if needed
		if (smudgeCurve == null)
		{
			// The default is linear, so strength equals time progress (halfway through the time
			// gives 0.5).
			smudgeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		}
		
		// Make sure the vertical smudge manager is off at start
		if (verticalSmudgeManager != null)
		{
			// Directly set to 0 and call EnableEffect(false) to ensure complete disabling
			verticalSmudgeManager.EnableEffect(false);
			verticalSmudgeManager.SetSmudgeStrength(0f);
		}
	}

	private void Start()
	{
		// Read in Start, so PlayerController.Instance must exist by then. ResetGravity later
		// copies this value into respawnGravity.
		defaultGravity = PlayerController.Instance.UnscaledGravity;
		// Subscribe to the player's ground hit event to reset cell counter
		PlayerController.OnGetGroundHit += PlayerGrounded;
		
		// Start with smudge effect disabled
		CleanupSmudgeEffect();
	}
	
	// Make sure effects are cleaned up when disabled
	private void OnDisable()
	{
		// Cleanup also sets the player's gravity to respawnGravity, so disabling this component
		// mid-smudge leaves the player with respawnGravity.
		CleanupSmudgeEffect();
		
		// Reset values in Feature to ensure we don't have stray effects
		VerticalSmudgeFeature.SetForceEnabled(false);
		VerticalSmudgeFeature.SetSmudgeStrength(0f);
	}
	
	/// <summary>
	/// Replaces rather than adds, so only one area action runs on the next respawn.
	/// RemoveAllListeners clears only listeners added from code, not ones set in the inspector.
	/// </summary>
	public void SetNewAreaEvent(UnityAction action)
	{
		uniqueRespawnEvent?.RemoveAllListeners();
		uniqueRespawnEvent?.AddListener(action);
	}

	private void OnDestroy()
	{
		// Unsubscribe to prevent memory leaks
		PlayerController.OnGetGroundHit -= PlayerGrounded;
		
		// Clean up any active effects
		CleanupSmudgeEffect();
		VerticalSmudgeFeature.SetForceEnabled(false);
		VerticalSmudgeFeature.SetSmudgeStrength(0f);
	}

	// Called when player hits the ground
	private void PlayerGrounded(GameObject objectHit)
	{
		// Reset the cell counter when player hits the ground
		cellsChangedSinceGrounded = 0;
		if (debugMessages)
		{
			Debug.Log("resetting cellsChangedSinceGrounded");
		}
	}
	
	// Update is called once per frame
	private void Update()
	{
		// Debug information about current smudge status
		if (debugMessages && smudgeSequenceActive && Time.frameCount % 30 == 0)
		{
			Debug.Log($"Smudge active: {smudgeSequenceActive}, Strength: {verticalSmudgeManager?.SmudgeStrength}, Feature strength: {VerticalSmudgeFeature.GetCurrentStrength()}");
		}
	}

	/// <summary>
	/// Called on every cell change. Only changes while not stable on ground are counted, and
	/// PlayerGrounded resets the count. With cellsUntilSmudge = 2, the second airborne change
	/// starts the sequence.
	/// </summary>
	public void PlayerChangedCell()
	{
		if (!isActive)
			return;

		// Only count cell changes when the player is in the air (ungrounded)
		if (!PlayerData.instace.playerController.Motor.GroundingStatus.IsStableOnGround)
		{
			// Increment the counter
			cellsChangedSinceGrounded++;
			
			if(debugMessages)
				Debug.Log("cellsChangedSinceGrounded : " + cellsChangedSinceGrounded);

			// Check if we've changed cells enough times to trigger the effect
			if (cellsChangedSinceGrounded >= cellsUntilSmudge && !smudgeSequenceActive)
			{
				// Start the effect and timer to teleport
				StartSmudgeSequence();
			}
		}
	}

	private void StartSmudgeSequence()
	{
		// If sequence is already active, don't start a new one
		if (smudgeSequenceActive)
		{
			if (debugMessages)
				Debug.Log("Smudge sequence already active, won't start another");
			return;
		}
		
		// Clean up any existing coroutine
		if (smudgeCoroutine != null)
		{
			// Stops the previous ramp so two ramps never write strength and gravity at once.
			StopCoroutine(smudgeCoroutine);
			CleanupSmudgeEffect();
			smudgeCoroutine = null;
		}
		
		try
		{
			// First ensure effect is completely reset
			if (verticalSmudgeManager != null)
			{
				verticalSmudgeManager.EnableEffect(false);
				verticalSmudgeManager.SetSmudgeStrength(0f);
			}
			
			// Ensure feature is definitely off
			VerticalSmudgeFeature.SetSmudgeStrength(0f);
			VerticalSmudgeFeature.SetForceEnabled(false);
			
			// Start the sequence with a slight delay to ensure clean state
			StartCoroutine(DelayedSmudgeStart());
		}
		catch (System.Exception ex)
		{
			Debug.LogError("Exception starting SmudgeSequenceCoroutine: " + ex.Message);
			CleanupSmudgeEffect();
			smudgeCoroutine = null;
			smudgeSequenceActive = false;
		}
	}

	// Short delay to ensure effect is properly reset before starting new sequence
	IEnumerator DelayedSmudgeStart()
	{
		// Wait a bit to ensure everything is reset
		yield return new WaitForSeconds(0.05f);
		
		// One final reset of just the strength values
		if (verticalSmudgeManager != null)
		{
			// Order matters: zero both strengths, wait a frame, enable the manager and then the
			// feature while still at zero, wait another frame, and only then ramp. This way the
			// effect never becomes visible with a strength left over from an earlier run.
			verticalSmudgeManager.SetSmudgeStrength(0f);
		}
		VerticalSmudgeFeature.SetSmudgeStrength(0f);
		
		// Step 1: First enable in manager but keep strength at 0
		yield return null;
		if (verticalSmudgeManager != null)
		{
			verticalSmudgeManager.EnableEffect(true);
		}
		
		// Step 2: Enable feature but strength still at 0
		VerticalSmudgeFeature.SetForceEnabled(true);
		
		// Step 3: Wait one more frame to ensure everything is properly set up
		yield return null;
		
		// Debug reporting
		if (debugMessages)
		{
			float managerStrength = verticalSmudgeManager != null ? verticalSmudgeManager.SmudgeStrength : 0f;
			float featureStrength = VerticalSmudgeFeature.GetCurrentStrength();
			Debug.Log($"Starting smudge sequence - Manager strength: {managerStrength}, Feature strength: {featureStrength}");
		}
		
		// Only now start the sequence with strength gradually increasing
		smudgeSequenceActive = true;
		// smudgeCoroutine refers only to the ramp, so CleanupSmudgeEffect stops the ramp but not
		// this delay coroutine.
		smudgeCoroutine = StartCoroutine(SmudgeSequenceCoroutine());
	}
	
	// Reset all smudge effect parameters to their default values
	private void CleanupSmudgeEffect()
	{
		// Stop any running coroutines
		if (smudgeCoroutine != null)
		{
			StopCoroutine(smudgeCoroutine);
			smudgeCoroutine = null;
		}
		
		// Reset state
		smudgeSequenceActive = false;
		
		// Reset vertical smudge manager
		if (verticalSmudgeManager != null)
		{
			verticalSmudgeManager.SetSmudgeStrength(0f);
			verticalSmudgeManager.EnableEffect(false);
		}
		
		// Reset directly through Feature to make sure it's disabled
		VerticalSmudgeFeature.SetSmudgeStrength(0f);
		VerticalSmudgeFeature.SetForceEnabled(false);
		
		// Reset gravity
		if (PlayerController.Instance != null)
		{
			// Gravity goes to respawnGravity, not to the value captured when the ramp began.
			// Landing mid-smudge therefore also applies respawnGravity (0, -32, 0 unless changed).
			PlayerController.Instance.Gravity = respawnGravity;
		}
	}
	
	
	// Remotely change the Respawn Point, used for "Unique Respawn Areas" example scene
	public void UpdateRespawnPoint(Transform newTeleportPoint)
	{
		respawnPoint = newTeleportPoint;
	}
	
	/// <summary>
	/// Takes effect at the next cleanup, which happens on landing, on respawn or when disabled.
	/// </summary>
	public void UpdateRespawnGravity(Vector3 newGravity)
	{
		respawnGravity = newGravity;
	}
	
	/// <summary>
	/// Changes only the stored respawn gravity, not the player's current gravity. Only the velocity
	/// is reset right away.
	/// </summary>
	public void ResetGravity()
	{
		respawnGravity = defaultGravity;
		PlayerController.Instance.ResetVelocity();
	}

	IEnumerator SmudgeSequenceCoroutine()
	{
		if(debugMessages)
			Debug.Log("Starting smudge sequence coroutine");
		
		// Store the current gravity
		Vector3 currentPlayerGravity = PlayerController.Instance.UnscaledGravity;
		float startTime = Time.time;
		// If timeSpentSmudging is 0 or negative, the loop never runs and the player respawns at
		// once. The Mathf.Max(0.1f, …) below only guards the division.
		float elapsedTime = 0f;
		
		// Main timer loop
		while (elapsedTime < timeSpentSmudging)
		{
			// Safety check for errors
			if (PlayerController.Instance == null || 
				PlayerController.Instance.Motor == null || 
				verticalSmudgeManager == null)
			{
				if (debugMessages)
					Debug.LogWarning("SmudgeSequence: Required components are null. Aborting sequence.");
				CleanupSmudgeEffect();
				yield break;
			}

			// If player lands, abort early
			if (PlayerController.Instance.Motor.GroundingStatus.IsStableOnGround)
			{
				if (debugMessages)
					Debug.Log("Player landed, cancelling smudge sequence");
				
				// Landing at any point before time runs out cancels the respawn and restores
				// gravity through cleanup.
				CleanupSmudgeEffect();
				yield break;
			}

			// Update elapsed time
			elapsedTime = Time.time - startTime;
			
			// Calculate normalized progress (0-1)
			float timeProgress = Mathf.Clamp01(elapsedTime / Mathf.Max(0.1f, timeSpentSmudging));
			
			// Calculate effect strength using animation curve - ALWAYS start at 0
			float targetStrength = Mathf.Clamp01(smudgeCurve.Evaluate(timeProgress));
			
			// Debug progress every 30 frames (roughly twice per second)
			if (debugMessages && Time.frameCount % 30 == 0)
			{
				float actualStrength = VerticalSmudgeFeature.GetCurrentStrength();
				Debug.Log($"Smudge progress: {timeProgress:F2}, Target strength: {targetStrength:F2}, Actual strength: {actualStrength:F2}");
			}
			
			// Update vertical smudge effect
			if (verticalSmudgeManager != null)
			{
				verticalSmudgeManager.SetSmudgeStrength(targetStrength);
			}
			
			// Directly update the feature (in case the manager isn't active)
			VerticalSmudgeFeature.SetSmudgeStrength(targetStrength);
			
			// Update gravity
			Vector3 gravityDirection = currentPlayerGravity.normalized;
			// Scales from the gravity captured at the start, not last frame's value, so the
			// increase never compounds. Example: base 32 and multiplier 3 give 96 at full strength
			// and 64 at strength 0.5. The direction is kept.
			float baseGravityMagnitude = currentPlayerGravity.magnitude;
			float multipliedGravity = baseGravityMagnitude * maxGravityMultiplier;
			float newGravityMagnitude = Mathf.Lerp(baseGravityMagnitude, multipliedGravity, targetStrength);
			PlayerController.Instance.Gravity = gravityDirection * newGravityMagnitude;
			
			yield return null;
		}
		
		// Time's up, kill the player
		if (debugMessages)
			Debug.Log("Smudge sequence completed, killing player");
			
		// Kill/teleport the player
		KillPlayer();
		
		// Clear coroutine reference (we don't need effects anymore since we're teleporting)
		smudgeCoroutine = null;
		smudgeSequenceActive = false;
	}
	
	// Teleport player to their respawnpoint
	private void KillPlayer()
	{
		if(debugMessages)
			Debug.Log("KillPlayer called, disabling effect and teleporting player");
		
		// Reset effect first to prevent any issues during teleport/load
		CleanupSmudgeEffect();
		
		// Order: effect reset, global respawn event, velocity reset, teleport, then the area
		// event. respawnPoint must be assigned or the teleport line throws.
		onRespawn.Invoke();   // Trigger global respawn event, NO ADDITIONAL to Area CHANGE Respwn point!
		if (debugMessages)
		{
			ErrorLog.Log("died");
		}
	
		PlayerController.Instance.ResetVelocity();
		PlayerController.Instance.TeleportToPointInstant(respawnPoint.position);
		uniqueRespawnEvent?.Invoke();
	}
}
