/*
 * Runs the elevator at the start of the fall, with two one-shot coroutines that move a dummy
 * object and scale a door transform. CallElevator lowers the dummy to the arrival height, then
 * widens the door and raises the arrival and gate events. FallElevator closes the door, jolts the
 * car, lifts it to a break height, waits, drops it with acceleration for a fixed time, then raises
 * the load-scene event, optionally behind a fade. The two coroutines share the dummy object and
 * door, and each is guarded by its own flag, so each can start only once.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ElevatorFallStart : MonoBehaviour
{
	[BoxGroup("Elevator Settings")]
	[Label("Dummy Object")]
    [SerializeField]
    private GameObject dummyObject;

	[BoxGroup("Elevator Settings")]
	[Label("Elevator")]
	[SerializeField]
	private GameObject elevator;

	[BoxGroup("Elevator Settings")]
	[Label("Door Transform")]
    [SerializeField]
    private Transform door;
	
	[BoxGroup("Elevator Settings")]
	[Label("Screen Shake")]
	[SerializeField]
	private PerlinShake.Params shakeParams;
	
	/// <summary>
	/// The door opens and closes by scaling: X changes between 50 (open) and 100 (closed), while Y
	/// and Z stay at 100.
	/// </summary>
	[BoxGroup("Elevator Settings")]
	[Label("Door Open Scale")]
	[SerializeField]
	private Vector3 doorOpenScale = new Vector3(50f, 100f, 100f);
    
    [BoxGroup("Elevator Settings")]
    [Label("Door Closed Scale")]
    [SerializeField]
    private Vector3 doorClosedScale = new Vector3(100f, 100f, 100f);

    [BoxGroup("Elevator Settings")]
    [Label("Door Closing Time")]
    [SerializeField]
    private float doorClosingTime = 2f;

    [BoxGroup("Elevator Settings")]
    [Label("Ascent Speed")]
    [SerializeField]
    private float ascentSpeed = 1f;

    /// <summary>
    /// A world-space Y height; the ascent stops once the dummy object reaches it.
    /// </summary>
    [BoxGroup("Elevator Settings")]
    [Label("Break Threshold")]
    [SerializeField]
    private float breakThreshold = 10f;

    [BoxGroup("Call Elevator Settings")]
    [Tooltip("The target transform where the elevator should arrive.")]
    [SerializeField]
    private Transform targetArrival;

    [BoxGroup("Call Elevator Settings")]
    [Tooltip("Speed at which the elevator descends.")]
    [SerializeField]
    private float descentSpeed = 2f;
    
    [BoxGroup("Falling Settings")]
    [Label("Falling Speed")]
    [SerializeField]
    private float fallingSpeed = 5f;

    [BoxGroup("Falling Settings")]
    [Label("Fall Acceleration")]
    [SerializeField]
    private float fallAcceleration = 3f;

    [BoxGroup("Falling Settings")]
    [Label("Falling Duration")]
    [SerializeField]
    private float fallingDuration = 4f;

    [BoxGroup("Falling Settings")]
    [Label("Break Delay")]
    [SerializeField]
    private float breakDelay = 1f;
    
    [BoxGroup("Miscellaneous")]
    [Label("Load Next Scene")]
    [SerializeField]
    private bool loadNextScene = true;
    
    [BoxGroup("Miscellaneous")]
    [Label("Fade Out")]
    [SerializeField]
    private bool fadeOut = false;

    [BoxGroup("Events")]
    [SerializeField]
    private UnityEvent prepareScene;
    
    [BoxGroup("Events")]
    [SerializeField]
    private UnityEvent loadScene;
    
    [BoxGroup("Events")]
    [Tooltip("Event that is invoked once the elevator has reached the player's level.")]
    public UnityEvent elevatorArrived;

    [BoxGroup("Events")]
    [Tooltip("Event that is invoked once the scissor gate has opened.")]
    public UnityEvent gateOpened;

    private GameObject player;
    private bool sequenceStarted = false;

	/// <summary>
	/// Keeps the player reference current each physics step.
	/// </summary>
	public void FixedUpdate()
	{
		if (PlayerData.instace != null && PlayerData.instace.playerController != null)
		{
			player = PlayerData.instace.playerController.gameObject;
		}
	}

	private bool isCalling = false;

	/// <summary>
	/// The flag is never reset, so the elevator can be called only once per component lifetime.
	/// </summary>
	public void CallElevator()
	{
		if (isCalling)
			return;

		isCalling = true;
		StartCoroutine(ElevatorCallCoroutine());
	}

	public void FallElevator()
	{
		if (sequenceStarted)
			return;

		sequenceStarted = true;
		StartCoroutine(ElevatorSequenceCoroutine());
	}

	private IEnumerator ElevatorCallCoroutine()
	{
		Debug.Log("Started Calling");
		if (targetArrival == null)
		{
			Debug.LogError("Target Arrival Transform not set!");
			yield break;
		}
		
		if (dummyObject == null)
		{
			Debug.LogError("newdDummyObject is null. Aborting sequence.");
			yield break;
		}

		// Moves downward at a constant descentSpeed and stops on the first frame at or below the
		// target, so it may end slightly below it. If the dummy already starts at or below the
		// target, arrival fires at once.
		while (dummyObject.transform.position.y > targetArrival.position.y)
		{
			dummyObject.transform.position -= new Vector3(0, descentSpeed * Time.deltaTime, 0);
			yield return null;
		}
		
		elevatorArrived?.Invoke();
		
		if (door != null)
		{
			float elapsed = 0f;
			// Reuses doorClosingTime as the opening duration, scaling from the closed to the open
			// scale. The final assignment sets the open scale exactly, whatever the last frame's
			// clamped value was.
			while (elapsed < doorClosingTime)
			{
				elapsed += Time.deltaTime;
				float t = Mathf.Clamp01(elapsed / doorClosingTime);
				door.localScale = Vector3.Lerp(doorClosedScale, doorOpenScale, t);
				yield return null;
			}
			door.localScale = doorOpenScale;
			
			gateOpened?.Invoke();
		}
		else
		{
			Debug.LogWarning("Scissor Gate not assigned!");
		}
		
		Debug.Log("Done");
	}

	private IEnumerator ElevatorSequenceCoroutine()
	{
		// prepareScene fires before the door starts closing, and only when a door exists and
		// loadNextScene is set.
		if (door != null)
		{
			if (loadNextScene)
			{
				prepareScene?.Invoke();
			}
			yield return StartCoroutine(CloseDoor());
			yield return StartCoroutine(ShakeElevator(0.2f, 0.05f));
		}
		else
		{
			// Without a door the coroutine still waits the same time, so later timing matches the
			// door case.
			yield return new WaitForSeconds(doorClosingTime);
		}

		if (dummyObject == null)
		{
			Debug.LogError("newdDummyObject is null. Aborting sequence.");
			yield break;
		}

		CameraShaker.Shake(new PerlinShake(shakeParams));
		
		// Rises at a constant ascentSpeed until the dummy's world Y reaches breakThreshold; with
		// the defaults, from Y = 0 that takes about 10 seconds.
		while (dummyObject.transform.position.y < breakThreshold)
		{
			Vector3 deltaPosition = Vector3.up * ascentSpeed * Time.deltaTime;
			dummyObject.transform.position += deltaPosition;
			yield return null;
		}

		yield return StartCoroutine(ShakeElevator(0.2f, 0.025f));
		yield return new WaitForSeconds(breakDelay);
		float fallTimer = 0f;
		float currentFallingSpeed = fallingSpeed;

		// The fall is timed, not measured by distance. With the defaults (speed 5, acceleration 3,
		// 4 seconds) the object drops about 5·4 + ½·3·4² ≈ 44 units.
		while (fallTimer < fallingDuration)
		{
			currentFallingSpeed += fallAcceleration * Time.deltaTime;
			Vector3 deltaPosition = Vector3.down * currentFallingSpeed * Time.deltaTime;
			dummyObject.transform.position += deltaPosition;
			fallTimer += Time.deltaTime;
			yield return null;
		}
		
		if (fadeOut)
		{
			// With fadeOut set, loadScene fires only from the fade completion callback, so this
			// needs a FadeController instance and loadNextScene. Without fadeOut it fires at once
			// when loadNextScene is set.
			if(FadeController.Instance && loadNextScene && loadScene != null)
			FadeController.Instance.Fadeout(1f, () =>
			{
				loadScene?.Invoke();
			});
		}
		else
		{
			if (loadNextScene)
			{
				loadScene?.Invoke();
			}
		}
		
	}

    private IEnumerator CloseDoor()
    {
        if (door == null)
        {
            Debug.LogWarning("Door transform is null, skipping CloseDoor.");
            yield break;
        }
        float elapsed = 0f;
        while (elapsed < doorClosingTime)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / doorClosingTime);
            door.localScale = Vector3.Lerp(doorOpenScale, doorClosedScale, t);
            yield return null;
        }
        door.localScale = doorClosedScale;
    }

    /// <summary>
    /// Jitters the local position by up to ±magnitude on each axis every frame for the given
    /// duration, then puts back the position recorded at the start. Any other movement of the
    /// object during the shake is overwritten.
    /// </summary>
    private IEnumerator ShakeElevator(float duration, float magnitude)
    {
        if (dummyObject == null)
        {
            Debug.LogWarning("newdDummyObject is null, skipping ShakeElevator.");
            yield break;
        }
        
        Vector3 originalPos = dummyObject.transform.localPosition;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;
            float z = Random.Range(-1f, 1f) * magnitude;
            Vector3 shakePos = originalPos + new Vector3(x, y, z);
            dummyObject.transform.localPosition = shakePos;
            yield return null;
        }
        dummyObject.transform.localPosition = originalPos;
    }
}
