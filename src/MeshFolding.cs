using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.InputSystem.LowLevel;

/// <summary>
/// Deforms its own mesh instance and collider every frame, and while the player stands on it,
/// points the player's gravity into the surface that was hit.
/// </summary>
public class MeshFolding : MonoBehaviour
{
    public enum MeshBendingMethod
    {
        SineWave,
        FoldUpsideDown
    }

    [SerializeField]
    private MeshBendingMethod meshBendingMethod;

    [SerializeField]
    [Header("Sine Wave Settings")]
    [ShowIf("useSineWave")]
    private float targetIntensity = 1f; // Maximum intensity, you can change this
        [SerializeField]
        [ShowIf("useSineWave")]
        private float speed = 1f; // Speed of the cosine wave motion
        [SerializeField]
        [ShowIf("useSineWave")]
        private float frequency = 1f; // Frequency of the cosine wave

    //fold upsidedown

    [SerializeField]
    [HideIf("useSineWave")]
    private Vector3 creasePoint; // The point where the mesh will fold (the "crease")
    [SerializeField]
    [Header("Fold Settings")]
    [Space]
    [HideIf("useSineWave")]
    private float maxFoldAngle = 90f; // Max angle the mesh will fold
        [SerializeField]
        [HideIf("useSineWave")]
        [DropdownAttribute(nameof(GetVectorValues))]
        private Vector3 creaseDirection; // Direction of the fold (must be normalized)
        [SerializeField]
        [HideIf("useSineWave")]
        private float foldSpeed = 1f; // Speed of the folding
        [SerializeField]
        [HideIf("useSineWave")]

        private float foldRegionWidth = 5f; // Width of the region that will be folded

    [SerializeField]
    [HideIf("useSineWave")]
    public float gravityStrength = 30f; // The strength of gravity that will be applied toward the folded mesh

    /// <summary>
    /// Drives the ShowIf/HideIf attributes, so the inspector shows only the fields for the chosen
    /// method.
    /// </summary>
    private bool useSineWave => meshBendingMethod == MeshBendingMethod.SineWave;

  
    private Mesh mesh;
    private MeshCollider meshCollider;
    private Vector3[] originalVertices;
    private Vector3[] modifiedVertices;
    public Vector3 playerNewGravity;

    private bool isFolding = false; // Flag to control when the folding starts
    private bool randomize;

    private bool isBending;
        
    private float bendIntensity; // Current intensity factor
    private float foldProgress; // Current progress of folding (0 to 1)

    void Start()
    {
        // Reading .mesh gives this object its own copy, so changing vertices leaves the shared
        // mesh asset untouched.
        mesh = GetComponent<MeshFilter>().mesh;
        meshCollider = GetComponent<MeshCollider>();
        // The rest pose; every frame is rebuilt from it, so deformations never pile up frame over
        // frame.
        originalVertices = mesh.vertices;
        modifiedVertices = new Vector3[originalVertices.Length];
    }

    /// <summary>
    /// Offers only the six unit axes for creaseDirection, which serves as the fold axis below.
    /// </summary>
    NaughtyAttributes.DropdownList<Vector3> GetVectorValues() //This is a must for creaseDirection
    {
        var dropdownList = new NaughtyAttributes.DropdownList<Vector3>();
        dropdownList.Add("Right", Vector3.right);
        dropdownList.Add("Left", Vector3.left);
        dropdownList.Add("Up", Vector3.up);
        dropdownList.Add("Down", Vector3.down);
        dropdownList.Add("Forward", Vector3.forward);
        dropdownList.Add("Back", Vector3.back);
        return dropdownList;
    }


    void Update()
    {
        RaycastHit hit;
        float rayDistance = 2f;

        if (meshBendingMethod == MeshBendingMethod.SineWave)
        {
            if (Input.GetKeyDown(KeyCode.B))
            {
                isBending = true;
            }

            if (isBending)
            {
                // Closes a fraction of the remaining gap each frame, so it eases in and never
                // lands exactly on targetIntensity. At speed 1 and 60 fps each frame closes about
                // 1/60 of the gap.
                bendIntensity = Mathf.Lerp(bendIntensity, targetIntensity, Time.deltaTime * speed);

                // Apply the cosine wave motion with the current intensity
                for (int i = 0; i < originalVertices.Length; i++)
                {
                    // Only y moves, driven by the original x. With frequency 1 and intensity 1, x
                    // = 0 rises by 1 and x = π drops by 1.
                    modifiedVertices[i] = originalVertices[i] + new Vector3(0f, Mathf.Cos(originalVertices[i].x * frequency) * bendIntensity, 0f);
                }

                if (randomize)
                {
                    // Runs after the cosine pass and rebuilds y from the original heights, so it
                    // replaces that offset instead of adding to it.
                    RandomizeShit(ref modifiedVertices);
                }

                mesh.vertices = modifiedVertices;
                // Normals are recomputed for lighting, and the collider gets the mesh again so
                // collisions and the raycast below follow the new shape.
                mesh.RecalculateNormals();
                meshCollider.sharedMesh = mesh;
            }
        }

        //FOLDING SYSTEM UPSIDE DOWN

        if (meshBendingMethod == MeshBendingMethod.FoldUpsideDown)
        {
            if (Input.GetKeyDown(KeyCode.F)) // Press 'F' to start the folding
            {
                isFolding = true; // Start folding when the key is pressed
            }

            // Interpolate the fold progress towards the target
            float targetProgress = isFolding ? 1f : 0f;
            // Linear, unlike the Lerp above: at foldSpeed 1 a full fold takes one second.
            foldProgress = Mathf.MoveTowards(foldProgress, targetProgress, Time.deltaTime * foldSpeed);

            // Apply folding to each vertex based on its proximity to the crease point
            for (int i = 0; i < originalVertices.Length; i++)
            {
                // Each vertex turns about the crease axis through creasePoint by maxFoldAngle ×
                // foldProgress, scaled down by its distance from that axis. Vertices
                // foldRegionWidth or farther away don't move. With width 5, distance 2.5, progress
                // 1 and max 90, the turn is 45°.
                Vector3 vertex = originalVertices[i];
                Vector3 toVertex = vertex - creasePoint;

                // Project the vertex onto the crease direction
                Vector3 projected = Vector3.Project(toVertex, creaseDirection);

                // Compute a smooth factor based on distance to the crease line
                float distanceFactor = Mathf.Clamp01((toVertex - projected).magnitude / foldRegionWidth);

                // Inverse the distance factor to get a smooth falloff towards the edges
                float smoothFactor = 1f - distanceFactor;

                // Apply the fold rotation based on the progress and smooth factor
                Vector3 foldedVertex = Quaternion.AngleAxis(foldProgress * smoothFactor * maxFoldAngle, creaseDirection) * (vertex - creasePoint) + creasePoint;
                modifiedVertices[i] = foldedVertex;
            }

            // Apply the changes
            mesh.vertices = modifiedVertices;
            mesh.RecalculateNormals();


            // Update the MeshCollider with the new mesh
            meshCollider.sharedMesh = mesh;

        }
        

        // Casts 2 units below the player's feet. If nothing is hit, gravity is left as it was.
        if (Physics.Raycast(PlayerController.Instance.transform.position, -PlayerController.Instance.transform.up, out hit, rayDistance))
        {
            if (hit.collider.gameObject == gameObject)
            {
                // Apply gravity based on this object's normal
                Vector3 surfaceNormal = hit.normal;
                // Gravity points into the surface. A normal of (0,1,0) with strength 30 gives
                // (0,-30,0).
                playerNewGravity = -surfaceNormal * gravityStrength;
                PlayerData.instace.playerController.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;
                PlayerController.Instance.Gravity = playerNewGravity;
            }
            else if (hit.collider.GetComponent<MeshFolding>() == null)
            {
                // Revert to default gravity
                PlayerController.Instance.ResetGravity();

            }
        }
        
       
    }


    [Button ("PRESS MEE!!", EButtonEnableMode.Always)]
    public void SetRandom()
    {
        randomize = true;
    }


        /// <summary>
        /// A wave that scrolls over time, with frequency added as an offset. With targetIntensity 1
        /// and frequency 1, the height added to the original y runs from 0 to 2.
        /// </summary>
        public void RandomizeShit(ref Vector3[] modifyVertices)
    {
        float timeOffset = Time.time * speed;

        for (int i = 0; i < originalVertices.Length; i++)
        {
            Vector3 vertex = modifyVertices[i];

            float height = targetIntensity  * Mathf.Cos(frequency * vertex.x + timeOffset) + frequency;
          

            vertex.y = originalVertices[i].y + height;

            modifyVertices[i] = vertex;
        }
    }

    /// <summary>
    /// Sets both flags; only the one matching meshBendingMethod has any effect in Update.
    /// </summary>
    public void StartBedningMesh()
    {
        isBending = true;
        isFolding = true;
    }
}
