/*
 * Awards the configured achievement the first time a collider tagged Player enters this trigger,
 * or one tagged MainCamera when AlsoTriggeredByCamera is set.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class GiveAchievementZone : MonoBehaviour
{
    private const string IGNORE_RAYCAST_LAYER = "Ignore Raycast";
	public Achievements.All_Achievements achievement;
	public bool AlsoTriggeredByCamera;
	private const string TAG_PLAYER = "Player";
	private const string TAG_CAMERA = "MainCamera";
	private bool triggered = false;
	private void OnValidate()
	{
	}
	private void OnTriggerEnter(Collider other)
	{
		if (triggered)
			return;
		bool player = other.CompareTag(TAG_PLAYER);
		bool cameraTag = false;
		if (AlsoTriggeredByCamera && other.CompareTag(TAG_CAMERA))
			cameraTag = true;

		if (player || cameraTag)
		{
			AchievementsManager.GiveAchievement(achievement);
			// The flag is set only after an award, so colliders with other tags never use up the
			// zone.
			triggered = true;
		}
	}
}
