using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Copies sharing a uniqueId form a group. The leader runs the fade timer and passes t, enable and
/// disable to the other copies through its events.
/// </summary>
public class DistortionEnteringLogic : MonoBehaviour
{

    /// <summary>
    /// Duration of the effect
    /// </summary>
    [MinValue(0.001f)]
    public float duration = 1f;



    private Renderer rend;
    private bool isActive;
    private float timer;
    private bool isDisabling;
    private float defaultDuration; // For having clearing the duration after transition
    public string GetId => uniqueId;

    private bool enableRequested;

    /// <summary>
    /// Invoked when "IsLeader" is true to share current shader state
    /// </summary>
    [HideInInspector] public event System.Action<float> OnUpdateT;

    /// <summary>
    /// Invoked on OnDisable when "IsLeader" is true
    /// </summary>
    [HideInInspector] public event System.Action OnDisableRequested;
    /// <summary>
    /// Invoked when "IsLeader" is true onEnable
    /// </summary>
    [HideInInspector] public event System.Action OnEnableRequested;

    [HideInInspector] public event System.Action OnUpdateLeader;


    [HeaderAttribute("Copy Detection")]
    [SerializeField] string uniqueId = "";

    /// <summary>
    /// Static map from uniqueId to the current leader, shared by every instance.
    /// </summary>
    private static Dictionary<string, DistortionEnteringLogic> allLeaders = new Dictionary<string, DistortionEnteringLogic>();
	private bool hasInitialized;

	[ReadOnlyAttribute]
	[SerializeField] bool isLeader;


	public bool IsLeader => IsLeaderCheck();
	public string UniqueId => uniqueId;

	private void Awake()
	{
		Initialize();
	}

	/// <summary>
	/// Runs only once, so callers may invoke it before Awake without doing the setup twice.
	/// </summary>
	public void Initialize()
	{
		if (hasInitialized)
		{
			return;
		}
		RegisterInstance();

		// Keeps the inspector duration, so a DisableObject(float) override is undone once the
		// fade-out finishes.
		defaultDuration = duration;
		rend = GetComponent<Renderer>();
		if (rend == null)
		{
			Debug.LogError("Could not find renderer", this);
		}
		hasInitialized = true;
	}
	
	
	
	private void RegisterInstance()
	{
		if (string.IsNullOrEmpty(uniqueId))
		{
			Debug.LogWarning("UniqueId is empty. Cannot register instance.", this);
			isLeader = true;
			return;
		}

		// Register this instance as the leader if none exists
		if (GetLeaderById(UniqueId) == null)
		{
			Debug.Log("I FOUND NO LEADER I AM THE LEADER NOW " + gameObject.name, this);
			allLeaders[uniqueId] = this;
			isLeader = true;
			
		}
		else
		{
			// A later copy subscribes to the existing leader instead of leading itself.
			AssignAllEvents();
		}
	}

	public void AssignAllEvents()
	{
		DistortionEnteringLogic leader = GetLeaderById(uniqueId);
		if (leader == null)
		{
			BecomeLeader();
			return;
		}
		if (leader != null && leader != this && IsLeader)
		{
			isLeader = false;
		}
		leader.OnUpdateT += HandleUpdateT;
		leader.OnDisableRequested += HandleDisableRequested;
		leader.OnEnableRequested += HandleEnableRequested;
		leader.OnUpdateLeader += HandleUpdateLeader;
	}
	
	[NaughtyAttributes.Button("Disable Object", enabledMode: NaughtyAttributes.EButtonEnableMode.Playmode)]
	/// <summary>
	/// Enables shader effect. Becomes leader if possible.
	/// </summary>
	public void DisableObject()
	{
		// Takes leadership so this timer drives the whole group. Starting at duration makes t
		// count down from 1 to 0.
		BecomeLeader();
		timer = duration;
		isDisabling = true;
		isActive = true;
	}

	/// <summary>
	/// Sets duration of the shader effect
	/// </summary>
	/// <param name="newDuration"></param>
	public void DisableObject(float newDuration)
	{
		BecomeLeader();
		// The new duration holds until the fade-out ends, when it is reset to defaultDuration.
		duration = newDuration;
		DisableObject();
	}
	
	// swaps current leader instance to self
	void BecomeLeader()
	{
		if (IsLeader)
		{
			return;
		}
		Debug.Log(" I AM NO LEADER " + gameObject.name);
		DistortionEnteringLogic currLeader = GetLeaderById(uniqueId);
		// The map is updated before the old leader is told, so the AssignAllEvents calls that
		// follow find this instance as leader.
		allLeaders[uniqueId] = this;
		isLeader = true;
		
		if (currLeader == null)
		{
			return;
		}
		// Update events and information
		currLeader.OnUpdateT -= HandleUpdateT;
		// This instance's follower handlers come off the old leader, since it now broadcasts
		// itself.
		currLeader.OnDisableRequested -= HandleDisableRequested;
		currLeader.OnEnableRequested -= HandleEnableRequested;
		currLeader.OnUpdateLeader -= HandleUpdateLeader;
		
		currLeader.SetIsLeader(false);

		// Followers of the old leader resubscribe to the new one through OnUpdateLeader. Then the
		// old leader's events are cleared and it subscribes as a follower.
		currLeader.InvokeOnUpdateLeader();
		currLeader.AssignAllEvents();
	}

	public void InvokeOnUpdateLeader()
	{
		OnUpdateLeader?.Invoke();
		ClearEvents();
	}

	void HandleUpdateT(float t)
	{
		ApplyShaderValues(t);
	}
	void HandleDisableRequested()
	{
		gameObject?.SetActive(false);
	}

	void HandleEnableRequested()
	{
		gameObject?.SetActive(true);
	}

	void HandleUpdateLeader()
	{
		AssignAllEvents();
	}
	
	/// <summary>
	/// The map, not the flag, decides leadership, except for an empty uniqueId. A stale flag is cleared here.
	/// </summary>
	bool IsLeaderCheck()
	{
		if (!isLeader)
		{
			return false;
		}
		if (string.IsNullOrEmpty(uniqueId) || GetLeaderById(uniqueId) == this)
		{
			return true;
		}

		isLeader = false;
		return false;
	}

	private void OnDisable()
	{
		// When the leader is disabled, every copy is disabled with it.
		if (IsLeader)
		{
			OnDisableRequested?.Invoke();
		}
	}
	
	private void OnEnable()
	{
		DistortionEnteringLogic currLeader = GetLeaderById(uniqueId);
		// Takes over leadership when no leader is registered or the leader's object is inactive.
		if (currLeader == null || !currLeader.gameObject.activeSelf)
		{
			BecomeLeader();
		}

		
		if (!IsLeader)
		{
			// If not leader, future local variable updates are for child
			return;
		}


		// Sets the shader to its t = 0 state before the fade-in starts.
		if (rend != null)
		{
			rend.material.SetFloat("_distortion", 1f);
			rend.material.SetFloat("_AlphaLerp", 0f);
		}
		timer = 0;
		isDisabling = false;
		isActive = true;
		OnEnableRequested?.Invoke();

	}

	private void Update()
	{

		if (!IsLeader)
		{
			// If not leader, future local variable updates are for child
			return;
		}
		
		if (!isActive)
		{
			return;
		}
		
		if (isDisabling)
		{
			timer -= Time.deltaTime;
		}
		else
		{
			timer += Time.deltaTime;
		}

		// For example, a duration of 2 with 0.5 s elapsed gives t = 0.25. MinValue keeps the
		// inspector value above zero.
		float t = Mathf.Clamp01(timer / duration);

		ApplyShaderValues(t);

		if (isLeader)
		{
			OnUpdateT?.Invoke(t);
		}
		

		// The fade-out ends by deactivating the object and restoring the duration. The fade-in
		// simply stops at t = 1.
		if (isDisabling && t <= 0)
		{
			isActive = false;
			if (isDisabling)
			{
				duration = defaultDuration;
				gameObject.SetActive(false);
			}
		} else if (!isDisabling && t >= 1)
		{
			isActive = false;
		}

	}

	void ApplyShaderValues(float t)
	{
		if (rend == null)
		{
			return;
		}
		// t = 0 gives distortion 1 and alpha 0. t = 1 gives distortion 0 and alpha 2.
		rend.material.SetFloat("_distortion", Mathf.Lerp(1f, 0f, t));
		rend.material.SetFloat("_AlphaLerp", Mathf.Lerp(0f, 2f, t));

	}

	private void OnDestroy()
	{
		// A leader removes its map entry and hands its followers to a new leader. A follower detaches its handlers from the leader.
		if (IsLeader)
		{
			// Delete self
			allLeaders.Remove(uniqueId);
			InvokeOnUpdateLeader();
			return;
		}

		DistortionEnteringLogic currLeader = GetLeaderById(uniqueId);
		if (currLeader == null)
		{
			return;
		}
		currLeader.OnUpdateT -= HandleUpdateT;
		currLeader.OnDisableRequested -= HandleDisableRequested;
		currLeader.OnEnableRequested -= HandleEnableRequested;
		currLeader.OnUpdateLeader -= HandleUpdateLeader;
	}

	public static DistortionEnteringLogic GetLeaderById(string id)
	{
		if (!allLeaders.ContainsKey(id))
		{
			return null;
		}

		return allLeaders[id];
	}

	/// <summary>
	/// Checks the map first and otherwise scans every instance, inactive ones included. If nothing
	/// is found, original is left as it was.
	/// </summary>
	public static void FindOriginal(string id, ref DistortionEnteringLogic original)
	{
		if (!allLeaders.ContainsKey(id))
		{
			DistortionEnteringLogic[] distortions = FindObjectsOfType<DistortionEnteringLogic>(true);
			foreach (DistortionEnteringLogic d in distortions)
			{
				if (d.gameObject.activeSelf)
				{
					continue;
				}

				if (d.GetId == id)
				{
					original = d;
					return;
				}
				
			}
			return;
		}
		DistortionEnteringLogic found = allLeaders[id];

		original = found;
	}

	public void SetIsLeader(bool newIsLeader)
	{
		isLeader = newIsLeader;
	}

	/// <summary>
	/// Drops every subscriber. This is called after OnUpdateLeader, so followers have already moved
	/// to the new leader.
	/// </summary>
	public void ClearEvents()
	{
		OnUpdateT = null;
		OnDisableRequested = null;
		OnEnableRequested = null;
		OnUpdateLeader = null;
	}
}
