/*
 * On the first Player-tagged entry, scales the player's offset from this object by scale and
 * teleports to teleportTarget plus that scaled offset, 1.8 units lower. With an offset of (2, 0,
 * 0) and a scale of 0.5, the player lands at target + (1, -1.8, 0). The triggered flag then blocks
 * every later entry, as nothing here clears it.
 */
using UnityEngine;
using UnityEngine.Events;

public class RelativeTeleportScaled : MonoBehaviour
{
	[SerializeField] private Transform teleportTarget;
	[SerializeField] private float scale;
	private bool triggered = false;

	public UnityEvent OnTeleport = new UnityEvent();

	void OnTriggerEnter(Collider other)
	{
		if (triggered)
		{
			return;
		}
		
		if(other.CompareTag("Player"))
		{
			var distance = (PlayerData.instace.playerTransform.position - transform.position) * scale;

			OnTeleport?.Invoke();

			PlayerData.instace.playerController.TeleportToPointInstant(teleportTarget.position + distance - new Vector3(0, 1.8f, 0));
			Debug.Log("Trigger entered by: " + other.name);
			triggered = true;
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;

		var box = GetComponent<BoxCollider>();
		
		
		Gizmos.DrawWireCube(transform.position + Vector3.Scale(box.center, transform.lossyScale), Vector3.Scale(box.size, transform.lossyScale));

		var trueSize = Vector3.Scale(box.size, Mathf.Abs(scale) * Vector3.one);
		Gizmos.color = Color.red;
		// The red box is the trigger box scaled by scale and placed at the target, showing the
		// landing volume.
		Gizmos.DrawWireCube(teleportTarget.position + Vector3.Scale(box.center, transform.lossyScale) * scale, Vector3.Scale(box.size, transform.lossyScale) * scale);

		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(transform.position + Vector3.Scale(box.center, transform.lossyScale), teleportTarget.position + trueSize / 2);
	}
}
