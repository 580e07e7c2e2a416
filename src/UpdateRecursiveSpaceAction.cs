/*
 * Applies inspector-chosen changes to a RecursiveSpace when Activate is called. Its grow curve,
 * grow duration and size can each be replaced or reset through the space's own Reset methods, and
 * a reset flag takes priority over a new value.
 */
using NaughtyAttributes;
using UnityEngine;

public class UpdateRecursiveSpaceAction : MonoBehaviour
{
    public RecursiveSpace spaceToAffect;
    [MinValue(0)] [InfoBox("If left at 0 or null it will not change", EInfoBoxType.Normal)] [HideIf("resetSize")] public float newSize;

    public bool resetSize;

    [MinValue(0)] [HideIf("resetDuration")] public float newDuration;

    public bool resetDuration;

    [ShowIf("showCurve")] public AnimationCurve newCurve;

    [HideIf("resetCurve")]
    public bool updateCurve;
    public bool resetCurve;

    private bool showCurve => updateCurve && !resetCurve;

    [Button("Activate", EButtonEnableMode.Playmode)]
    public void Activate()
    {
        if (spaceToAffect == null)
        {
            Debug.LogError("There is no recursive space selected", this);
            return;
        }

        if (updateCurve && !resetCurve)
        {
            spaceToAffect.SetGrowCurve(newCurve);
        }
        else if (resetCurve)
        {
            spaceToAffect.ResetGrowCurve();
        }

        // A newDuration of 0 leaves the current duration unchanged.
        if (newDuration != 0 && !resetDuration)
        {
            spaceToAffect.growDuration = newDuration;
        }
        else if (resetDuration)
        {
            spaceToAffect.ResetDuration();
        }

        // Size is set only when newSize is non-zero and differs from the current size. Otherwise,
        // unless resetSize is on, the space is told to refresh its current size, so every Activate
        // triggers some size update.
        if (newSize != 0 && spaceToAffect.GetSize != newSize && !resetSize)
        {
            spaceToAffect.SetNewSize(newSize);
        }
        else if(!resetSize)
        {
            spaceToAffect.ForceUpdateSize();
        }
        else if (resetSize)
        {
            spaceToAffect.ResetSize();
        }
    }
}
