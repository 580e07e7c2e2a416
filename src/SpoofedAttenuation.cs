using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Starts emitters when the player comes within 20 units. Stops them once they have played over 5 s
/// and the player is more than 25 units away. A shared cap limits how many are counted as playing.
/// </summary>
public class SpoofedAttenuation : MonoBehaviour
{
    private StudioEventEmitter emitter;
    public float runtime;
    
    /// <summary>
    /// Static, so the player and the pool are shared by every instance.
    /// </summary>
    private static Transform player;
    private static HashSet<StudioEventEmitter> activeEmitters;
    private static int totalEmittersPlaying = 0;

    // Spatial and timing constants (using squared distance)
    const float STOP_DISTANCE_SQR  = 625f;  // 25²
    /// <summary>
    /// The start radius sits inside the stop radius, so an emitter near one edge does not flip on
    /// and off at each check.
    /// </summary>
    const float START_DISTANCE_SQR = 400f;  // 20²
    const float RUNTIME_THRESHOLD  = 5f;
    /// <summary>
    /// Caps how many emitters this script will start. Emitters that began playing on their own
    /// still count toward it.
    /// </summary>
    const int MAX_EMITTERS         = 100;

    // Throttled update settings
    private float nextUpdateTime;
    const float UPDATE_INTERVAL = 0.1f;

    private void Awake()
    {
        emitter = GetComponent<StudioEventEmitter>();
        if (activeEmitters == null)
            activeEmitters = new HashSet<StudioEventEmitter>();
    }

    private void Start()
    {
        if (player == null)
        {
            var p = GameObject.FindWithTag("Player");
            if (p != null)
                player = p.transform;
        }
        // A random offset spreads the checks of many emitters across the interval instead of
        // landing them on one frame.
        nextUpdateTime = Time.time + Random.Range(0f, UPDATE_INTERVAL);
    }

    // Throttled update: update only every UPDATE_INTERVAL seconds.
    void Update()
    {
        if (player == null)
            return;
        if (Time.time < nextUpdateTime)
            return;
        nextUpdateTime = Time.time + UPDATE_INTERVAL;
        
        bool isPlaying = emitter.IsPlaying();
        playing = isPlaying;
        if (isPlaying)
        {
            HandlePlayingEmitter();
        }
        else
        {
            HandleStoppedEmitter();
        }
        wasPlaying = isPlaying;
    }

    /// <summary>
    /// State from the previous check. It registers an emitter that began playing on its own and
    /// unregisters one that stopped.
    /// </summary>
    private bool wasPlaying;
    public bool playing;
    /// <summary>
    /// For a playing emitter, register it in the active pool,
    /// update its runtime, and stop it if it has been playing long enough and is too far away.
    /// </summary>
    private void HandlePlayingEmitter()
    {
        // Register emitter if it just started.
        if (!wasPlaying && activeEmitters.Add(emitter))
            totalEmittersPlaying++;
        
        // Update runtime (we use UPDATE_INTERVAL per evaluation).
        runtime += UPDATE_INTERVAL;
        
        // If the emitter has been playing longer than the threshold
        // and is too far away, stop it.
        if (runtime > RUNTIME_THRESHOLD)
        {
            // runtime grows by 0.1 per check, so this distance test begins after about 50 checks
            // of continuous play.
            float sqrDist = GetSquaredDistanceToPlayer();
            if (sqrDist > STOP_DISTANCE_SQR)
            {
                StopEmitter();
            }
        }
    }
    
    /// <summary>
    /// For a stopped emitter, check if it should be virtually activated.
    /// If it has stopped and is not in the pool, and the player is close enough
    /// and the pool has room, then start it.
    /// </summary>
    private void HandleStoppedEmitter()
    {
        // If the emitter has stopped, remove it from the pool.
        if (activeEmitters.Remove(emitter))
            totalEmittersPlaying--;
        
        // If there is room in the pool and the player is close enough, start the emitter.
        if (totalEmittersPlaying < MAX_EMITTERS)
        {
            float sqrDist = GetSquaredDistanceToPlayer();
            if (sqrDist < START_DISTANCE_SQR)
            {
                // Counted here directly. On the next check wasPlaying is still false, but the set
                // already holds this emitter, so it is not counted twice.
                emitter.Play(); // Real play happens when the camera is near.
                runtime = 0f;
                activeEmitters.Add(emitter);
                totalEmittersPlaying++;
            }
        }
    }
    
    /// <summary>
    /// Stops the emitter both at the FMOD API level and locally.
    /// </summary>
    private void StopEmitter()
    {
        emitter.EventInstance.release();
        emitter.EventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        runtime = 0f;
        if (activeEmitters.Remove(emitter))
            totalEmittersPlaying--;
    }
    
    /// <summary>
    /// Returns the squared distance from the emitter to the player.
    /// </summary>
    private float GetSquaredDistanceToPlayer()
    {
        return (transform.position - player.position).sqrMagnitude;
    }
    
    /// <summary>
    /// When the object is destroyed, stop its emitter if it is playing and remove it from the pool.
    /// </summary>
    private void OnDestroy()
    {
        if (emitter != null && emitter.IsPlaying())
        {
            emitter.Stop();
        }
        // The set is static and outlives this object, so the entry must be removed here.
        if (activeEmitters != null && activeEmitters.Remove(emitter))
            totalEmittersPlaying--;
    }
}
