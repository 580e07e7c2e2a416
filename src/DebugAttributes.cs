/*
 * Stores named teleport positions per scene in an asset, with each scene keyed by its name string.
 * AddPoint runs from an inspector button in play mode. It finds the active scene's entry or builds
 * a new one, reads the PlayerController position and appends it. A new scene entry joins the asset
 * list only after a player is found.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.SceneManagement;
using System;

[System.Serializable]
public class SceneTeleportPoints
{
	/// <summary>
	/// Editing sceneName in the inspector is enabled only while updateName is true; AddPoint
	/// matches scenes by this exact string.
	/// </summary>
	[AllowNesting]
	[EnableIf("updateName")]
	public string sceneName;
	[InfoBox("Only change scene name if its missmatched", EInfoBoxType.Warning)]
	[SerializeField] bool updateName;
	

	public List<TeleportPos> teleportPoints = new List<TeleportPos>();
	
	/// <summary>
	/// Initializes an instance of SceneTeleportPoints with the specified scene name.
	/// </summary>
	/// <param name="sceneName"></param>
	public SceneTeleportPoints(string sceneName)
	{
		this.sceneName = sceneName;
	}
	[Serializable]
	public class TeleportPos
	{
		public string name;
		public Vector3 pos;
		public TeleportPos(Vector3 pos, string name)
		{
			this.pos = pos;
			this.name = name;
		}
	}
}



[CreateAssetMenu(fileName = "DebugTeleportPoints", menuName = "Debug/Teleport Points")]
public class DebugTeleportPoints : ScriptableObject
{
	[InfoBox("This Asset is used to create and store teleport points for each scene to use." +
	"\n\nTo add a new position press the button to add the players current position." +
	"\n\nIngame you can press i to enter teleport mode to teleport or switch scene." +
	"\n\nWhile this asset is selected you will have gizmos for the current scenes teleport points")]
	[InfoBox("There can only be 10 teleport points per scene. Add more and it will replace the last one", EInfoBoxType.Warning)]
	public List<SceneTeleportPoints> teleportPoints = new List<SceneTeleportPoints>();

	
	/// <summary>
	/// Adds the current player position to the teleport points of the active scene
	/// </summary>
	[Button("Add Player Pos", EButtonEnableMode.Playmode)]
	public void AddPoint()
	{
		Scene currentScene = SceneManager.GetActiveScene();
		// FindIndex returns -1 when no scene matches, and when names repeat it returns the first
		// match.
		int index = teleportPoints.FindIndex(p => p.sceneName == currentScene.name);


		SceneTeleportPoints newPoints;
		if (index >= 0)
		{
			newPoints = teleportPoints[index];
		}
		else
		{
			newPoints = new SceneTeleportPoints(currentScene.name);
		}
		PlayerController pl = FindObjectOfType<PlayerController>();
		if (pl == null)
		{
			Debug.LogWarning("Could not find player");
			return;
		}
		// The cap is ten points per scene. Once full, each new point overwrites index 9, so the
		// first nine stay fixed.
		if (newPoints.teleportPoints.Count < 10)
		{
			newPoints.teleportPoints.Add(new SceneTeleportPoints.TeleportPos(pl.transform.position, "New Name"));
		}
		else
		{
			newPoints.teleportPoints[9] = new SceneTeleportPoints.TeleportPos(pl.transform.position, "New Name");
		}
		// A new entry is appended only here, after the player check, so an early return leaves the
		// asset unchanged.
		if (index == -1)
		{
			teleportPoints.Add(newPoints);
		}
	}
}
