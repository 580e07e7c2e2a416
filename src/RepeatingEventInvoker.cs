/*
 * Invokes its event once at Start if activateOnStart is set, then again from Update each time the
 * timer reaches the interval, resetting it to 0 so any overshoot is dropped. SetActive keeps the
 * timer, while Activate and Deactivate clear it.
 */
using UnityEngine;
using UnityEngine.Events;

public class RepeatingEventInvoker : MonoBehaviour
{
	[SerializeField] private bool activateOnStart;
	[SerializeField] private float timeBetweenActivations = 1;
	[SerializeField] private UnityEvent eventsToRepeat;

	private bool isActive;
	private float timer;
	
	public void Activate()
	{
		isActive = true;
		timer = 0;
	}
	
	public void Deactivate()
	{
		isActive = false;
		timer = 0;
	}
	
	public void SetActive(bool active)
	{
		isActive = active;
	}

	void Start()
	{
		isActive = activateOnStart;
		
		if (isActive)
		{
			eventsToRepeat.Invoke();
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (!isActive) return;
		
		timer += Time.deltaTime;
		
		if (timer >= timeBetweenActivations)
		{
			timer = 0;
			
			eventsToRepeat.Invoke();
		}
	}
}
