/*
 * Exposes parameterless methods that switch PlayerController crouching on or off.
 */
using UnityEngine;

public class CanCrouchAction : MonoBehaviour
{
	public void EnableCrouch() => PlayerController.Instance.SetCanCrouch(true);

	public void DisableCrouch() => PlayerController.Instance.SetCanCrouch(false);
}
