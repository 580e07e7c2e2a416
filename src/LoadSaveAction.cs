/*
 * Scene-event hooks into SaveManager: load the existing save or fall back to the first-forest
 * start state, load or save a given or inspector-chosen state, delete the save, and save the state
 * that RespawnManager reports as current.
 */
using NaughtyAttributes;
using UnityEngine;

public class LoadSaveAction : MonoBehaviour
{
    [InfoBox("This savestate type is what will be used in actionSaveSpecific and actionLoadSpecific")]
    public SaveStateType SaveStateType;

    public void LoadSave()
    {
        // With no save present, a new game starts from the start-of-game state instead.
        if (!SaveManager.HasSave())
        {
            SaveManager.LoadSpecificSave(SaveStateType.FirstForest_Start_of_game);
            return;
        }
        SaveManager.LoadSave();
    }

    public void LoadSpecificSave(SaveStateType save)
    {
        SaveManager.LoadSpecificSave(save);
    }

    public void ResetSave() {
        SaveManager.DeleteSave();
    }

    public void SaveSpecific(SaveStateType save) {
        SaveManager.Save(save);
    }

    public void SaveCurrent()
    {
        // Without a RespawnManager there is no current area to read, so nothing is written and
        // only an error is logged.
        if(RespawnManager.Instance == null)
        {
            Debug.LogError("Cant find respawnmanager to get current save area");
            return;
        }
        SaveSpecific(RespawnManager.Instance.GetCurrentSaveStateType);
    }

    public void ActionLoadSpecific() {
        SaveManager.LoadSpecificSave(this.SaveStateType);
    }

    public void ActionSaveSpecific() {
        SaveManager.Save(this.SaveStateType);
    }
}
