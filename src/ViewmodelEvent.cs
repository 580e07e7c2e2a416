/*
 * Two event kinds: InputReceived is zero, AnimationCompleted is one.
 */
using UnityEngine;

public enum ViewmodelEvent
{
    InputReceived,
    AnimationCompleted
}
