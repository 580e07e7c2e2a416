/*
 * When a player-layer collider leaves the box trigger, the player is placed at the matching point
 * past the opposite face, so the box behaves like a space that wraps around on each axis. Awake
 * finds the collider and forces it to be a trigger, OnTriggerExit tests the layer mask, and
 * CalculateNewPosition shifts each axis the player has left by one full box width.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Events;

public class RelativeTeleport : MonoBehaviour
{
	public LayerMask playerLayer = 7;
	public BoxCollider triggerZone;
	
	public UnityEvent OnTeleport = new UnityEvent();
	
	void Awake()
	{
		if (!triggerZone)
		{
			triggerZone = GetComponent<BoxCollider>();
		}

		if (triggerZone)
		{
			triggerZone.isTrigger = true;
		} 
		else
		{
			Debug.LogError("Trigger Zone BoxCollider is missing.");
		}
	}

	void OnTriggerExit(Collider other)
	{
		// Use bit masking to check if the object is part of the player layers
		if ((playerLayer.value & (1 << other.gameObject.layer)) != 0)
		{
			TeleportToOtherSide();
		}
	}

	void TeleportToOtherSide()
	{
		// Uses the player's stored transform rather than the exiting collider's position, so the
		// jump follows the player's own point.
		Vector3 newPos = CalculateNewPosition(PlayerData.instace.playerTransform.position);
		TeleportPlayer(newPos);
	}

	Vector3 CalculateNewPosition(Vector3 currentPosition)
	{
		Vector3 newPosition = currentPosition;
		// Measured from the transform position with the collider's local size, so the collider's
		// center offset and the transform's scale play no part.
		Vector3 localPosition = currentPosition - triggerZone.transform.position;
		Vector3 zoneExtents = triggerZone.size * 0.5f;

		// Check if the player has exited along each axis and calculate the new position
		if (Mathf.Abs(localPosition.x) > zoneExtents.x)
		{
			// Example: zone at x = 0 with size 10 and player at x = 5.2 gives 0 - 1 * 10 + 5.2 =
			// -4.8, just inside the far face. Axes still within the extents keep their value.
			newPosition.x = triggerZone.transform.position.x - Mathf.Sign(localPosition.x) * zoneExtents.x * 2 + localPosition.x;
		}

		if (Mathf.Abs(localPosition.y) > zoneExtents.y)
		{
			newPosition.y = triggerZone.transform.position.y - Mathf.Sign(localPosition.y) * zoneExtents.y * 2 + localPosition.y;
		}

		if (Mathf.Abs(localPosition.z) > zoneExtents.z)
		{
			newPosition.z = triggerZone.transform.position.z - Mathf.Sign(localPosition.z) * zoneExtents.z * 2 + localPosition.z;
		}

		return newPosition;
	}

	void TeleportPlayer(Vector3 newPosition)
	{
		Debug.Log("Teleporting player to " + newPosition);
		OnTeleport?.Invoke();
		PlayerData.instace.playerController.TeleportToPointInstant(newPosition);
	}

	void OnDrawGizmos()
	{
		if (triggerZone == null) return;

		Vector3 size = triggerZone.size;

		// Draw original trigger zone
		Gizmos.color = Color.red;
		// The red box at three times the size outlines the 3x3x3 block around the zone; the
		// magenta boxes mark its six face neighbours.
		DrawCubeAtPosition(triggerZone.transform.position, size * 3);
		
		// Draw surrounding zones
		Gizmos.color = Color.magenta;
		// X axis
		DrawCubeAtPosition(triggerZone.transform.position + new Vector3(size.x, 0, 0), size);
		DrawCubeAtPosition(triggerZone.transform.position - new Vector3(size.x, 0, 0), size);
		// Y axis
		DrawCubeAtPosition(triggerZone.transform.position + new Vector3(0, size.y, 0), size);
		DrawCubeAtPosition(triggerZone.transform.position - new Vector3(0, size.y, 0), size);
		// Z axis
		DrawCubeAtPosition(triggerZone.transform.position + new Vector3(0, 0, size.z), size);
		DrawCubeAtPosition(triggerZone.transform.position - new Vector3(0, 0, size.z), size);

		// Draw the collider's bounds
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(triggerZone.transform.position, triggerZone.size);
	}

	// Helper function to draw wire cube at a given position
	void DrawCubeAtPosition(Vector3 position, Vector3 size)
	{
		Gizmos.DrawWireCube(position, size);
	}
}
