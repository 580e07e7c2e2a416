/*
 * Loads audio banks by scene. On enable it builds the scene-to-bank lookup once, loads the generic
 * bank once, and subscribes to scene loads. Each scene that loads first runs its removal list and
 * then loads its own bank, if one is mapped and not already marked as loaded. The bankLoaded
 * dictionary is the only record of scene bank state, so each bank goes through
 * RuntimeManager.LoadBank at most once until UnloadBank marks it false again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FMOD_BANK_PRELOADER : MonoBehaviour
{
    /// <summary>
    /// The generic bank is tracked by its own flag and is not a key in bankLoaded, so UnloadBank,
    /// which needs a true entry there, does nothing for it.
    /// </summary>
    const string GENERIC_BANK_NAME = "SFX_Generic";
    const string Hospital_bank      = "SFX_Hospital";
    const string Forest_bank        = "SFX_Forest";
    const string Quarry_bank        = "SFX_Quarry";
    const string Upper_Mines_bank   = "SFX_UpperMines";
    const string Lower_Mines_bank   = "SFX_LowerMines";
    const string Planetarium_bank   = "SFX_Planetarium";
    const string Village_bank       = "SFX_Village";
    const string Pig_interior_bank  = "SFX_PigInterior";
    const string Outlook_bank       = "SFX_Outlook";
    const string Uboat_bank         = "SFX_Uboat";
    const string Beach_bank         = "SFX_Beach";
    const string Four_D_bank        = "SFX_4D";
    const string Throne_Room_bank   = "SFX_ThroneRoom";
    const string Paint_World_bank   = "SFX_PaintWorld";
    const string Ending_bank        = "SFX_Ending";


    /// <summary>
    /// These strings are matched exactly against Scene.name, spaces included. A scene whose name is
    /// not a key in scene_to_bank_name_add loads no bank.
    /// </summary>
    const string Hospital_scene        = "Hospital_Gameplay";
    const string Forest_scene          = "FirstForest_Gameplay";
    const string Quarry_scene          = "Quarry_Gameplay";
    const string UpperMines_scene      = "UpperMines_Gameplay";
    const string LowerMines_scene      = "LowerMines_Gameplay";
    const string Moria_scene           = "Moria Bridge_Gameplay";
    const string Planetarium_scene     = "Planetarium_Gameplay";
    const string DarkExit_scene        = "Village Dark Exit_Gameplay";
    const string Village_scene         = "Village Nature_Gameplay";
    const string Outlook_scene         = "Lookout_Gameplay";
    const string PigChurch_scene       = "PigChurchInterior_Gameplay";
    const string Uboat_scene           = "Uboat_Gameplay";
    const string ReverseUboat_scene    = "Reversed Uboat_Gameplay";
    const string Beach_scene           = "Beach_Gameplay";
    const string fourD_scene           = "Recursive space_Gameplay";
    const string throneRoom_scene      = "Throne room_Gameplay";
    const string paintworld_scene      = "Meadow_Gameplay";
    const string ending_scene          = "Halo_Gameplay";


    Dictionary<string, bool> bankLoaded;
    Dictionary<string, string> scene_to_bank_name_add;
    Dictionary<string, List<string>> scene_to_bank_names_to_remove;

    bool hashmapGenerated;
    bool generalBankLoaded;

    /// <summary>
    /// Both setup calls are guarded by flags, so enabling again repeats no work. The subscription
    /// is removed in OnDisable, which keeps it from piling up over enable cycles.
    /// </summary>
    private void OnEnable()
    {
        GenerateHashMap();
        LoadGeneralBank();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Each scene with a bank constant loads that bank. Nothing names which banks a scene should
    /// drop, so the removal map starts empty.
    /// </summary>
    void GenerateHashMap()
    {
        if (hashmapGenerated) return;

        bankLoaded = new Dictionary<string, bool>();
        scene_to_bank_name_add = new Dictionary<string, string>
        {
            { Hospital_scene, Hospital_bank },
            { Forest_scene, Forest_bank },
            { Quarry_scene, Quarry_bank },
            { UpperMines_scene, Upper_Mines_bank },
            { LowerMines_scene, Lower_Mines_bank },
            { Planetarium_scene, Planetarium_bank },
            { Village_scene, Village_bank },
            { Outlook_scene, Outlook_bank },
            { PigChurch_scene, Pig_interior_bank },
            { Uboat_scene, Uboat_bank },
            { Beach_scene, Beach_bank },
            { fourD_scene, Four_D_bank },
            { throneRoom_scene, Throne_Room_bank },
            { paintworld_scene, Paint_World_bank },
            { ending_scene, Ending_bank },
        };
        scene_to_bank_names_to_remove = new Dictionary<string, List<string>>();
        hashmapGenerated = true;
    }

    /// <summary>
    /// The load mode is ignored, so additive loads change banks too. Unloading runs before loading,
    /// so a bank that is both removed and added for the same scene ends up loaded.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        UnloadBanks(scene.name);
        LoadBank(scene.name);
    }

    void UnloadBanks(string sceneName)
    {
        if (!scene_to_bank_names_to_remove.TryGetValue(sceneName, out List<string> bankNames)) return;

        foreach (string bankName in bankNames)
        {
            UnloadBank(bankName);
        }
    }

    void UnloadBank(string bankName)
    {
        // A bank that was never loaded here, or was already unloaded, is skipped. This way each
        // RuntimeManager.UnloadBank call matches an earlier LoadBank from this component.
        if (!bankLoaded.TryGetValue(bankName, out bool loaded) || !loaded) return;

        FMODUnity.RuntimeManager.UnloadBank(bankName);
        bankLoaded[bankName] = false;
    }

    void LoadBank(string sceneName)
    {
        if (!scene_to_bank_name_add.TryGetValue(sceneName, out string bankName)) return;
        // For example, entering Quarry_Gameplay twice loads SFX_Quarry on the first visit only. On
        // the second visit the entry is already true, so the method returns.
        if (bankLoaded.TryGetValue(bankName, out bool loaded) && loaded) return;

        FMODUnity.RuntimeManager.LoadBank(bankName);
        bankLoaded[bankName] = true;
    }

    void LoadGeneralBank()
    {
        if (generalBankLoaded) return;

        FMODUnity.RuntimeManager.LoadBank(GENERIC_BANK_NAME);
        generalBankLoaded = true;
    }
}
