/*
 * Marker property attribute with no fields and an empty constructor.
 */
using UnityEngine;

public class SpeedAdjusterAttribute : PropertyAttribute
{
    public SpeedAdjusterAttribute()
    {
    }
}
