/*
 * Singleton that puts the player back at a save-state location. It loads the hospital world if
 * needed, records the zone and saves, teleports through the zone's save state and sets the respawn
 * point. It then either runs the wake-up sequence or hands controls straight back. RespawnEffect
 * wraps this in a coroutine that first locks the player and can wait through a fade-out and a
 * mushroom effect; canRespawn stops a second request from starting while one is under way.
 */
using System.Collections;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

public class RespawnManager : MonoBehaviour
{
    private static RespawnManager _instance;
    public static RespawnManager Instance => _instance;

    [SerializeField] private GameObject startSequancePrefab;
    [SerializeField] private GameObject doorframe;
    [SerializeField] private World hospitalWorld;

    [ShowNonSerializedField] private SaveStateType currentSaveStateType;
    public SaveStateType GetCurrentSaveStateType => currentSaveStateType;

    private SaveState currentSaveState;
    private bool canRespawn = true;

    void Awake()
    {
        // A duplicate logs every RespawnManager in the scene and leaves the first one as Instance.
        if (_instance != null)
        {
            Debug.LogError($"MORE THAN ONE RespawnManager IN THE SCENE");
            var managers = FindObjectsOfType(typeof(RespawnManager));
            foreach (var manager in managers)
            {
                Debug.LogError(manager.name + " Has RespawnManager",manager);
            }
        }
        else
            _instance = this;
    }

    public void SetCurrentZone(SaveStateType zone)
    {
        // Setting the zone that is already current neither fetches the save state again nor saves
        // again.
        if (zone == currentSaveStateType)
        {
            return;
        }
        
        currentSaveStateType = zone;
        currentSaveState = SaveStateIndex.GetSaveState(currentSaveStateType);
        SaveManager.Save(zone);
    }

    public void RespawnAtCurrent() => RespawnPlayer(currentSaveStateType);
    public void RespawnPlayer(SaveStateType zone, bool withFade = true, bool withWakeup = true, Transform customRespawnPoint = null)
    {
        // Loads the hospital world if it is not already loaded, before the zone's save state is
        // used.
        if (!SceneController.IsWorldLoaded(hospitalWorld))
        {
            SceneController.LoadWorld(hospitalWorld);            
        }
        SetCurrentZone(zone);
        
        // Without a save state, controls are restored and the screen is shown at once, so the
        // player is not left frozen behind a fade.
        if (!CheckSaveState())
        {
            Debug.LogError($"Could not get a save state. Check if SaveStateIndex is gone or empty");
            PlayerData.instace.canMove = true;
            PlayerData.instace.canRotate = true;
            FadeController.Instance.FadeInInstant();
            return;
        }
        
        currentSaveState.UpdateHosptialVariation();
        currentSaveState.TeleportPlayer();
        // A custom point overrides the save state's respawn point and is handed to
        // RespawnTeleportAdjuster, which applies it on its next Update.
        if (customRespawnPoint == null)
            currentSaveState.UpdateRespawnPoint();
        else
            RespawnTeleportAdjuster.SetNewTransform(customRespawnPoint.position, customRespawnPoint.rotation.eulerAngles);
        
        if (withFade) FadeController.Instance.FadeIn();

        // With the wake-up, this method does not restore movement or rotation itself; without it,
        // both are turned back on here.
        if (withWakeup)
        {
            StartSequance();
        }
        else
        {
            PlayerData.instace.canMove = true;
            PlayerData.instace.canRotate = true;
        }
        
        canRespawn = true;
        // Invoke looks the method up by its name, so renaming GiveRespawnAchievement stops the
        // achievement, which is granted 3.5 seconds after respawning.
        Invoke("GiveRespawnAchievement", 3.5f);
        GrabsiumViewmodelController.Instance.setLoopingCIV(true);
        GrabsiumViewmodelController.Instance.RetractHandMenu();
    }

    void GiveRespawnAchievement()
    {
        AchievementsManager.GiveAchievement(Achievements.All_Achievements.What_a_Curious_Feeling);
    }

    bool CheckSaveState()
    {
        // Fetches lazily, so a save state is still found when SetCurrentZone returned early
        // because the requested zone equalled the field's starting value.
        if (currentSaveState != null) return true;
        currentSaveState = SaveStateIndex.GetSaveState(currentSaveStateType);
        return currentSaveState != null;
    }

    public void RespawnEffect(bool hasFadeOut = false, float fadeoutTime = 0f,
        bool useMushroomEffect = false, float mushroomDuration = 0, float mushroomTimeBefore = 0 , float mushroomTimeAfter = 0, float mushroomDecay = 0, bool withWakeup = true, Transform customRespawnPoint = null)
    {
        // Respawns in the zone that is already current.
        StartCoroutine(RespawnEffectLogic(currentSaveStateType, hasFadeOut, fadeoutTime, useMushroomEffect, mushroomDuration, mushroomTimeBefore, mushroomTimeAfter, mushroomDecay, withWakeup, customRespawnPoint));
    }
    
    public void RespawnEffect(SaveStateType spawnZone, bool hasFadeOut = false, 
        float fadeoutTime = 0, bool useMushroomEffect = false, float mushroomDuration = 0,
        float mushroomTimeBefore = 0, float mushroomTimeAfter = 0, float mushroomDecay = 0, bool withWakeup = true, Transform customRespawnPoint = null)
    {
        StartCoroutine(RespawnEffectLogic(spawnZone, hasFadeOut,  fadeoutTime, useMushroomEffect, mushroomDuration, mushroomTimeBefore, mushroomTimeAfter, mushroomDecay, withWakeup, customRespawnPoint));
    }

    IEnumerator RespawnEffectLogic(SaveStateType spawnZone, bool hasFadeOut = false, float fadeoutTime = 0,
        bool useMushroomEffect = false, float mushroomDuration = 0, float mushroomTimeBefore = 0 , float mushroomTimeAfter = 0, float mushroomDecay = 0, bool withWakeup = true, Transform customRespawnPoint = null)
    {
        // A request made while another is running is dropped; RespawnPlayer and the end of this
        // coroutine both set canRespawn back to true.
        if (!canRespawn) yield break;
        canRespawn = false;
        PlayerData.instace.canMove = false;
        PlayerData.instace.cameraDecoupled = true;
        MainCameraMover.instance.EnablePhysics();
        var clipLenght = 0f;
        if (hasFadeOut)
        {
            FadeController.Instance.Fadeout(fadeoutTime);
            yield return new WaitForSeconds(fadeoutTime);

            float restTime = clipLenght - fadeoutTime;

            if (restTime > 0)
            {
                yield return new WaitForSeconds(restTime);
            }
        }

        // Waits mushroomTimeBefore, passes mushroomDuration and mushroomDecay to the effect, then
        // waits mushroomTimeAfter; for example, 1 and 2 seconds delay the respawn by 3 seconds.
        if (useMushroomEffect)
        {
            yield return new WaitForSeconds(mushroomTimeBefore);
            MushroomShaderManager.instance.EnableEffect(mushroomDuration, mushroomDecay);
            yield return new WaitForSeconds(mushroomTimeAfter);
        }

        // hasFadeOut doubles as RespawnPlayer's withFade, so a fade-in plays only after a
        // fade-out.
        RespawnPlayer(spawnZone, hasFadeOut, withWakeup, customRespawnPoint);
        PlayerData.instace.cameraDecoupled = false;
        MainCameraMover.instance.DisablePhysics();
        
        canRespawn = true;

    }

    public void StartSequance()
    {
        if (startSequancePrefab == null) 
        {
            Debug.LogError("No startsequance prefab assigned", this);
            return;
        }
        
        StartSeqeunceController ss = 
            PlayerController.Instance.GetComponentInChildren<StartSeqeunceController>();
        // An existing start sequence on the player is reused. Only when there is none is the
        // camera pointed along the save state's hospital forward and a new sequence spawned at the
        // origin with the camera's rotation.
        if (ss != null)
        {
            ss.WakeUpSeq();
            return;
        }

        if (CheckSaveState())
            MainCameraMover.instance.SetCameraForward(currentSaveState.hospitalForward);
        var newSeq = Instantiate(startSequancePrefab, Vector3.zero, MainCameraMover.instance.transform.rotation);
        newSeq.GetComponent<StartSeqeunceController>().WakeUpSeq();

    }
}
