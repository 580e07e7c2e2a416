/*
 * Registers a named cross-scene action with SceneController to run when the listed worlds load,
 * passing skipLoadedCheck through.
 */
using NaughtyAttributes;
using UnityEngine;

public class OnLoadWorldAction : MonoBehaviour
{
    public World[] worlds;
    public bool skipLoadedCheck;

    public void TriggerSpecific(string crossSceneAction)
    {
        SceneController.AddWorldLoadAction(new OnWorldLoadAction(worlds, () =>
        {
            CrossSceneActionHandler.Instance.InvokeNamedAction(crossSceneAction);
        }), skipLoadedCheck);
    }
}
