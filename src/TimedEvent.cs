/*
 * UnityEvent with a time that the inspector limits to zero through sixty.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public struct TimedEvent
{
    [Range(0, 60)]
    public float time;
    public UnityEvent timedEvent;
}
