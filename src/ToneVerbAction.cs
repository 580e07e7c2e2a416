/*
 * Forwards calls to the ToneVerbManager singleton: selecting an area, setting the interior density
 * parameter, or stopping its event.
 */
using UnityEngine;

public class ToneVerbAction : MonoBehaviour
{
    public ToneVerbArea toneVerbArea;

    public void SetToneVerbArea()
    {
        ToneVerbManager.Instance.SetArea(toneVerbArea);
    }

    public void SetInteriorDensity(float val)
    {
        ToneVerbManager.Instance.SetInteriorDensityParameter(val);
    }

    public void StopTone()
    {
        ToneVerbManager.Instance.StopEvent();
    }
    
}
