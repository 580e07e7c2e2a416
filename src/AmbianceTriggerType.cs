/*
 * Ten serializable trigger actions, valued zero to nine in declaration order.
 */
using System;
using UnityEngine;

[Serializable]
public enum AmbianceTriggerType
{
    Start,
    Stop,
    MoveToPos,
    MoveToTransform,
    Change,
    Reset,
    Update,
    StartRandomAmbiance,
    StopRandomAmbiance,
    FadeAmbiance
}
