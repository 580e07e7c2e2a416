/*
 * Serializable group of tunables that FMODCullingManager reads from the first registered emitter
 * to pace its distance checks and cap how many emitters play.
 */
using UnityEngine;

[System.Serializable]
public class CullingSettings
{
    [Header("Distance Settings")]
    [Tooltip("Distance at which audio starts playing")]
    public float activationDistance = 50f;
    [Tooltip("Distance at which audio stops playing (should be > activationDistance for hysteresis)")]
    public float cullingDistance = 60f;

    [Header("Instance Limiting")]
    [Tooltip("Maximum number of instances that can play simultaneously (0 = unlimited)")]
    public int maxInstances = 16;

    /// <summary>
    /// With maxInstances 16, buffer 2 and one playing alwaysPlay emitter, regular emitters get 16 -
    /// 2 - 1 = 13 slots; zero or fewer stops all of them.
    /// </summary>
    [Tooltip("Priority buffer - keep this many slots free for higher priority sounds")]
    public int priorityBuffer = 2;

    [Header("Performance Settings")]
    [Tooltip("How often to check distances (in seconds)")]
    public float updateInterval = 0.1f;
    [Tooltip("Maximum emitters to process per frame")]
    public int maxProcessedPerFrame = 10;
}
