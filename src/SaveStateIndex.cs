using UnityEngine;

/// <summary>
/// One asset named "SaveStateIndex" is loaded from Resources and cached in a static field. It names
/// the SaveState asset of each SaveStateType by its Resources key.
/// </summary>
public class SaveStateIndex : ScriptableObject
{
    [SerializeField] private string[] saveStates;

    static SaveStateIndex cachedIndex;

    public static SaveStateIndex GetSaveStateIndex
    {
        get
        {
            if (cachedIndex == null)
                cachedIndex = Resources.Load<SaveStateIndex>("SaveStateIndex");

            return cachedIndex;
        }
    }

    /// <summary>
    /// Returns the first save state of this type, or null when the index or the state is missing.
    /// </summary>
    public static SaveState GetSaveState(SaveStateType type)
    {
        var idx = GetSaveStateIndex;
        if (idx == null || idx.saveStates == null)
            return null;

        foreach (var key in idx.saveStates)
        {
            var saveState = Resources.Load<SaveState>(key);
            if (saveState != null && saveState.saveStateType == type)
                return saveState;
        }

        return null;
    }
}
