/*
 * Edits the PlayerSpeed adjuster keyed by speedSource. AdjustSpeed only changes an adjuster that
 * already exists. AddAdjuster creates the adjuster when it is missing and then sets the value
 * either way, so it also updates one already present.
 */
using UnityEngine;

public class MoveSpeedAction : MonoBehaviour
{
    [SpeedAdjuster] public string speedSource;

    public void AdjustSpeed(float speed)
    {
        if (!PlayerSpeed.HasAdjuster(speedSource))
            return;

        PlayerSpeed.SetAdjusterValue(speedSource, speed);
    }

    public void AddAdjuster(float speed)
    {
        if(!PlayerSpeed.HasAdjuster(speedSource))
            PlayerSpeed.AddAdjuster(speedSource, speed);

        AdjustSpeed(speed);
    }

    public void Remove()
    {
        PlayerSpeed.RemoveAdjuster(speedSource);
    }

    public void ClearAll()
    {
        PlayerSpeed.ClearAllAdjusters(); 
    }
}
