using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Events;

/// <summary>
/// Drives a three-node river puzzle. Each frame it advances a progress and an opacity (both 0 to 1)
/// per branch and pushes them to the branch quads. It fires goalEvent once water reaches the goal
/// along 1 to 2 to 3 to goal.
/// </summary>
public class RiverFlowController : MonoBehaviour
{
    [Header("Node Switches")] [InfoBox("False = left branch; True = right branch.")]
    public bool node1Switched = false;
    public bool node2Switched = true;
    public bool node3Switched = false;
    
    [Header("Node Transforms")] [InfoBox("Interactable Branch.")]
    public Transform node1Transform;
    public Transform node2Transform;
    public Transform node3Transform;
    public Transform goalTransform;
    
    [Header("Left Branch Transforms")] [InfoBox("Non-interactable Branch.")]
    public Transform nodeATransform;
    public Transform nodeBTransform;
    public Transform nodeCTransform;
    
    [Header("Branch Quads (for Material Updates)")]
    [Tooltip("Assign the quad that uses M_RiverPuzzle for each branch.")]
    public Renderer quadOneToTwo;
    public Renderer quadOneToA;
    public Renderer quadTwoToThree;
    public Renderer quadTwoToB;
    public Renderer quadThreeToGoal;
    public Renderer quadThreeToC;
    public Renderer quadAToB;
    public Renderer quadBToC;
    
    [Header("Optional: Debug Gizmos")]
    [Tooltip("Enable to visualize the water flow.")]
    public bool showGizmos = false;
    
    [Header("Branch Flow Speeds")]
    public float oneToTwoSpeed = 0.5f;
    public float oneToASpeed = 0.5f;
    public float twoToThreeSpeed = 0.5f;
    public float twoToBSpeed = 0.5f;
    public float threeToGoalSpeed = 0.5f;
    public float threeToCSpeed = 0.5f;
    public float aToBSpeed = 0.5f;
    public float bToCSpeed = 0.5f;
    
    [Header("Progress Values (Debug)")]
    [SerializeField, ReadOnly] private float oneToTwo, oneToTwoOpacity;
    [SerializeField, ReadOnly] private float oneToA, oneToAOpacity;
    [SerializeField, ReadOnly] private float twoToThree, twoToThreeOpacity;
    [SerializeField, ReadOnly] private float twoToB, twoToBOpacity;
    [SerializeField, ReadOnly] private float threeToGoal, threeToGoalOpacity;
    [SerializeField, ReadOnly] private float threeToC, threeToCOpacity;
    [SerializeField, ReadOnly] private float aToB, aToBOpacity;
    [SerializeField, ReadOnly] private float bToC, bToCOpacity;
    
    [Header("Events")]
    public UnityEvent goalEvent;
    
    private bool isPuzzleComplete = false;
    private MaterialPropertyBlock _propBlock;
    
    private void Awake()
    {
        _propBlock = new MaterialPropertyBlock();
    }
    
    private void Update()
    {
        // This is scaled delta, so a timeScale of 0 freezes the water animation.
        float delta = Time.deltaTime;
        
        // Update segments and branch opacities
        UpdateSegment1(delta);
        // Segments run upstream first. UpdateSegment1 resets a newly activated branch to progress
        // 0 before this reads it, so a branch whose progress climbed to 1 while fading cannot open
        // node two on the frame it is switched on.
        UpdateSegment2(delta);
        UpdateSegment3(delta);
        
        // This runs after the segments, so completion uses this frame's progress.
        CheckPuzzleCompletion();
        
        // Update each quad’s material properties
        UpdateQuadMaterial(quadOneToTwo, oneToTwo, oneToTwoOpacity);
        UpdateQuadMaterial(quadOneToA, oneToA, oneToAOpacity);
        UpdateQuadMaterial(quadTwoToThree, twoToThree, twoToThreeOpacity);
        UpdateQuadMaterial(quadTwoToB, twoToB, twoToBOpacity);
        UpdateQuadMaterial(quadThreeToGoal, threeToGoal, threeToGoalOpacity);
        UpdateQuadMaterial(quadThreeToC, threeToC, threeToCOpacity);
        UpdateQuadMaterial(quadAToB, aToB, aToBOpacity);
        UpdateQuadMaterial(quadBToC, bToC, bToCOpacity);
    }
    
    private void UpdateSegment1(float delta)
    {
        if (node1Switched)
        {
            // When switched: New branch (one → two) becomes active.
            UpdateBranch(ref oneToTwo, ref oneToTwoOpacity, delta, true, oneToTwoSpeed);
            // Old branch (one → A) fades out.
            UpdateBranch(ref oneToA, ref oneToAOpacity, delta, false, oneToASpeed);
        }
        else
        {
            // Original state: one → A is active; one → two fades out.
            UpdateBranch(ref oneToA, ref oneToAOpacity, delta, true, oneToASpeed);
            UpdateBranch(ref oneToTwo, ref oneToTwoOpacity, delta, false, oneToTwoSpeed);
        }
    }
    
    private void UpdateSegment2(float delta)
    {
        // If segment one has switched.
        if (node1Switched)
        {
            // In the switched branch, the left branch (A → B) fades out.
            UpdateBranch(ref aToB, ref aToBOpacity, delta, false, aToBSpeed);
            // Node two's branches wait until water has fully reached node two; until then both
            // fade out.
            if (oneToTwo >= 1f)
            {
                if (node2Switched)
                {
                    // New branch (two → three) becomes active.
                    UpdateBranch(ref twoToThree, ref twoToThreeOpacity, delta, true, twoToThreeSpeed);
                    UpdateBranch(ref twoToB, ref twoToBOpacity, delta, false, twoToBSpeed);
                }
                else
                {
                    // New branch (two → B) becomes active; old branch (two → three) fades out.
                    UpdateBranch(ref twoToB, ref twoToBOpacity, delta, true, twoToBSpeed);
                    UpdateBranch(ref twoToThree, ref twoToThreeOpacity, delta, false, twoToThreeSpeed);
                }
            }
            else
            {
                UpdateBranch(ref twoToThree, ref twoToThreeOpacity, delta, false, twoToThreeSpeed);
                UpdateBranch(ref twoToB, ref twoToBOpacity, delta, false, twoToBSpeed);
            }
        }
        else
        {
            // In the original branch, water flows from node A to node B.
            if (oneToA >= 1f)
            {
                UpdateBranch(ref aToB, ref aToBOpacity, delta, true, aToBSpeed);
            }
            else
            {
                UpdateBranch(ref aToB, ref aToBOpacity, delta, false, aToBSpeed);
            }
            UpdateBranch(ref twoToThree, ref twoToThreeOpacity, delta, false, twoToThreeSpeed);
            UpdateBranch(ref twoToB, ref twoToBOpacity, delta, false, twoToBSpeed);
        }
    }
    private void UpdateSegment3(float delta)
    {
        // When both segment one and two have switched.
        if (node1Switched && node2Switched)
        {
            // In the switched branch, the left branch (B → C) fades out.
            UpdateBranch(ref bToC, ref bToCOpacity, delta, false, bToCSpeed);

            // Same gate at node three: nothing past it shows until two to three is complete.
            if (twoToThree >= 1f && twoToThreeOpacity >= 1f)
            {
                if (node3Switched)
                {
                    // New branch (three → goal) becomes active.
                    UpdateBranch(ref threeToGoal, ref threeToGoalOpacity, delta, true, threeToGoalSpeed);
                    UpdateBranch(ref threeToC, ref threeToCOpacity, delta, false, threeToCSpeed);
                }
                else
                {
                    // New branch (three → C) becomes active; old branch (three → goal) fades out.
                    UpdateBranch(ref threeToC, ref threeToCOpacity, delta, true, threeToCSpeed);
                    UpdateBranch(ref threeToGoal, ref threeToGoalOpacity, delta, false, threeToGoalSpeed);
                }
            }
            else
            {
                // Fade both branches if the water from segment two hasn’t reached node three.
                UpdateBranch(ref threeToGoal, ref threeToGoalOpacity, delta, false, threeToGoalSpeed);
                UpdateBranch(ref threeToC, ref threeToCOpacity, delta, false, threeToCSpeed);
            }
        }
        else if (node1Switched && !node2Switched)
        {
            // In this configuration, water from B flows to the already switched branch.
            if (twoToB >= 1f && twoToBOpacity >= 1f)
            {
                // With node two pointing to B, water reaches C through two to B, so that branch
                // gates B to C here instead of A to B.
                UpdateBranch(ref bToC, ref bToCOpacity, delta, true, bToCSpeed);
            }
            else
            {
                UpdateBranch(ref bToC, ref bToCOpacity, delta, false, bToCSpeed);
            }
            UpdateBranch(ref threeToGoal, ref threeToGoalOpacity, delta, false, threeToGoalSpeed);
            UpdateBranch(ref threeToC, ref threeToCOpacity, delta, false, threeToCSpeed);
        }
        else
        {
            // BRANCH 3: When node one is not switched, water flows from B to C.
            if (aToB >= 1f && aToBOpacity >= 1f)
            {
                UpdateBranch(ref bToC, ref bToCOpacity, delta, true, bToCSpeed);
            }
            else
            {
                UpdateBranch(ref bToC, ref bToCOpacity, delta, false, bToCSpeed);
            }
            // Fade the alternate outputs.
            UpdateBranch(ref threeToGoal, ref threeToGoalOpacity, delta, false, threeToGoalSpeed);
            UpdateBranch(ref threeToC, ref threeToCOpacity, delta, false, threeToCSpeed);
        }
    }
    
    private void CheckPuzzleCompletion()
    {
        // Goal is reached when:
        // All three nodes are switched
        // oneToTwo has reached its endpoint (water at node two)
        // twoToThree has reached its endpoint (water at node three)
        // threeToGoal has reached its endpoint (water at the goal node)
        if (node1Switched && node2Switched && node3Switched &&
            oneToTwo >= 1f && twoToThree >= 1f && threeToGoal >= 1f && !isPuzzleComplete)
        {
            // This flag is never reset, so goalEvent fires at most once per component even if
            // nodes are toggled afterwards.
            isPuzzleComplete = true;
            PuzzleComplete();
        }
    }
    
    // Helper functions
    
    /// <summary>
    /// Updates a branch's progress and opacity.
    /// When active, a faded branch restarts and animates from one endpoint to the other while becoming fully visible.
    /// When inactive (or fading out), the branch keeps progressing but gradually fades to invisible.
    /// </summary>
    private void UpdateBranch(ref float progress, ref float opacity, float delta, bool active, float speed)
    {
        // At speed 0.5 and 60 fps each frame adds about 0.0083, so a branch fills in 2 seconds. A
        // fading branch also reaches opacity 0 in 2 seconds because the fade uses the same speed.
        // A speed of 0 leaves the branch frozen.
        if (active)
        {
            // Any opacity below 1 means the branch was fading or hidden, so reactivating restarts
            // its flow from the source end instead of resuming. Once back at 1 it stays there, and
            // later active frames only advance progress.
            if (opacity < 1f)
            {
                // Restart animation and set to fully visible
                progress = 0f;
                opacity = 1f;
            }
            
            // Continue progressing toward the endpoint
            progress = Mathf.Min(progress + speed * delta, 1f);
        }
        else
        {
            // When inactive, keep progressing while fading out
            progress = Mathf.Min(progress + speed * delta, 1f);
            // Progress keeps clamping to 1 while fading, so an inactive branch can read as
            // complete. The downstream gates rely on the restart in the active path.
            opacity = Mathf.Max(opacity - speed * delta, 0f);
        }
    }
    
    /// <summary>
    /// Updates a quad’s material properties by pushing the current branch progress and opacity to the shader.
    /// This allows independent control of each branch.
    /// </summary>
    private void UpdateQuadMaterial(Renderer quad, float progress, float opacity)
    {
        // Unassigned quads are skipped, so a branch may run without a renderer.
        if (quad != null)
        {
            // Reading the renderer's current block first keeps any other per-renderer overrides.
            // One shared block serves all quads because each call refills it.
            quad.GetPropertyBlock(_propBlock);
            // These names must match the properties in the river shader.
            _propBlock.SetFloat("_RiverProgress", progress);
            _propBlock.SetFloat("_RiverOpacity", opacity);
            quad.SetPropertyBlock(_propBlock);
        }
    }
    
    /// <summary>
    /// Toggles a node’s switch. Use this (for example from an interaction) to update the branch from that node.
    /// </summary>
    public void ToggleNode(int nodeNumber)
    {
        // Toggling only flips the flag, and the next Update reacts to it. Numbers other than 1 to
        // 3 only log a warning.
        switch (nodeNumber)
        {
            case 1:
                node1Switched = !node1Switched;
                Debug.Log("1 switched: " + node1Switched);
                break;
            case 2:
                node2Switched = !node2Switched;
                Debug.Log("2 switched: " + node2Switched);
                break;
            case 3:
                node3Switched = !node3Switched;
                Debug.Log("3 switched: " + node3Switched);
                break;
            default:
                Debug.LogWarning("Invalid node number: " + nodeNumber);
                break;
        }
    }
    
    private void PuzzleComplete()
    {
        Debug.Log("Puzzle Completed: The river reached the Goal!");
        goalEvent?.Invoke();
    }
    
    // -----------------------------
    // Optional: Debug Gizmos
    // -----------------------------
    private void OnDrawGizmos()
    {
        if (!showGizmos)
            return;
        
        Gizmos.color = Color.blue;
        if (node1Transform && node2Transform)
        {
            Vector3 start = node1Transform.position;
            Vector3 end = node2Transform.position;
            // Each gizmo line is drawn only up to the branch's current progress along the straight
            // line between its nodes.
            Gizmos.DrawLine(start, Vector3.Lerp(start, end, oneToTwo));
        }
    

        Gizmos.color = Color.red;

        if (node1Transform && nodeATransform)
        {
            Vector3 start = node1Transform.position;
            Vector3 end = nodeATransform.position;
            Gizmos.DrawLine(start, Vector3.Lerp(start, end, oneToA));
        }
        
        
        Gizmos.color = Color.blue;
        if (node2Transform && node3Transform)
        {
            Vector3 start = node2Transform.position;
            Vector3 end = node3Transform.position;
            Gizmos.DrawLine(start, Vector3.Lerp(start, end, twoToThree));
        }

        Gizmos.color = Color.magenta;
        if (node2Transform && nodeBTransform)
        {
            Vector3 start = node2Transform.position;
            Vector3 end = nodeBTransform.position;
            Gizmos.DrawLine(start, Vector3.Lerp(start, end, twoToB));
        }

        Gizmos.color = Color.blue;
        if (node3Transform && goalTransform)
        {
            Vector3 start = node3Transform.position;
            Vector3 end = goalTransform.position;
            Gizmos.DrawLine(start, Vector3.Lerp(start, end, threeToGoal));
        }

        Gizmos.color = Color.magenta;
        if (node3Transform && nodeCTransform)
        {
            Vector3 start = node3Transform.position;
            Vector3 end = nodeCTransform.position;
            Gizmos.DrawLine(start, Vector3.Lerp(start, end, threeToC));
        }
        
        Gizmos.color = Color.red;
        if (nodeATransform && nodeBTransform)
        {
            Vector3 start = nodeATransform.position;
            Vector3 end = nodeBTransform.position;
            Gizmos.DrawLine(start, Vector3.Lerp(start, end, aToB));
        }

        Gizmos.color = Color.red;
        if (nodeBTransform && nodeCTransform)
        {
            Vector3 start = nodeBTransform.position;
            Vector3 end = nodeCTransform.position;
            Gizmos.DrawLine(start, Vector3.Lerp(start, end, bToC));
        }
    }
}
