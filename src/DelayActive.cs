/*
 * Applies the active flag to the referenced object one frame after DelaySetActive, through a
 * coroutine that yields once.
 */
using System.Collections;
using UnityEngine;

public class DelayActive : MonoBehaviour
{
	public GameObject GameObject;
	public bool active = true;

	public void DelaySetActive()
	{
		StartCoroutine(DelayedActive(GameObject));
	}
	
	private IEnumerator DelayedActive(GameObject obj)
	{
		yield return null;
		obj.SetActive(active);
		Debug.Log("DelayedActive: " + obj.name + " is now " + active);
	}
}
