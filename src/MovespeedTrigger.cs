/*
 * Applies, changes or removes named speed adjusters on PlayerSpeed when a Player-tagged collider
 * (and, if enabled, a MainCamera-tagged one) enters this trigger; only Zone triggers also react on
 * exit. OnTriggerEnter and ForceEnter dispatch on triggerType to the Enter methods, and zone exits
 * go through ExitZone. Lerped changes run through StartLerp into the LerpLogic coroutine and are
 * tracked in static dictionaries keyed by speed source, so every trigger sharing a source shares
 * one running lerp, and starting a new one stops the old one. Occupied zones register in a static
 * per-source set, so leaving one zone while another on the same source is still occupied reapplies
 * the remaining zone's multiplier instead of resetting. OnDestroy and the static cleanup methods
 * remove this shared state.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using Unity.VisualScripting;
using UnityEngine;

public class MovespeedTrigger : MonoBehaviour
{
    private enum MoveSpeedTriggerType {Zone, Permanent, Adjust, Remove, Clear}

    [InfoBox("Zone: Adjust speed when inside trigger, reset when exiting trigger" +
             "\nPermanent: Adds speed on entering trigger" +
             "\nAdjust: Adjusts speed on entering trigger" +
             "\nRemove: Remove a added speedadjuster" +
             "\nClear: Removes all movespeed adjusters")]
    [BoxGroup("General")]
    [SerializeField] private MoveSpeedTriggerType triggerType;
    [BoxGroup("General")]
    [HideIf(nameof(isClear))]
    [SpeedAdjuster]
    [SerializeField] private string speedSource;
    [BoxGroup("General")]
    [HideIf(nameof(hideSpeed))]
    [SerializeField] private float speedMultiplier = 1;
    [BoxGroup("General")]
    [HideIf(nameof(isClear))]
    [SerializeField] private bool lerp;
    [BoxGroup("General")]
    [ShowIf(nameof(lerp))]
    [MinValue(0)]
    [SerializeField] private float duration;
    [BoxGroup("General")]
    [ShowIf(nameof(lerp))]
    [MinValue(0)]
    [SerializeField] private bool hasExitDuration;
    [BoxGroup("General")]
    [ShowIf(nameof(hasExitDuration))]
    [MinValue(0)]
    [SerializeField] private float exitDuration;
    [BoxGroup("General")]
    [HideIf(nameof(isZone))]
    [SerializeField] private bool activateOnce;
    /// <summary>
    /// Set only in OnTriggerEnter and checked only there, so ForceEnter still fires after a
    /// one-shot trigger is spent; Zone triggers skip the check.
    /// </summary>
    private bool hasTriggered;
    [SerializeField] private bool AlsoCheckCamera;
    [BoxGroup("Editor")]
    [SerializeField] private bool autoRename = true;
    
    // Coroutine tracking is static so lerps on the same speed source are shared across triggers
    private static Dictionary<string, Coroutine> activeLerps = new Dictionary<string, Coroutine>();
    /// <summary>
    /// Records which trigger started the running lerp for each source, because StopCoroutine has to
    /// be called on the component that started the coroutine.
    /// </summary>
    private static Dictionary<string, MovespeedTrigger> lerpOwners = new Dictionary<string, MovespeedTrigger>();
    /// <summary>
    /// Per-instance flag meaning this zone is currently occupied; it guards ExitZone and the
    /// handover in OnDestroy.
    /// </summary>
    private bool isZoneActive = false;
    
    /// <summary>
    /// Per source, the set of Zone triggers that are currently occupied, shared by all instances.
    /// </summary>
    private static Dictionary<string, HashSet<MovespeedTrigger>> triggersInZone = new Dictionary<string, HashSet<MovespeedTrigger>>();

    // Helper to check if this specific trigger's speed source is currently lerping
    private bool isLerping => activeLerps.ContainsKey(speedSource) && activeLerps[speedSource] != null;
    
    #region properties
    private bool isZone => triggerType == MoveSpeedTriggerType.Zone;
    private bool isPermanent => triggerType == MoveSpeedTriggerType.Permanent;
    private bool isAdjust => triggerType == MoveSpeedTriggerType.Adjust;
    private bool isRemove => triggerType == MoveSpeedTriggerType.Remove;
    private bool isClear => triggerType == MoveSpeedTriggerType.Clear;

    private bool hideSpeed => isClear || isRemove;
    #endregion

    /// <summary>
    /// Editor-side setup: names the object after its source, multiplier and type, and makes its
    /// collider a trigger.
    /// </summary>
    private void OnValidate()
    {
        // A null scene name means the object is not in a loaded scene (for example a prefab
        // asset), so it is left unchanged.
        if (!autoRename || gameObject.scene.name == null)
            return;

        if (triggerType == MoveSpeedTriggerType.Clear)
            name = $"SPEED [CLEAR ALL]";
        else
            name = $"SPEED [{speedSource}] ({speedMultiplier})-{triggerType}";
        
        // Without isTrigger the collider would block the player and OnTriggerEnter/OnTriggerExit
        // would never run.
        if (GetComponent<Collider>() != null)
            GetComponent<Collider>().isTrigger = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        bool playerTrigger = other.CompareTag("Player");

        bool cameraTrigger = false;
        if (AlsoCheckCamera && other.CompareTag("MainCamera"))
            cameraTrigger = true;
        
        if (playerTrigger == false && cameraTrigger == false)
            return;

        // Zones must fire on every entry so that each exit has a matching enter; other types stop
        // after their first activation when activateOnce is on.
        if (triggerType != MoveSpeedTriggerType.Zone && hasTriggered == true)
        {
            return;
        }

        // Marked spent before dispatch, so an Adjust trigger that finds no adjuster is still used
        // up.
        if (activateOnce == true)
            hasTriggered = true;

        switch (triggerType)
        {
            case MoveSpeedTriggerType.Zone:
                EnterZone();
                break;
            case MoveSpeedTriggerType.Permanent:
                EnterPermanent();
                break;
            case MoveSpeedTriggerType.Adjust:
                EnterAdjust();
                break;
            case MoveSpeedTriggerType.Remove:
                EnterRemove();
                break;
            case MoveSpeedTriggerType.Clear:
                EnterClear();
                break;
            default:
                Debug.LogWarning("Switch case didn't exit properly");
                break;
        }
    }
    
    /// <summary>
    /// When an occupied zone is destroyed, it hands its source over to another occupied zone if one
    /// remains, or removes its own effect otherwise.
    /// </summary>
    private void OnDestroy()
    {
        if (isZone && isZoneActive)
        {
            isZoneActive = false;
            
            if (triggersInZone.ContainsKey(speedSource))
            {
                triggersInZone[speedSource].Remove(this);
                
                if (triggersInZone[speedSource].Count > 0)
                {
                    // Find another active trigger
                    MovespeedTrigger otherTrigger = null;
                    // HashSet order is unspecified, so which remaining zone supplies the value is
                    // arbitrary.
                    foreach (var trigger in triggersInZone[speedSource])
                    {
                        otherTrigger = trigger;
                        break;
                    }
                    
                    if (otherTrigger != null)
                    {
                        if (otherTrigger.lerp)
                        {
                            // skipAdd is set because the adjuster already exists for the source.
                            otherTrigger.StartLerp(false, otherTrigger.speedMultiplier, skipAdd: true);
                        }
                        else
                        {
                            PlayerSpeed.SetAdjusterValue(speedSource,otherTrigger.speedMultiplier);
                        }
                    }
                }
                else
                {
                    triggersInZone.Remove(speedSource);

                    // A lerped zone clears at once instead of lerping back to 1, since the
                    // coroutine would stop with this component.
                    if (lerp)
                    {
                        StopCurrentLerp();
                        PlayerSpeed.ClearAdjuster(speedSource);
                    }
                    else if (PlayerSpeed.GetAdjusterCount(speedSource) > 1)
                    {
                        PlayerSpeed.RemoveAdjuster(speedSource);
                    }
                    else
                    {
                        PlayerSpeed.ClearAdjuster(speedSource);
                    }
                }
            }
        }
        
        // Runs for every trigger type, so a destroyed trigger that owns a running lerp also ends
        // it.
        CleanupStaticReferences();
    }

    /// <summary>
    /// Drops this instance from the zone set; if it owns the source's lerp, stops it and clears the
    /// adjuster, so it is not left at an intermediate value when the coroutine dies with this
    /// component.
    /// </summary>
    private void CleanupStaticReferences()
    {
        if (triggersInZone.ContainsKey(speedSource))
        {
            triggersInZone[speedSource].Remove(this);
            
            if (triggersInZone[speedSource].Count == 0)
                triggersInZone.Remove(speedSource);
        }
        
        if (lerpOwners.ContainsKey(speedSource) && lerpOwners[speedSource] == this)
        {
            if (activeLerps.ContainsKey(speedSource) && activeLerps[speedSource] != null)
                StopCoroutine(activeLerps[speedSource]);
            
            activeLerps.Remove(speedSource);
            lerpOwners.Remove(speedSource);
            PlayerSpeed.ClearAdjuster(speedSource);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        bool playerTrigger = other.CompareTag("Player");
        
        bool cameraTrigger = false;
        if (AlsoCheckCamera && other.CompareTag("MainCamera"))
            cameraTrigger = true;
        
        if (playerTrigger == false && cameraTrigger == false)
            return;

        // The isZoneActive check ignores exits with no matching enter, such as a second tagged
        // collider leaving, which would otherwise log the ExitZone warning.
        if (triggerType == MoveSpeedTriggerType.Zone && isZoneActive == true)
        {
            ExitZone();
        }
    }
    
    /// <summary>
    /// Runs the zone's exit logic without a collider exit, for example when the player is moved out
    /// of a zone some other way.
    /// </summary>
    public void ForceExitZone()
    {
        if (triggerType == MoveSpeedTriggerType.Zone)
        {
            if (isZoneActive)
                ExitZone();
        }
        else
        {
            Debug.LogError("called force exit zone on a non-zone speed trigger: " + this.name);
        }
    }

    /// <summary>
    /// Stops each tracked lerp on its owner, then empties all shared tables and every adjuster.
    /// Per-instance isZoneActive flags are not reset, so an occupied zone still runs ExitZone on
    /// its next exit.
    /// </summary>
    public static void ClearAllZones()
    {
        foreach (var kvp in new Dictionary<string, Coroutine>(activeLerps))
        {
            if (kvp.Value != null && lerpOwners.ContainsKey(kvp.Key))
            {
                lerpOwners[kvp.Key].StopCoroutine(kvp.Value);
            }
        }
        
        activeLerps.Clear();
        lerpOwners.Clear();
        triggersInZone.Clear();
        PlayerSpeed.ClearAllAdjusters();
        
        Debug.Log("Cleared all movespeed zones and adjusters");
    }

    /// <summary>
    /// Same cleanup for a single source; the adjuster is cleared even when no lerp was tracked.
    /// </summary>
    public static void ForceCleanupSpeedSource(string speedSourceName)
    {
        if (activeLerps.ContainsKey(speedSourceName) && activeLerps[speedSourceName] != null)
        {
            if (lerpOwners.ContainsKey(speedSourceName))
            {
                lerpOwners[speedSourceName].StopCoroutine(activeLerps[speedSourceName]);
            }
            activeLerps.Remove(speedSourceName);
            lerpOwners.Remove(speedSourceName);
        }
        
        if (triggersInZone.ContainsKey(speedSourceName))
        {
            triggersInZone.Remove(speedSourceName);
        }
        
        PlayerSpeed.ClearAdjuster(speedSourceName);
        
        Debug.Log($"Force cleaned up speed source: {speedSourceName}");
    }

    /// <summary>
    /// Moves the adjuster from its current value to targetSpeed over a time scaled by the size of
    /// the change. Example: speedMultiplier 2 and duration 1; entering from 1 gives a difference of
    /// 1 and takes 1 s; exiting at 1.5 back to 1 gives a difference of 0.5 and takes 0.5 s.
    /// </summary>
    private IEnumerator LerpLogic(bool exit = false, float targetSpeed = 1f, float overrideDuration = -1f)
    {
        float startSpeed = 1f;
        float timeElapsed = 0f;
        float targetDuration = overrideDuration >= 0 ? overrideDuration : duration;

        // A missing adjuster is added at 1 (neutral), so the lerp starts from no effect.
        if (!PlayerSpeed.HasAdjuster(speedSource))
        {
            PlayerSpeed.AddAdjuster(speedSource, 1f);
        }
        else
        {
            startSpeed = PlayerSpeed.GetAdjusterValue(speedSource);
        }

        // No change is needed, so the value is set, the adjuster is cleared on exit, and the
        // coroutine ends before its first yield.
        if (Mathf.Approximately(startSpeed, targetSpeed))
        {
            PlayerSpeed.SetAdjusterValue(speedSource, targetSpeed);
            if (exit)
                PlayerSpeed.ClearAdjuster(speedSource);
            CleanupLerpTracking();
            yield break;
        }

        float speedDifference = Mathf.Abs(targetSpeed - startSpeed);
        float maxPossibleDifference = Mathf.Abs(speedMultiplier - 1f); // What the full lerp from 1 would be
        float dynamicDuration = targetDuration;
        // With speedMultiplier 1 there is no reference distance, so the unscaled duration is used.
        if (maxPossibleDifference > 0.01f) // avoid divide by zero if speedMultiplier == 1
        {
            dynamicDuration = targetDuration * (speedDifference / maxPossibleDifference);
        }

        // Keeps the division below from dividing by zero and ensures at least one frame runs.
        dynamicDuration = Mathf.Max(dynamicDuration, 0.01f); // Prevent 0 or negative durations

        while (timeElapsed < dynamicDuration)
        {
            timeElapsed += Time.deltaTime;
            // t can go above 1 on the last frame; Mathf.Lerp clamps it, so the value never
            // overshoots the target.
            float t = timeElapsed / dynamicDuration;
            PlayerSpeed.SetAdjusterValue(speedSource, Mathf.Lerp(startSpeed, targetSpeed, t));
            yield return null;
        }

        // Sets the exact target in case the last frame's t did not reach it.
        PlayerSpeed.SetAdjusterValue(speedSource, targetSpeed);

        // An exit lerp ends at 1 and then removes the source entirely.
        if (exit)
            PlayerSpeed.ClearAdjuster(speedSource);

        CleanupLerpTracking();
    }
    
    /// <summary>
    /// Clears the source's lerp tracking no matter who owns it, and drops an empty zone set.
    /// </summary>
    private void CleanupLerpTracking()
    {
        if (activeLerps.ContainsKey(speedSource))
        {
            activeLerps.Remove(speedSource);
        }
        if (lerpOwners.ContainsKey(speedSource))
        {
            lerpOwners.Remove(speedSource);
        }
        if (triggersInZone.ContainsKey(speedSource) && triggersInZone[speedSource].Count == 0)
        {
            triggersInZone.Remove(speedSource);
        }
    }

    /// <summary>
    /// Only one coroutine writes a source at a time: any running lerp on the source is stopped
    /// first, even if another trigger owns it.
    /// </summary>
    private void StartLerp(bool exitLerp, float targetSpeed, bool skipAdd = false, float overrideDuration = -1)
    {
        StopCurrentLerp();
        
        if (!PlayerSpeed.HasAdjuster(speedSource) && !skipAdd)
            PlayerSpeed.AddAdjuster(speedSource, 1);

        // The owner is recorded before starting, so CleanupLerpTracking can find it if LerpLogic
        // finishes at once.
        lerpOwners[speedSource] = this;
        // StartCoroutine runs LerpLogic up to its first yield before returning, so a lerp with
        // nothing to change has already removed its tracking by the next line.
        Coroutine lerpCoroutine = StartCoroutine(LerpLogic(exitLerp, targetSpeed, overrideDuration));
        
        // Track with static dictionaries, unless the lerp already finished and cleaned up
        if (lerpOwners.ContainsKey(speedSource) && lerpOwners[speedSource] == this)
            activeLerps[speedSource] = lerpCoroutine;
    }
    
    /// <summary>
    /// Lerps to this trigger's own speedMultiplier.
    /// </summary>
    private void StartLerp(bool exitLerp = false, bool skipAdd = false, float overrideDuration = -1)
    {
        StartLerp(exitLerp, speedMultiplier, skipAdd, overrideDuration);
    }
    
    private void StopCurrentLerp()
    {
        if (activeLerps.ContainsKey(speedSource) && activeLerps[speedSource] != null)
        {
            if (lerpOwners.ContainsKey(speedSource))
            {
                lerpOwners[speedSource].StopCoroutine(activeLerps[speedSource]);
            }
            activeLerps.Remove(speedSource);
            lerpOwners.Remove(speedSource);
        }
    }

    /// <summary>
    /// Applies the entry effect without a collider and ignores activateOnce; Zone is refused
    /// because it would have no matching exit.
    /// </summary>
    public void ForceEnter()
    {
        switch (triggerType)
        {
            case MoveSpeedTriggerType.Zone:
                Debug.LogWarning("You can't forceenter a movespeedtrigger with type Zone");
                break;
            case MoveSpeedTriggerType.Permanent:
                EnterPermanent();
                break;
            case MoveSpeedTriggerType.Adjust:
                EnterAdjust();
                break;
            case MoveSpeedTriggerType.Remove:
                EnterRemove();
                break;
            case MoveSpeedTriggerType.Clear:
                EnterClear();
                break;
            default:
                Debug.LogWarning("Switch case didn't exit properly");
                break;
        }
    }
    
    private void EnterZone()
    {
        isZoneActive = true;
        if (!triggersInZone.ContainsKey(speedSource))
            triggersInZone[speedSource] = new HashSet<MovespeedTrigger>();
    
        // Being a HashSet, entering the same zone twice does not register it twice.
        triggersInZone[speedSource].Add(this);
    
        if (lerp)
        {
            StartLerp();
        }
        else
        {
            // Sets an absolute value, so among overlapping zones on one source the one entered
            // last decides the speed.
            if (!PlayerSpeed.HasAdjuster(speedSource))
                PlayerSpeed.AddAdjuster(speedSource, speedMultiplier);
            else
                PlayerSpeed.SetAdjusterValue(speedSource, speedMultiplier);
        }
    }

    /// <summary>
    /// If other zones on the source are still occupied, hands the value to one of them and leaves
    /// the adjuster in place; otherwise it undoes this zone's effect, lerping back to 1 when lerp
    /// is on.
    /// </summary>
    private void ExitZone()
    {
        if (!isZoneActive)
        {
            Debug.LogWarning($"ExitZone called on inactive zone: {name}");
            return;
        }
        isZoneActive = false;
    
        if (triggersInZone.ContainsKey(speedSource))
        {
            triggersInZone[speedSource].Remove(this);
            if (triggersInZone[speedSource].Count > 0)
            {
                // Find another active trigger
                MovespeedTrigger otherTrigger = null;
                foreach (var trigger in triggersInZone[speedSource])
                {
                    otherTrigger = trigger;
                    break;
                }
            
                if (otherTrigger != null)
                {
                    if (lerp)
                    {
                        otherTrigger.StartLerp(false, otherTrigger.speedMultiplier, skipAdd: true);
                    }
                    else
                    {
                        PlayerSpeed.SetAdjusterValue(speedSource, otherTrigger.speedMultiplier);
                    }
                }
                return;
            }
            else if (triggersInZone[speedSource].Count == 0)
            {
                triggersInZone.Remove(speedSource);
            }
        }
    
        if (lerp)
        {
            if (PlayerSpeed.GetAdjusterCount(speedSource) > 1)
            {
                PlayerSpeed.RemoveAdjuster(speedSource);
            }
            else
            {
                StopCurrentLerp();
                // The value is read after stopping any lerp, so a half-finished entry lerp is
                // reversed from where it stopped. Example: at 2 with exitDuration 0.5, the lerp
                // back to 1 takes 0.5 s.
                float targetSpeed = PlayerSpeed.HasAdjuster(speedSource) ? PlayerSpeed.GetAdjusterValue(speedSource) : 1f;
                if (!Mathf.Approximately(targetSpeed, 1f))
                    StartLerp(true, 1f, skipAdd: true, hasExitDuration ? exitDuration : duration);
                else
                    PlayerSpeed.ClearAdjuster(speedSource);
            }
        }
        else
        {
            if (PlayerSpeed.GetAdjusterCount(speedSource) > 1)
                PlayerSpeed.RemoveAdjuster(speedSource);
            else
                PlayerSpeed.ClearAdjuster(speedSource);
        }
    }
    
    /// <summary>
    /// Has no exit handling; the value stays until a Remove or Clear trigger changes it.
    /// </summary>
    private void EnterPermanent()
    {
        if (lerp == false)
        {
            if (!PlayerSpeed.HasAdjuster(speedSource))
                PlayerSpeed.AddAdjuster(speedSource, speedMultiplier);
            else
                PlayerSpeed.SetAdjusterValue(speedSource, speedMultiplier);
            return;
        }

        if (!PlayerSpeed.HasAdjuster(speedSource))
            PlayerSpeed.AddAdjuster(speedSource, 1);
        
        StartLerp();
    }

    /// <summary>
    /// Changes only an existing adjuster; if the source is absent nothing happens.
    /// </summary>
    private void EnterAdjust()
    {
        if (!PlayerSpeed.HasAdjuster(speedSource))
        {
            return;
        }

        if (lerp)
        {
            // This matches the bool overload: exitLerp is false, skipAdd is true, and the target
            // is speedMultiplier.
            StartLerp(false, true);
        }
        else
        {
            PlayerSpeed.SetAdjusterValue(speedSource, speedMultiplier);
        }
    }
    
    /// <summary>
    /// With lerp on, the value goes to 1 and the whole source is cleared; without lerp,
    /// PlayerSpeed.RemoveAdjuster is called once.
    /// </summary>
    private void EnterRemove()
    {
        if (!PlayerSpeed.HasAdjuster(speedSource))
            return;

        if (lerp)
        {
            StartLerp(true, 1f, skipAdd: true);
        }
        else
        {
            PlayerSpeed.RemoveAdjuster(speedSource);
        }
    }

    /// <summary>
    /// Does the same as ClearAllZones, without the log message.
    /// </summary>
    private void EnterClear()
    {
        foreach (var kvp in new Dictionary<string, Coroutine>(activeLerps))
        {
            if (kvp.Value != null && lerpOwners.ContainsKey(kvp.Key))
            {
                lerpOwners[kvp.Key].StopCoroutine(kvp.Value);
            }
        }
        
        activeLerps.Clear();
        lerpOwners.Clear();
        triggersInZone.Clear();
        PlayerSpeed.ClearAllAdjusters();
    }
}
