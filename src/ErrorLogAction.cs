/*
 * Exposes ErrorLog.Log as instance methods; the debug variant passes true as second argument.
 */
using UnityEngine;

public class ErrorLogAction : MonoBehaviour
{
    public void InvokeDebugLog(string msg)
    {
        ErrorLog.Log(msg, true);
    }

    public void InvokeErrorLog(string msg)
    {
        ErrorLog.Log(msg);
    }
}
