/*
 * Passes a float to the action named by the serialized actionName through InvokeNamedActionFloat,
 * and logs and returns when there is no handler or the name is blank.
 */
using UnityEngine;
using NaughtyAttributes;
public class CrossSceneSpecificActionTrigger : MonoBehaviour
{
    [SerializeField]
    private string actionName;

    public void TriggerActionWithFloat(float value)
    {
        if (CrossSceneActionHandler.Instance == null)
        {
            Debug.LogError("Theres no crosssceneactionhandler active");
            return;
        }
        if (string.IsNullOrWhiteSpace(actionName))
        {
            Debug.LogError("Action name is null or whitespace");
            return;
        }
        CrossSceneActionHandler.Instance.InvokeNamedActionFloat(actionName, value);
    }
}
