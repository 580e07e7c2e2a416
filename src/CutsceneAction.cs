/*
 * One cutscene step: a UnityEvent and the wait before the next.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public struct CutsceneAction
{
    public UnityEvent action;
    public float timeBeforeNextAction;
}
