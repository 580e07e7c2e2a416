/*
 * Invokes every listener of a parameterless UnityEvent one by one, so an exception in one listener
 * is logged and the remaining listeners still run.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Reflection;

public static class SafeUnityEventInvocation
{
    public static void Invoke_Safe(this UnityEvent uEvent)
    {
        if (uEvent == null)
        {
            Debug.LogError("tried to invoke null UnityEvent");
            return;
        }
        // Get the protected method using reflection
        MethodInfo protectedMethod = typeof(UnityEventBase).GetMethod(
            "PrepareInvoke",
            BindingFlags.NonPublic | BindingFlags.Instance
        );

        // If the non-public PrepareInvoke method cannot be found by reflection, nothing is invoked
        // and no error is logged.
        if (protectedMethod == null)
        {
            return;
        }

        // Invoke the protected method to get the delegates
        var delegates = protectedMethod.Invoke(uEvent, null) as System.Collections.IList;

        if (delegates == null)
        {
            return;
        }

        // Each entry's own Invoke(object[]) is found by reflection and called with a null argument
        // array, as the event carries no arguments.
        foreach (var del in delegates)
        {
            try
            {
                // Call Invoke(args) on each delegate
                var invokeMethod = del.GetType().GetMethod(
                    "Invoke",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                    null,
                    new[] { typeof(object[]) },
                    null
                );

                invokeMethod?.Invoke(del, new object[] { null });
            }
            catch (Exception e)
            {
                Debug.LogError($"Listener failed: {e}");
            }
        }
    }
}
