/*
 * A trigger volume that, on a Player entering while isActive is set, sends the player down one of
 * three paths through RespawnManager. Trigger first fires OnDeath. It then clears PlayerSpeed
 * adjusters unless SetCurrentZone is on. Finally it picks a path: SetCurrentZone only records
 * saveState as the current zone, RespawnAtCurrentZone respawns at the zone already held by the
 * manager, and otherwise the player respawns at saveState. TriggerOnce limits an instance to a
 * single firing.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
public class RespawnTrigger : MonoBehaviour
{
    /// <summary>
    /// Both properties drive the ShowIf attributes below. Their settings appear only when their
    /// toggle is on and SetCurrentZone is off, because the set-zone path never reads them.
    /// </summary>
    bool mushroomEffectHider { get { return useMushroomEffect && !SetCurrentZone; } }
    bool fadeoutHide { get { return hasFadeOut && !SetCurrentZone; } }
    [DisableIf("RespawnAtCurrentZone"), ReadOnly]
    [SerializeField] SpawnZone oldZone;
    [DisableIf("RespawnAtCurrentZone")][SerializeField] SaveStateType saveState;
    /// <summary>
    /// When set, saveState is not passed to RespawnManager.
    /// </summary>
    [Header("The bool will override zone to the player's current respawn zone")][SerializeField][DisableIf("SetCurrentZone")] bool RespawnAtCurrentZone;

    [Header("This bool will override so it only sets the player's current zone to zone")]
    [SerializeField] bool SetCurrentZone;
    [SerializeField] bool TriggerOnce;
    [SerializeField][HideIf("SetCurrentZone")] bool hasFadeOut;
    
    [SerializeField][ShowIf("fadeoutHide")] float fadeoutTime = 1;
    [SerializeField][HideIf("SetCurrentZone")] bool hasWakeUp = true;

    /// <summary>
    /// A null value is passed straight through to RespawnManager.RespawnEffect.
    /// </summary>
    [InfoBox("Leave this as null if you want the savepoint respawn pos")][SerializeField][HideIf("SetCurrentZone")] Transform customRespawnPoint; //if null, use savepoint respawn pos
    [Space][Header("Mushroom Effect")][SerializeField][HideIf("SetCurrentZone")] bool useMushroomEffect;
    [ShowIf("mushroomEffectHider")]
    [SerializeField] float mushroomDuration;
    [ShowIf("mushroomEffectHider")][SerializeField] float mushroomDecay;
    [ShowIf("mushroomEffectHider")][SerializeField] float mushroomTimeBefore;
    [ShowIf("mushroomEffectHider")][SerializeField] float mushroomTimeAfter;

 [Space,Header("Death Event")][SerializeField] UnityEvent OnDeath;
    bool hasTriggered = false;
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && isActive)
        {
            Trigger();
        }
    }
    public void Trigger()
    {
        if (TriggerOnce && hasTriggered) return;
        // The flag is raised before OnDeath runs, so a call to Trigger made from inside that event
        // also returns early.
        if (TriggerOnce) hasTriggered = true;
        OnDeath.Invoke();
        // Adjusters are cleared only on the two respawn paths, not when merely setting the zone.
        if (clearPlayerMovespeedOnRespawn && !SetCurrentZone) PlayerSpeed.ClearAllAdjusters(); 
        if (SetCurrentZone)
        {

            RespawnManager.Instance.SetCurrentZone(saveState);
        }
        else
        {
            if (RespawnAtCurrentZone)
            {
                RespawnManager.Instance.RespawnEffect(hasFadeOut,fadeoutTime,useMushroomEffect,mushroomDuration,mushroomTimeBefore,mushroomTimeAfter,mushroomDecay,hasWakeUp,customRespawnPoint);
            }
            else //if not respawning at current zone, respawn at target zone (for example if player dies in R2 when they are in R3)
            {
                RespawnManager.Instance.RespawnEffect(saveState, hasFadeOut,fadeoutTime,useMushroomEffect,mushroomDuration,mushroomTimeBefore,mushroomTimeAfter,mushroomDecay, hasWakeUp, customRespawnPoint);
            }
        }
    }
    /// <summary>
    /// Only OnTriggerEnter checks this flag, so calling Trigger directly still fires.
    /// </summary>
    [SerializeField] public bool isActive = true;
    [SerializeField] bool clearPlayerMovespeedOnRespawn = true;
}
