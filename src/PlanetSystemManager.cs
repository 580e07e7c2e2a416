/*
 * Polls each frame until every listed PlanetReceiver reports lit and the scene's beam controller
 * reports a hit whose tags include targetTag. It then marks the puzzle solved and fires
 * OnPuzzleSolved. Start fills the planet list from the scene when the inspector list is empty and
 * removes null entries. If Start finds no beam controller, it stops early and Update never checks
 * anything. ResetPuzzle only clears the solved flag, so Update resumes checking on the next frame.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Manages the planet-mirror puzzle system, tracking all planets and
/// determining when the puzzle is complete.
/// </summary>
public class PlanetSystemManager : MonoBehaviour
{
    [Header("Setup")]
    [ReorderableList]
    [SerializeField] private List<PlanetReceiver> requiredPlanets = new List<PlanetReceiver>();
    [Tag]
    [SerializeField] private string targetTag = "Target";
    
    [Foldout("Events")]
    [Tooltip("Triggered when all required planets are lit and beam reaches the target")]
    public UnityEvent OnPuzzleSolved;
    
    [Foldout("Debug")]
    [ReadOnly, ShowNonSerializedField]
    private bool puzzleSolved = false;
    
    [Foldout("Debug")]
    [ReadOnly] private ReflectiveLightBeamController lightBeamController;
    
    [Foldout("Debug")]
    [SerializeField] private bool logPuzzleProgress = true;
    
    private void Start()
    {
        lightBeamController = FindObjectOfType<ReflectiveLightBeamController>();
        if (lightBeamController == null)
        {
            Debug.LogError("No ReflectiveLightBeamController found in the scene!");
            return;
        }
        
        // A list filled in the inspector takes precedence, and the scene is scanned only when that
        // list is empty.
        if (requiredPlanets == null || requiredPlanets.Count == 0)
        {
            requiredPlanets = new List<PlanetReceiver>();
            requiredPlanets.AddRange(FindObjectsOfType<PlanetReceiver>());
            
            if (logPuzzleProgress)
            {
                Debug.Log($"Found {requiredPlanets.Count} planets in the scene");
            }
        }
        
        // Walking backwards keeps the indices valid, because RemoveAt shifts the later items down.
        for (int i = requiredPlanets.Count - 1; i >= 0; i--)
        {
            if (requiredPlanets[i] == null)
            {
                Debug.LogWarning("Null PlanetReceiver found in requiredPlanets list. Removing it.");
                requiredPlanets.RemoveAt(i);
            }
        }
    }
    
    private void Update()
    {
        // Once the puzzle is solved no further checks run, so Update fires OnPuzzleSolved at most
        // once until ResetPuzzle is called.
        if (puzzleSolved || lightBeamController == null) return;
        
        bool allPlanetsLit = true;
        
        // Also reached when the scene scan found no planets, in which case this warning repeats
        // every frame.
        if (requiredPlanets == null || requiredPlanets.Count == 0)
        {
            Debug.LogWarning("No required planets specified for the puzzle!");
            return;
        }
        
        // Stops at the first unlit planet; with three planets and the second one unlit, the third
        // is not queried.
        foreach (PlanetReceiver planet in requiredPlanets)
        {
            if (!planet.IsLit())
            {
                allPlanetsLit = false;
                break;
            }
        }
        
        // The target check runs even when a planet is unlit, and both conditions must hold in the
        // same frame.
        bool targetHit = IsTargetHit();
        
        if (allPlanetsLit && targetHit)
        {
            PuzzleSolved();
        }
    }
    
    /// <summary>
    /// Called when the puzzle is solved
    /// </summary>
    public void PuzzleSolved()
    {
        // The flag is set before the listeners run, so a listener that calls ResetPuzzle re-arms
        // the puzzle.
        puzzleSolved = true;
        OnPuzzleSolved.Invoke();
        
        if (logPuzzleProgress)
        {
            Debug.Log("PUZZLE SOLVED! All planets are lit and beam reaches the target!");
        }
    }
    
    /// <summary>
    /// Checks if the beam has reached the target
    /// </summary>
    private bool IsTargetHit()
    {
        if (lightBeamController == null || !lightBeamController.isTargetHit) return false;
        
        // The beam counts as reaching the target when it hits one and the controller's targetTags
        // contains this manager's targetTag.
        if (lightBeamController.targetTags == null) return false;
        
        // A null entry is skipped, and the first exact, case-sensitive match returns true.
        foreach (string tag in lightBeamController.targetTags)
        {
            if (tag != null && tag == targetTag)
                return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Reset the puzzle state
    /// </summary>
    public void ResetPuzzle()
    {
        puzzleSolved = false;
    }
}
