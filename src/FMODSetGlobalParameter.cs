/*
 * Sends values for one named global parameter to AudioManager, as a whole number, as a value
 * clamped to 0–1, or as a one-frame pulse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FMODSetGlobalParameter : MonoBehaviour
{
    public string parameterName;

    public void SetParameter(int value)
    {
        AudioManager.SetGlobalParameterValue(parameterName, value);
    }

    public void SetParameterFloat01(float value)
    {
        value = Mathf.Clamp01(value);
        AudioManager.SetGlobalParameterValue(parameterName, value);
    }


    //for triggering 
    public void SetTriggerParameter()
    {
        StartCoroutine(TriggerLogic());
    }

    IEnumerator TriggerLogic()
    {
        // The parameter holds 1 for one frame and then drops back to 0, so it acts as a brief
        // trigger, not a lasting state.
        AudioManager.SetGlobalParameterValue(parameterName, 1);
        yield return null;
        AudioManager.SetGlobalParameterValue(parameterName, 0);
    }
}
