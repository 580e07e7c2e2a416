/*
 * Registers each listed NamedAction with the CrossSceneActionHandler singleton in Start and
 * removes them by name in OnDestroy, so triggers elsewhere can reach them by name while this
 * object exists.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
public class CrossSceneAction : MonoBehaviour
{
    [InfoBox("This will create a action saved with the name assigned. You need to use a CrossSceneActionTrigger to trigger them")]
    public List<NamedAction> namedActions = new List<NamedAction>();
    private void Start()
    {
        foreach(var action in namedActions)
        {
            CrossSceneActionHandler.Instance.AddNamedAction(action);
        }
    }
    private void OnDestroy()
    {
        foreach (var action in namedActions)
        {
            CrossSceneActionHandler.Instance.RemoveNamedAction(action.name);
        }
    }
}
