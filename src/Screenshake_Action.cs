/*
 * Exposes preset Screenshake calls as instance methods that take at most one float, so each can be
 * bound to an event. The one-shot methods pass a preset and a duration. The continuous methods
 * start a shake that runs until DisableContinuousShake_All stops it with a falloff time. Every
 * call passes -1 for its remaining parameters.
 */
using UnityEngine;

public class Screenshake_Action : MonoBehaviour
{
    public void Shake_Small(float time)
    {
        Screenshake.SimplifiedShake(Screenshake.Simplified_Settings.Small, time, -1, -1);
    }
    /// <summary>
    /// Unlike the other one-shot methods, this passes -1 for the duration as well.
    /// </summary>
    public void Shake_Portculis()
    {
        Screenshake.SimplifiedShake(Screenshake.Simplified_Settings.Portculis, -1, -1, -1);
    }
    public void Shake_Medium(float time)
    {
        Screenshake.SimplifiedShake(Screenshake.Simplified_Settings.Medium, time, -1, -1);
    }
    public void Shake_Large(float time)
    {
        Screenshake.SimplifiedShake(Screenshake.Simplified_Settings.Large, time, -1, -1);
    }
    public void Shake_BringElevator(float time)
    {
        Screenshake.SimplifiedShake(Screenshake.Simplified_Settings.BringElevator, time, -1, -1);
    }

    public void ContinuousShake_Small()
    {
        Screenshake.EnableContinuousShake(Screenshake.Simplified_Settings.Small, -1, -1);
    }
    public void ContinuousShake_Medium()
    {
        Screenshake.EnableContinuousShake(Screenshake.Simplified_Settings.Medium, -1, -1);
    }

    public void ContinuousShake_Large()
    {
        Screenshake.EnableContinuousShake(Screenshake.Simplified_Settings.Large, -1, -1);
    }
    public void ContinuousShake_Smooth()
    {
        Screenshake.EnableContinuousShake(Screenshake.Simplified_Settings.Smooth, -1, -1);
    }

    /// <summary>
    /// Every continuous shake is stopped through the same call, whichever preset started it.
    /// </summary>
    public void DisableContinuousShake_All(float falloffTime)
    {
        Screenshake.DisableContinuousShake(falloffTime);
    }
}
