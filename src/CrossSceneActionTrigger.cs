/*
 * Invokes a handler action by a name given at call time, and logs and skips the call when there is
 * no handler or the name is blank.
 */
using UnityEngine;

public class CrossSceneActionTrigger : MonoBehaviour
{
    public void TriggerSpecific(string actionName)
    {
        if(CrossSceneActionHandler.Instance == null)
        {
            Debug.LogError("Theres no crosssceneactionhandler active");
            return;
        }
        if(string.IsNullOrWhiteSpace(actionName))
        {
            Debug.LogError("String is null or whitespace"+ this);
            return;
        }
        CrossSceneActionHandler.Instance.InvokeNamedAction(actionName);
    }
}
