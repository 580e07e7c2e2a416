using UnityEngine;

public class ErrorLogAction : MonoBehaviour
{
    public void InvokeDebugLog(string msg)
    {

    }

    public void InvokeErrorLog(string msg)
    {
    }
}
