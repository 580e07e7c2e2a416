/*
 * Drives the end of an elevator fall, entering with the fall already under way. Start waits for
 * the camera shaker, fade controller and player to exist, fades in, stops the player's rigidbody
 * and starts a single crash coroutine. That coroutine moves the mover's dummy object down with
 * growing speed to the water height while a side coroutine shakes the camera, then eases it
 * further down and raises the completion event. ElevatorCrash is a separate entry point that fades
 * out, teleports the player, swaps the intact elevator for the broken one, and later fades back
 * in.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class ElevatorFallFinish : MonoBehaviour
{
	[BoxGroup("Crash Settings")]
	[Label("Elevator")]
	[SerializeField]
	private GameObject elevator;

	[BoxGroup("Crash Settings")]
	[Label("Water Surface Y")]
	[Tooltip("The Y coordinate of the water surface.")]
	[SerializeField]
	private float waterSurfaceY = 0f;

	[BoxGroup("Crash Settings")]
	[Label("Initial Falling Speed")]
	[Tooltip("Starting falling speed before impact.")]
	[SerializeField]
	private float initialFallingSpeed = 5f;

	[BoxGroup("Crash Settings")]
	[Label("Fall Acceleration")]
	[Tooltip("How much the falling speed increases per second.")]
	[SerializeField]
	private float fallAcceleration = 2f;

	[BoxGroup("Crash Settings")]
	[Label("Water Sink Depth")]
	[Tooltip("How far below the water surface the elevator sinks before bouncing.")]
	[SerializeField]
	private float waterSinkDepth = 5f;

	[BoxGroup("Crash Settings")]
	[Label("Sink Duration")]
	[Tooltip("Time over which the elevator sinks below the water surface.")]
	[SerializeField]
	private float sinkDuration = 2f;

	[BoxGroup("Crash Settings")]
	[Label("Screen Shake")]
	[SerializeField]
	private PerlinShake.Params shakeParams;

	[BoxGroup("Events")]
	[Label("On Splash")]
	[Tooltip("Event triggered when the elevator hits the water and creates a splash.")]
	[SerializeField]
	private UnityEvent onSplash;

	[BoxGroup("Events")]
	[Label("On Crash Complete")]
	[Tooltip("Event triggered after the elevator has decelerated, bounced, and the sequence is complete. Use this to enable exit controls.")]
	[SerializeField]
	private UnityEvent onCrashComplete;

	[BoxGroup("Elevator Transition Settings")]
	[Label("Fade Out Duration")]
	[SerializeField]
	private float fadeOutDuration = 0.05f;

	[BoxGroup("Elevator Transition Settings")]
	[Label("Fade In Delay")]
	[Tooltip("Delay in seconds before performing the fade in.")]
	[SerializeField]
	private float fadeInDelay = 3f;
	
	[BoxGroup("Elevator Transition Settings")]
	[Label("Fade In Duration")]
	[SerializeField]
	private float fadeInDuration = 5f;

	[BoxGroup("Elevator Transition")]
	[Label("Exit Point")]
	[Tooltip("The transform where the player will be teleported (an empty GameObject in the scene).")]
	[SerializeField]
	private Transform exitPoint;

	[BoxGroup("Elevator Transition")]
	[Label("Broken Elevator")]
	[Tooltip("The broken elevator GameObject to activate after the crash.")]
	[SerializeField]
	private GameObject brokenElevator;

	private GameObject player;
	private GameObject dummyObject;
	private bool isCrashing = false;
	private bool sequenceStarted = false;

	/// <summary>
	/// Caches the dummy object that GenericPhysicsMover exposes; the crash coroutines move this
	/// object rather than the elevator itself.
	/// </summary>
	private void Awake()
	{
		var mover = elevator.GetComponent<GenericPhysicsMover>();
		if (mover != null)
		{
			dummyObject = mover.dummyObject;
		}
		else
		{
			Debug.LogError("GenericPhysicsMover component not found on " + gameObject.name);
		}
	}

	private IEnumerator WaitForManagersThenStart()
	{
		// Wait until CameraShaker and FadeController have initialized.
		while (CameraShaker.Instance == null || FadeController.Instance == null || PlayerData.instace == null || PlayerData.instace.playerController == null)
		{
			yield return null;
		}

		// Waits one more frame end after everything exists before reading the player and starting
		// the fade.
		yield return new WaitForEndOfFrame();

		player = PlayerData.instace.playerController.gameObject;

		FadeController.Instance.FadeIn(1.5f);
		
		// Clears any velocity the player arrived with, so the player doesn't drift while riding
		// the falling elevator.
		if (player.TryGetComponent<Rigidbody>(out var rb))
		{
			rb.velocity = Vector3.zero;
		}
		
		StartCrashSequence();
	}

	private void Start()
	{
		StartCoroutine(WaitForManagersThenStart());
	}

	public void FixedUpdate()
	{
		// Refreshes the cached player every physics step, so ChangeElevator sees the current
		// player object even if it is replaced after startup.
		if (PlayerData.instace != null && PlayerData.instace.playerController != null)
		{
			player = PlayerData.instace.playerController.gameObject;
		}
	}

	public void StartCrashSequence()
	{
		// Makes the sequence run once per component lifetime; the flag is never cleared.
		if (sequenceStarted)
			return;

		sequenceStarted = true;
		StartCoroutine(CrashSequence());
	}

	private IEnumerator CrashSequence()
	{
		// Without the mover's dummy object there is nothing to move, so the splash and completion
		// events never fire.
		if (dummyObject == null)
		{
			Debug.LogError("dummyObject is null. Aborting sequence.");
			yield break;
		}

		// Start continuous screen shake during the fall.
		isCrashing = true;
		StartCoroutine(ContinuousScreenShake());

		// Falling phase: accelerate downward until the dummy reaches the water's surface.
		float currentFallingSpeed = initialFallingSpeed;
		// Each frame the speed grows by fallAcceleration·dt and the object moves speed·dt
		// downward; with the defaults, after about one second the speed is roughly 5 + 2·1 = 7
		// units per second.
		while (dummyObject != null && dummyObject.transform.position.y > waterSurfaceY)
		{
			currentFallingSpeed += fallAcceleration * Time.deltaTime;
			Vector3 deltaPosition = Vector3.down * currentFallingSpeed * Time.deltaTime;
			dummyObject.transform.position += deltaPosition;
			yield return null;
		}

		// Invoke event for visual splash effect.
		onSplash?.Invoke();

		// Clearing this flag ends ContinuousScreenShake at its next check, which is at most 0.2
		// seconds later.
		isCrashing = false;

		// Sinking phase: move the elevator downward below the water surface.
		float elapsed = 0f;
		Vector3 startPos = dummyObject != null ? dummyObject.transform.position : Vector3.zero;
		// Only Y changes during the sink, so the object keeps its X and Z from the moment of
		// impact.
		Vector3 sinkTarget = new Vector3(startPos.x, waterSurfaceY - waterSinkDepth, startPos.z);
		while (elapsed < sinkDuration)
		{
			if (dummyObject == null)
				yield break;
			elapsed += Time.deltaTime;
			float t = Mathf.Clamp01(elapsed / sinkDuration);
			// Ease-out squares the remaining fraction: at t = 0.5 the object has covered 1 − 0.25
			// = 0.75 of the sink distance, so it slows toward the bottom. The clamp keeps the last
			// frame exactly on sinkTarget.
			float easedT = 1f - Mathf.Pow(1f - t, 2f); // ease-out for a smoother sink
			dummyObject.transform.position = Vector3.Lerp(startPos, sinkTarget, easedT);
			yield return null;
		}
		
		onCrashComplete?.Invoke();
	}

	// Repeatedly shake the screen while the elevator is falling.
	private IEnumerator ContinuousScreenShake()
	{
		// Starts a new Perlin shake every 0.2 seconds for as long as the fall lasts; frames where
		// no CameraShaker exists are skipped but the loop continues.
		while (isCrashing)
		{
			
			if (CameraShaker.Instance != null)
			{
				CameraShaker.Shake(new PerlinShake(shakeParams));
			}
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	/// <summary>
	/// When no FadeController exists the swap happens immediately; otherwise it runs from the
	/// fade-out completion callback, so the teleport and swap stay hidden behind a dark screen.
	/// </summary>
	public void ElevatorCrash()
	{
		if (FadeController.Instance != null)
		{
			FadeController.Instance.Fadeout(fadeOutDuration, () =>
			{
				ChangeElevator();
			});
		}
		else
		{
			ChangeElevator();
		}
	}

	private void ChangeElevator()
	{
		// The teleport goes through PlayerController.Instance, but is only attempted when the
		// cached player and an exit point are both present.
		if (exitPoint != null && player != null)
		{
			PlayerController.Instance.TeleportToPointInstant(exitPoint.position);
		}
		else
		{
			Debug.LogWarning("Exit transform or player is null; cannot teleport player.");
		}
		
		if (elevator != null)
		{
			elevator.SetActive(false);
		}
		else
		{
			Debug.LogWarning("dummyObject is null.");
		}

		if (brokenElevator != null)
		{
			brokenElevator.SetActive(true);
		}
		else
		{
			Debug.LogWarning("Broken elevator not assigned.");
		}

		// Delay before performing the fade in.
		StartCoroutine(DelayedFadeIn());
	}
	
	/// <summary>
	/// Waits fadeInDelay seconds (3 by default) after the swap before fading back in over
	/// fadeInDuration.
	/// </summary>
	private IEnumerator DelayedFadeIn()
	{
		yield return new WaitForSeconds(fadeInDelay);
		if (FadeController.Instance != null)
		{
			FadeController.Instance.FadeIn(fadeInDuration);
		}
	}
}
