/*
 * Builds a helical Bézier spline on this object's SplineContainer and rebuilds it when the
 * component awakes, is enabled, is reset, or has its settings changed in the editor.
 * GenerateSpiral places turns × pointsPerTurn evenly spaced knots around the Y axis, rising
 * linearly to the full height. Each knot's radius and tangent length can be tapered along the
 * spiral, and each knot gets symmetric tangents along the helix direction. The container's spline
 * list is replaced with the single new spline each time.
 */
using UnityEngine;
using UnityEngine.Splines;
using Unity.Mathematics;

[ExecuteInEditMode]
[AddComponentMenu("Splines/Spiral Spline Generator")]
public class SpiralSplineGenerator : MonoBehaviour
{
    [Tooltip("Whether the spiral should connect back to the start")]
    public bool closedSpline = false;

    [Tooltip("Radius of the spiral")]
    public float radius = 1f;
    [Tooltip("Height of the entire spiral")]
    public float height = 5f;
    [Tooltip("Number of full rotations in the spiral")]
    public int turns = 3;
    [Tooltip("Control points per turn. Lower values are more efficient")]
    [Range(1, 10)]
    public int pointsPerTurn = 2;
    [Tooltip("Controls how much the curve follows the tangents. Higher values make smoother curves")]
    [Range(0.1f, 2f)]
    public float tangentStrength = 0.5f;
    
    [Header("Tapering Controls")]
    [Tooltip("Enable radius tapering")]
    public bool enableRadiusTaper = false;
    [Tooltip("Starting radius multiplier (1.0 = no change)")]
    [Range(0.1f, 2f)]
    public float startRadiusMultiplier = 1f;
    [Tooltip("Ending radius multiplier (1.0 = no change)")]
    [Range(0.1f, 2f)]
    public float endRadiusMultiplier = 0.5f;
    [Tooltip("Taper easing curve (0=linear, 1=ease in, -1=ease out)")]
    [Range(-1f, 1f)]
    public float radiusTaperCurve = 0f;
    
    [Tooltip("Enable tangent strength tapering")]
    public bool enableTangentTaper = false;
    [Tooltip("Starting tangent strength multiplier (1.0 = no change)")]
    [Range(0.1f, 2f)]
    public float startTangentMultiplier = 1f;
    [Tooltip("Ending tangent strength multiplier (1.0 = no change)")]
    [Range(0.1f, 2f)]
    public float endTangentMultiplier = 0.5f;
    
    [SerializeField, HideInInspector]
    private SplineContainer splineContainer;

    void Awake()
    {
        InitializeSplineContainer();
        GenerateSpiral();
    }

    void OnEnable()
    {
        InitializeSplineContainer();
        GenerateSpiral();
    }

    /// <summary>
    /// Adds a SplineContainer only when none is cached or present on the object, so repeated calls
    /// reuse the same component.
    /// </summary>
    private void InitializeSplineContainer()
    {
        if (splineContainer == null)
        {
            splineContainer = GetComponent<SplineContainer>();
            if (splineContainer == null)
            {
                splineContainer = gameObject.AddComponent<SplineContainer>();
            }
        }
    }

    [ContextMenu("Generate Spiral")]
    public void GenerateSpiral()
    {
        InitializeSplineContainer();
        
        // Create a new spline
        Spline spiralSpline = new Spline();
        spiralSpline.Closed = closedSpline;

        // Calculate total points based on turns
        int totalPoints = turns * pointsPerTurn;
        
        // Calculate angle between points
        float angleStep = (turns * 2f * Mathf.PI) / totalPoints;

        // Generate points for each segment
        for (int i = 0; i <= totalPoints; i++)
        {
            // Skip last point if it's a closed spiral to avoid duplicate point
            if (closedSpline && i == totalPoints)
                continue;
                
            // The loop makes 7 knots for an open spiral (i = 0..6); a closed spline skips the last
            // one, since the closing segment joins the end back to the first knot. For i = 3,
            // normalizedPos is 0.5, the angle is 3π and y is 2.5 with height 5.
            float normalizedPos = (float)i / totalPoints;
            
            // Calculate taper multiplier with curve
            float taperMultiplier = normalizedPos;
            // A positive curve raises the position to the power 1 + curve, and a negative curve
            // mirrors that. At position 0.5 with a curve of 0.5 this gives 0.5^1.5 ≈ 0.354; with
            // −0.5 it gives 1 − 0.354 ≈ 0.646.
            if (enableRadiusTaper && radiusTaperCurve != 0)
            {
                if (radiusTaperCurve > 0)
                {
                    taperMultiplier = Mathf.Pow(normalizedPos, 1 + radiusTaperCurve);
                }
                else
                {
                    taperMultiplier = 1 - Mathf.Pow(1 - normalizedPos, 1 - radiusTaperCurve);
                }
            }
            
            // Calculate tapered radius
            float baseRadius = radius;
            if (enableRadiusTaper)
            {
                // With the default multipliers of 1 → 0.5 and a taper of 0.354, the radius is
                // scaled by Lerp(1, 0.5, 0.354) ≈ 0.823.
                float radiusMultiplier = Mathf.Lerp(startRadiusMultiplier, endRadiusMultiplier, taperMultiplier);
                baseRadius *= radiusMultiplier;
            }
            
            // Calculate tapered tangent strength
            float tangentMultiplier = tangentStrength;
            if (enableTangentTaper)
            {
                // The tangent taper always runs linearly along the spiral; the radius curve
                // setting does not affect it.
                tangentMultiplier *= Mathf.Lerp(startTangentMultiplier, endTangentMultiplier, normalizedPos);
            }

            // Calculate position
            float angle = normalizedPos * turns * 2f * Mathf.PI;
            float x = Mathf.Cos(angle) * baseRadius;
            float z = Mathf.Sin(angle) * baseRadius;
            float y = normalizedPos * height;
            
            Vector3 position = new Vector3(x, y, z);
            
            // Calculate tangent to be tangent to the spiral in 3D space
            Vector3 tangent = new Vector3(
                -Mathf.Sin(angle) * baseRadius * angleStep,  // Take derivative in xz plane
                height / totalPoints,                         // Add vertical component
                Mathf.Cos(angle) * baseRadius * angleStep    // Take derivative in xz plane
            );
            
            // Adjust the tangent based on taper multiplier for radius to ensure smooth transition
            if (enableRadiusTaper)
            {
                // Add radial component of tangent to account for radius change
                float radiusDerivative = (endRadiusMultiplier - startRadiusMultiplier) * radius / totalPoints;
                // Adds the radial change in radius per knot, pointing outward along the current
                // angle, so the tangent also follows the shrinking or growing radius.
                tangent.x += Mathf.Cos(angle) * radiusDerivative;
                tangent.z += Mathf.Sin(angle) * radiusDerivative;
            }
            
            // Calculate tangent magnitude with tapered strength
            float magnitude = tangent.magnitude * tangentMultiplier;
            Vector3 normalizedTangent = tangent.normalized;
            // The left and right tangents are equal and opposite, which makes the curve pass
            // smoothly through each knot. Their length is the derivative's length scaled by the
            // tapered strength.
            Vector3 leftTangent = -normalizedTangent * magnitude;
            Vector3 rightTangent = normalizedTangent * magnitude;
            
            // Create new BezierKnot with the calculated values
            BezierKnot knot = new BezierKnot(
                position,        // position
                leftTangent,     // left tangent
                rightTangent,    // right tangent
                quaternion.identity // rotation
            );
            
            spiralSpline.Add(knot);
        }

        // Update the spline container
        splineContainer.Splines = new Spline[] { spiralSpline };
    }

    /// <summary>
    /// The rebuild runs through Invoke so that it happens outside the OnValidate callback; nothing
    /// is scheduled while the object is inactive.
    /// </summary>
    void OnValidate()
    {
        if (gameObject.activeInHierarchy)
        {
            Invoke("DelayedGenerate", 0f);
        }
    }

    private void DelayedGenerate()
    {
        GenerateSpiral();
    }

    void Reset()
    {
        InitializeSplineContainer();
        GenerateSpiral();
    }
}
