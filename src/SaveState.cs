using System.Linq;
using UnityEngine;

/// <summary>
/// One asset per SaveStateType: the worlds to load for it, the hospital variation and spawn the
/// player wakes up in, and the respawn point that leads back to the zone.
/// </summary>
[CreateAssetMenu(menuName = "Save State", fileName = "New Save State")]
public class SaveState : ScriptableObject
{
    public SaveStateType saveStateType;
    public SpecificWorld[] worldsToLoad;
    // The Resources key of each worldsToLoad entry's World, in the same order.
    [SerializeField] private string[] worldKeys;

    [Header("Hospital")]
    public HospitalVariation hospitalVariation;
    public Vector3 hospitalPosition;
    public Vector3 hospitalForward;

    [Header("Respawn point")]
    public Vector3 respawnPosition;
    public Vector3 respawnRotation;

    /// <summary>
    /// Loads this save's worlds, then respawns the player in this save's zone once they are loaded.
    /// </summary>
    public void LoadSave()
    {
        Debug.Log("Loading save " + saveStateType);

        for (int i = 0; i < worldsToLoad.Length; i++)
        {
            SpecificWorld specificWorld = worldsToLoad[i];
            if (specificWorld.world == null)
                specificWorld.world = Resources.Load<World>(worldKeys[i]);
            SceneController.LoadSpecificLevel(specificWorld.world, specificWorld.levels);
        }

        World[] worlds = worldsToLoad.Select(w => w.world).ToArray();
        SceneController.AddWorldLoadAction(new OnWorldLoadAction(worlds, () =>
        {
            RespawnManager.Instance.RespawnPlayer(saveStateType);
        }), false);
    }

    public void UpdateHosptialVariation()
    {
        HospitalVariationHandler.hospitalVariation = hospitalVariation;
    }

    public void TeleportPlayer()
    {
        PlayerController.Instance.TeleportToPointInstant(hospitalPosition, hospitalForward);
        PlayerController.Instance.ResetVelocity();
    }

    public void UpdateRespawnPoint()
    {
        RespawnTeleportAdjuster.SetNewTransform(respawnPosition, respawnRotation);
    }
}
