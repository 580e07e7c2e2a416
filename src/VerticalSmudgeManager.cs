using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Scene handle for the vertical smudge screen effect; keeps its own state and passes it on to
/// VerticalSmudgeFeature.
/// </summary>
public class VerticalSmudgeManager : MonoBehaviour
{
    [ReadOnly, SerializeField] private bool effectEnabled;
    [ReadOnly, SerializeField] private float smudgeStrength;

    public float SmudgeStrength => smudgeStrength;

    public void EnableEffect(bool enable)
    {
        effectEnabled = enable;
        VerticalSmudgeFeature.SetForceEnabled(enable);
    }

    public void SetSmudgeStrength(float strength)
    {
        smudgeStrength = strength;
        VerticalSmudgeFeature.SetSmudgeStrength(strength);
    }
}
