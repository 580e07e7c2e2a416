/*
 * Runs each named action in actionNames on PaintWorldController.Instance, in list order; the
 * Button attribute adds a play-mode inspector trigger.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class InvokePaintWorldNamedActions : MonoBehaviour
{
    public List<string> actionNames;

    // Allows for chaining of actions
    [Button("Debug Invoke Actions", EButtonEnableMode.Playmode)]
    public void InvokeActions()
    {
        foreach (var action in actionNames)
        {
            PaintWorldController.Instance.InvokeNamedAction(action);
        }
    }
}
