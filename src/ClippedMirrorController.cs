using UnityEngine;
using System.Collections.Generic;
using KinematicCharacterController;

/// <summary>
/// Keeps a reflected duplicate of MirrorObject across MirrorPlane. Both get clipped material
/// instances, and only the copy on the player's side of the plane has colliders enabled.
/// </summary>
public class ClippedMirrorController : MonoBehaviour
{
    public Shader MirrorClippedShader;
    public Transform MirrorPlane; // This transform defines the plane's position and normal (forward)
    public GameObject MirrorObject; // The original object to be mirrored (e.g., player, box)

    [Header("Control Settings")]
    [Tooltip("If true, uses direct Transform control instead of PhysicsMover")]
    public bool useTransformControl = false;
    
    [Header("Debug")]
    public bool ShowDebugLogs = false;

    private List<Collider> _originalColliders = new List<Collider>(); // MirrorObject's colliders
    private List<Collider> _mirroredColliders = new List<Collider>(); // _mirroredObject's colliders
    
    private GameObject _mirroredObject; // The instantiated mirrored duplicate
    private List<RendererData> _rendererDataList = new List<RendererData>(); // Combined list for original & mirrored renderers
    
    // Control components
    private PhysicsMover _originalObjectPhysicsMover;
    private PhysicsMover _mirroredObjectPhysicsMover;
    private MirrorPhysicsController _originalObjectMoverController;
    private MirrorPhysicsController _mirroredObjectMoverController;

    /// <summary>
    /// Lets UpdateColliders run in transform control mode too. It is set when the player releases
    /// the mirror and nothing here clears it.
    /// </summary>
    public bool doCollissionAnyway;
    
    private int _posPropertyID;
    private int _normalPropertyID;
    
    // Tracks if initialization is complete
    private bool _initialized = false;

    /// <summary>
    /// Order matters. The duplicate is cloned after the original's materials are replaced, so its
    /// properties are copied from those clipped instances. Colliders are gathered only once both
    /// objects exist.
    /// </summary>
    void Awake()
    {
        // Cache property IDs for performance
        _posPropertyID = Shader.PropertyToID("_Pos");
        _normalPropertyID = Shader.PropertyToID("_Normal");
        
        // Validate essential references
        if (MirrorClippedShader == null || MirrorPlane == null || MirrorObject == null)
        {
            Debug.LogError("ClippedMirrorController: Missing one or more required references.", this);
            enabled = false;
            return;
        }

        // Setup control system on the original object
        SetupControlSystem();
        
        // Initialize materials and renderers for the original
        InitializeMirrorObject(MirrorObject, false);
        
        // Create and setup the mirrored duplicate
        CreateMirroredDuplicate();
        
        // Get initial colliders
        GatherColliders();
        
        // Set initial collider state
        ConfigureColliders();
        
        // LateUpdate is called directly so plane properties and collider states are set before the
        // first frame renders.
        _initialized = true;
        
        // Run initial setup
        LateUpdate();
    }

    void Start()
    {
    }
    
    /// <summary>
    /// Switching to transform control rebuilds the duplicate before the plane is parented to the
    /// camera.
    /// </summary>
    public void EnablePlayerControlledMirror()
    {
        SetTransformControl(true);
        MirrorPlane.GetComponent<MirrorPlaneController>().ParentMirrorPlaneToCamera();
    }
    
    /// <summary>
    /// Releasing stays in transform control. It only asks the plane to lock and turns side-based
    /// collider updates back on.
    /// </summary>
    public void DisablePlayerControlledMirror()
    {
        MirrorPlane.GetComponent<MirrorPlaneController>().RequestLock();
        doCollissionAnyway = true;
    }

    void LateUpdate()
    {
        if (!_initialized) return;

        // Update shader properties for all renderers
        Vector3 planePos = MirrorPlane.position;
        // The plane's forward is used as its normal throughout this class.
        Vector3 planeNormal = MirrorPlane.forward; // Assuming MirrorPlane's forward is its normal

        foreach (RendererData rendererData in _rendererDataList)
        {
            if (rendererData.Renderer == null) continue;

            // Duplicate renderers get the opposite normal, so the two objects are clipped on
            // opposite sides of the plane.
            Vector3 effectiveNormal = rendererData.UseInvertedNormal ? -planeNormal : planeNormal;

            foreach (Material mat in rendererData.Materials)
            {
                // Materials whose shader lacks _Pos or _Normal are left untouched.
                if (mat == null) continue;
                
                // These properties are specific to the "MirrorClipped" shader style
                if (mat.HasProperty(_posPropertyID))
                {
                    mat.SetVector(_posPropertyID, planePos);
                }
                if (mat.HasProperty(_normalPropertyID))
                {
                    mat.SetVector(_normalPropertyID, effectiveNormal);
                }
            }
        }

        // Update the mirrored object's transform manually if needed
        if (useTransformControl)
        {
            // In PhysicsMover mode the duplicate is moved by its MirrorPhysicsController instead.
            UpdateMirroredTransform();
        }
        
        // Update collision state based on player position relative to the plane
        // If using transform control on the original, don't do collision updates
        if (!useTransformControl || doCollissionAnyway)
        {
            UpdateColliders();
        }
    }
    
    /// <summary>
    /// Material instances made here belong to this component and are destroyed together with the
    /// duplicate.
    /// </summary>
    void OnDestroy()
    {
        // Cleanup instantiated materials on destroy to prevent leaks
        foreach (RendererData rendererData in _rendererDataList)
        {
            if (rendererData?.Materials != null)
            {
                foreach (Material mat in rendererData.Materials)
                {
                    if (mat != null)
                    {
                        Destroy(mat);
                    }
                }
            }
        }
        
        // Destroy the mirrored duplicate if it exists
        if (_mirroredObject != null)
        {
            Destroy(_mirroredObject);
        }
    }

    /// <summary>
    /// In transform mode PhysicsMover and Rigidbody are removed from the original. Otherwise an
    /// existing PhysicsMover is reused or one is added, and it is driven by a new
    /// MirrorPhysicsController.
    /// </summary>
    private void SetupControlSystem()
    {
        if (MirrorObject == null)
        {
            return;
        }
        
        if (useTransformControl)
        {
            // Transform control mode - destroy physics components
            var mover = MirrorObject.GetComponent<PhysicsMover>();
            if (mover != null)
            {
                if (ShowDebugLogs)
                    Debug.Log($"Destroying PhysicsMover on {MirrorObject.name} - using Transform control", this);
                Destroy(mover);
            }
            else
            {
                Debug.Log("COULDN'T FIND IT WHAT");
            }
            
            var rb = MirrorObject.GetComponent<Rigidbody>();
            if (rb != null)
            {
                if (ShowDebugLogs)
                    Debug.Log($"Destroying Rigidbody on {MirrorObject.name} - using Transform control", this);
                Destroy(rb);
            }
        }
        else
        {
            // PhysicsMover mode - setup proper physics components for the original
            _originalObjectPhysicsMover = MirrorObject.GetComponent<PhysicsMover>();
            if (_originalObjectPhysicsMover == null)
            {
                _originalObjectPhysicsMover = MirrorObject.AddComponent<PhysicsMover>();
            }
            
            // Set MoveWithPhysics to false to prevent physics conflicts with controller
            _originalObjectPhysicsMover.MoveWithPhysics = false;
            
            _originalObjectMoverController = new MirrorPhysicsController();
            _originalObjectMoverController.Initialize(MirrorObject.transform, false, this); // Not mirrored instance
            _originalObjectPhysicsMover.MoverController = _originalObjectMoverController;
            
            if (ShowDebugLogs)
                Debug.Log($"Setup PhysicsMover for Original MirrorObject: {MirrorObject.name}. MoveWithPhysics: {_originalObjectPhysicsMover.MoveWithPhysics}", this);
        }
    }
    
    /// <summary>
    /// Destroy is deferred to the end of the frame. The clone therefore still carries any
    /// PhysicsMover or Rigidbody the original just queued for removal, which is why they are
    /// removed here as well.
    /// </summary>
    private void SetupMirroredObjectControl()
    {
        if (_mirroredObject == null)
        {
            return;
        }
        
        if (useTransformControl)
        {
            // Transform control mode - destroy physics components
            var mirroredMover = _mirroredObject.GetComponent<PhysicsMover>();
            if (mirroredMover != null)
            {
                if (ShowDebugLogs)
                    Debug.Log($"Destroying PhysicsMover on {_mirroredObject.name} - using Transform control", this);
                Destroy(mirroredMover);
            }
            
            var mirroredRb = _mirroredObject.GetComponent<Rigidbody>();
            if (mirroredRb != null)
            {
                if (ShowDebugLogs)
                    Debug.Log($"Destroying Rigidbody on {_mirroredObject.name} - using Transform control", this);
                Destroy(mirroredRb);
            }
        }
        else
        {
            // PhysicsMover mode - setup proper physics components for the mirrored
            _mirroredObjectPhysicsMover = _mirroredObject.GetComponent<PhysicsMover>();
            if (_mirroredObjectPhysicsMover == null)
            {
                _mirroredObjectPhysicsMover = _mirroredObject.AddComponent<PhysicsMover>();
            }
            
            // Set MoveWithPhysics to false to prevent physics conflicts with controller
            _mirroredObjectPhysicsMover.MoveWithPhysics = false;
            
            _mirroredObjectMoverController = new MirrorPhysicsController();
            _mirroredObjectMoverController.Initialize(_mirroredObject.transform, true, this); // Is mirrored instance
            _mirroredObjectPhysicsMover.MoverController = _mirroredObjectMoverController;
            
            if (ShowDebugLogs)
                Debug.Log($"Setup PhysicsMover for Mirrored Object: {_mirroredObject.name}. MoveWithPhysics: {_mirroredObjectPhysicsMover.MoveWithPhysics}", this);
        }
    }

    /// <summary>
    /// Every material slot gets a new instance of MirrorClippedShader, including slots on inactive
    /// children. Only the listed textures and colours are copied, and all other properties keep the
    /// shader defaults.
    /// </summary>
    private void InitializeMirrorObject(GameObject targetObject, bool useInvertedNormalForShader)
    {
        // Get all renderers on the target
        var renderers = targetObject.GetComponentsInChildren<Renderer>(true);
        foreach (var currentRenderer in renderers)
        {
            Material[] originalSharedMaterials = currentRenderer.sharedMaterials;
            Material[] instanceMaterials = new Material[originalSharedMaterials.Length];

            for (int j = 0; j < originalSharedMaterials.Length; j++)
            {
                Material originalMat = originalSharedMaterials[j];
                // An empty slot stays null in the new array.
                if (originalMat == null) continue;

                // Create a new material instance using the mirror clipped shader
                Material instance = new Material(MirrorClippedShader)
                {
                    name = originalMat.name + (useInvertedNormalForShader ? "_MirroredInst" : "_ClippedInst")
                };

                // Copy main texture and color if properties exist
                if (originalMat.HasProperty("_MainTex") && instance.HasProperty("_MainTex"))
                    instance.SetTexture("_MainTex", originalMat.GetTexture("_MainTex"));
                if (originalMat.HasProperty("_Color") && instance.HasProperty("_Color"))
                    instance.SetColor("_Color", originalMat.GetColor("_Color"));

                // Copy other common properties
                if (originalMat.HasProperty("_BaseColor") && instance.HasProperty("_BaseColor"))
                    instance.SetColor("_BaseColor", originalMat.GetColor("_BaseColor"));
                if (originalMat.HasProperty("_BaseMap") && instance.HasProperty("_BaseMap"))
                    instance.SetTexture("_BaseMap", originalMat.GetTexture("_BaseMap"));
                // This runs after the _MainTex copy, so _BaseTexture wins when a material has
                // both.
                if (originalMat.HasProperty("_BaseTexture") && instance.HasProperty("_MainTex"))
                    instance.SetTexture("_MainTex", originalMat.GetTexture("_BaseTexture")); // map _BaseTexture to _MainTex

                // Copy emission properties
                if (originalMat.HasProperty("_EmissionColor") && instance.HasProperty("_EmissionColor"))
                    instance.SetColor("_EmissionColor", originalMat.GetColor("_EmissionColor"));
                if (originalMat.HasProperty("_EmissionMap") && instance.HasProperty("_EmissionMap"))
                    instance.SetTexture("_EmissionMap", originalMat.GetTexture("_EmissionMap"));

                instanceMaterials[j] = instance;
            }
            // LateUpdate and cleanup reach these instances only through the array stored in this
            // list.
            currentRenderer.materials = instanceMaterials; // Assign the new instantiated materials
            _rendererDataList.Add(new RendererData(currentRenderer, currentRenderer.materials, useInvertedNormalForShader));
        }
    }

    /// <summary>
    /// The duplicate shares the original's parent and is placed at the reflected pose.
    /// </summary>
    private void CreateMirroredDuplicate()
    {
        _mirroredObject = Instantiate(MirrorObject, MirrorObject.transform.position, MirrorObject.transform.rotation, MirrorObject.transform.parent);
        _mirroredObject.name = MirrorObject.name + "_Mirrored";

        // Setup control system on the mirrored object
        SetupMirroredObjectControl();

        // Calculate mirrored position and rotation
        Vector3 mirroredPosition = CalculateMirroredPosition(MirrorObject.transform.position);
        Quaternion mirroredRotation = CalculateMirroredRotation(MirrorObject.transform.rotation);
        
        // Handle scale - mirror only the X axis
        Vector3 originalScale = MirrorObject.transform.localScale;
        Vector3 mirroredScale = originalScale;
        // A reflected rotation built by LookRotation cannot flip handedness, so negating local X
        // supplies the mirror image. For example, scale (1, 2, 1) becomes (-1, 2, 1).
        mirroredScale.x *= -1; // Mirror on X axis
        _mirroredObject.transform.localScale = mirroredScale;

        // Set the mirrored object's transform to be the reflection of the original
        _mirroredObject.transform.SetPositionAndRotation(mirroredPosition, mirroredRotation);
        
        // Set target transform on the mirrored object's controller
        if (!useTransformControl && _mirroredObjectMoverController != null)
        {
            _mirroredObjectMoverController.SetTargetTransform(mirroredPosition, mirroredRotation);
        }

        // Initialize materials for the mirrored instance, using inverted normal
        InitializeMirrorObject(_mirroredObject, true);
    }
    
    /// <summary>
    /// Runs only in transform mode and snaps the duplicate to the reflection every LateUpdate.
    /// </summary>
    private void UpdateMirroredTransform()
    {
        if (_mirroredObject == null || MirrorObject == null) return;
        
        // Calculate the mirrored position and rotation based on the source object
        Vector3 mirroredPosition = CalculateMirroredPosition(MirrorObject.transform.position);
        Quaternion mirroredRotation = CalculateMirroredRotation(MirrorObject.transform.rotation);
        
        // Apply position and rotation immediately instead of using lerp
        _mirroredObject.transform.SetPositionAndRotation(mirroredPosition, mirroredRotation);
    }

    // Method to be called by external controllers to move the ORIGINAL object
    public void MoveOriginalObject(Vector3 targetPosition, Quaternion targetRotation)
    {
        // The transform is set directly, and in PhysicsMover mode the same pose also becomes the
        // mover's target.
        if (MirrorObject == null) return;

        // Directly set transform. The IMoverController or Rigidbody interpolation will handle smoothing if used.
        // The UpdateMirroredTransform will then correctly position the mirrored one.
        MirrorObject.transform.SetPositionAndRotation(targetPosition, targetRotation);
        
        // Set the target position for the original object's controller if using PhysicsMover
        if (!useTransformControl && _originalObjectMoverController != null)
        {
            _originalObjectMoverController.SetTargetTransform(targetPosition, targetRotation);
        }
        
        if (ShowDebugLogs) Debug.Log($"CMC.MoveOriginalObject: {MirrorObject.name} to P:{targetPosition} R:{targetRotation.eulerAngles}", this);
    }

    // --- Math Helpers ---
    public Vector3 CalculateMirroredPosition(Vector3 originalPosition)
    {
        // Reflects the point across the plane. With the plane at the origin and normal (0, 0, 1),
        // the point (1, 2, 3) has dot 3 and maps to (1, 2, -3). Without a plane the input is
        // returned unchanged.
        if (MirrorPlane == null) return originalPosition;
        Vector3 planeNormal = MirrorPlane.forward; // Use plane's forward as normal
        Vector3 pointToPlane = originalPosition - MirrorPlane.position;
        return originalPosition - 2 * Vector3.Dot(pointToPlane, planeNormal) * planeNormal;
    }

    /// <summary>
    /// Reflects forward and up and rebuilds the rotation from them. With normal (0, 0, 1),
    /// identity's forward becomes (0, 0, -1) and up stays, giving a 180° turn about Y.
    /// </summary>
    public Quaternion CalculateMirroredRotation(Quaternion originalRotation)
    {
        if (MirrorPlane == null) return originalRotation;
        Vector3 planeNormal = MirrorPlane.forward;
        // Reflect the original's forward and up axes across the plane and build the look rotation from them.
        return Quaternion.LookRotation(
            Vector3.Reflect(originalRotation * Vector3.forward, planeNormal),
            Vector3.Reflect(originalRotation * Vector3.up, planeNormal)
        );
    }
    
    // Gets called when switching between control modes to recreate materials and renderer data
    public void RefreshMaterials()
    {
        // Tears down and rebuilds all instances and the duplicate. The old duplicate is only gone
        // at the end of the frame, but the collider lists are rebuilt from the new one.
        if (ShowDebugLogs) Debug.Log("Refreshing materials and recreating mirrored object", this);
        
        _initialized = false;
        
        // Cleanup existing instances
        foreach (var rendererData in _rendererDataList)
        {
            if (rendererData?.Materials != null)
            {
                foreach (var mat in rendererData.Materials)
                {
                    if (mat != null) Destroy(mat);
                }
            }
        }
        
        _rendererDataList.Clear();
        
        // Destroy existing mirrored object
        if (_mirroredObject != null)
        {
            Destroy(_mirroredObject);
        }
        
        _mirroredObject = null;
        
        // Reinitialize the system
        if (MirrorObject != null)
        {
            SetupControlSystem();
        }
        
        InitializeMirrorObject(MirrorObject, false);
        CreateMirroredDuplicate();
        GatherColliders();
        ConfigureColliders();
        
        _initialized = true;
        
        // Run initial setup
        LateUpdate();
    }
    
    // Called when material settings are changed in editor/runtime
    public void UpdateMaterials()
    {
        LateUpdate(); // Re-apply shader properties to all materials
    }
    
    // --- Collider Management ---
    private void GatherColliders()
    {
        _originalColliders.Clear();
        _mirroredColliders.Clear();
        
        if (MirrorObject != null)
        {
            var originalColls = MirrorObject.GetComponentsInChildren<Collider>(true);
            _originalColliders.AddRange(originalColls);
        }
        
        if (_mirroredObject != null)
        {
            var mirroredColls = _mirroredObject.GetComponentsInChildren<Collider>(true);
            _mirroredColliders.AddRange(mirroredColls);
        }
    }
    
    /// <summary>
    /// In transform mode only the original collides, whatever the player's side or
    /// doCollissionAnyway. In PhysicsMover mode the side test applies.
    /// </summary>
    private void ConfigureColliders()
    {
        if (useTransformControl)
        {
            // In transform control mode, only original object should have colliders enabled
            foreach (var col in _originalColliders)
            {
                if (col != null)
                    col.enabled = true; // Original always has collisions enabled in transform mode
            }
            
            foreach (var col in _mirroredColliders)
            {
                if (col != null)
                    col.enabled = false; // Mirrored always has collisions disabled in transform mode
            }
            
            if (ShowDebugLogs)
                Debug.Log("Transform control: Enabled collisions on original object, disabled on mirrored object", this);
        }
        else
        {
            // In PhysicsMover mode, use the normal collider switching logic
            UpdateColliders();
        }
    }
    
    private void UpdateColliders()
    {
        // Skip collider updates when in transform control mode, unless collisions are forced
        if (useTransformControl && !doCollissionAnyway)
        {
            if (ShowDebugLogs)
                Debug.LogWarning("UpdateColliders called while in Transform control mode - this shouldn't happen", this);
            return;
        }
            
        // Without a plane or player transform the colliders keep whatever state they had.
        if (MirrorPlane == null || PlayerData.instace?.playerTransform == null) return;

        // Use plane's forward as its normal, assuming your plane prefab is oriented this way
        Vector3 planeNormal = MirrorPlane.forward; 
        Vector3 pointToPlane = PlayerData.instace.playerTransform.position - MirrorPlane.position;
        // A player exactly on the plane counts as the positive side. For example, with the plane
        // at the origin and normal (0, 0, 1), a player at z = 0 enables the original and disables
        // the duplicate.
        bool playerOnPositiveSide = Vector3.Dot(pointToPlane, planeNormal) >= 0;

        foreach (var col in _originalColliders)
        {
            if (col != null)
                col.enabled = playerOnPositiveSide;
        }

        foreach (var col in _mirroredColliders)
        {
            if (col != null)
                col.enabled = !playerOnPositiveSide;
        }
    }
    
    // Method to switch control modes programmatically (for editor or scene transitions)
    public void SetTransformControl(bool useTransform)
    {
        // Setting the current mode again is a no-op. Any real change rebuilds the duplicate and
        // all material instances.
        if (useTransformControl == useTransform)
            return; // No change needed
            
        useTransformControl = useTransform;
        
        if (ShowDebugLogs)
            Debug.Log($"Switching to {(useTransform ? "Transform" : "PhysicsMover")} control", this);
            
        // Re-initialize with the new settings
        RefreshMaterials();
        SetupControlSystem();
    }

    [System.Serializable]
    private class RendererData
    {
        public Renderer Renderer;
        public Material[] Materials;
        public bool UseInvertedNormal;

        public RendererData(Renderer r, Material[] m, bool invN)
        {
            Renderer = r;
            Materials = m;
            UseInvertedNormal = invN;
        }
    }
    
    // Add mirror controller for PhysicsMover mode
    private class MirrorPhysicsController : IMoverController
    {
        /// <summary>
        /// PhysicsMover calls UpdateMovement for a goal pose on each simulation step.
        /// </summary>
        private Transform _controlledTransform;
        private bool _isMirroredInstance;
        private ClippedMirrorController _parentCMC;
        private Vector3 _explicitTargetPosition;
        private Quaternion _explicitTargetRotation;
        private bool _hasExplicitTargetThisFrame; // Flag to indicate explicit target was set

        public void Initialize(Transform transformToControl, bool isMirrored, ClippedMirrorController parentController)
        {
            _controlledTransform = transformToControl;
            _isMirroredInstance = isMirrored;
            _parentCMC = parentController;
            _explicitTargetPosition = transformToControl.position;
            _explicitTargetRotation = transformToControl.rotation;
            _hasExplicitTargetThisFrame = true; // Initial target is current transform state
        }
        
        public void SetTargetTransform(Vector3 position, Quaternion rotation)
        {
            _explicitTargetPosition = position;
            _explicitTargetRotation = rotation;
            _hasExplicitTargetThisFrame = true; // Mark that this target is explicitly set for the upcoming update
        }

        public void UpdateMovement(out Vector3 goalPosition, out Quaternion goalRotation, float deltaTime)
        {
            // The duplicate ignores explicit targets and recomputes from the original's current
            // pose. The original returns the last target it was given, which is its pose from
            // Initialize until SetTargetTransform is called.
            if (_isMirroredInstance)
            {
                // Mirror part: compute from the ORIGINAL object's transform
                if (_parentCMC != null && _parentCMC.MirrorObject != null)
                {
                    goalPosition = _parentCMC.CalculateMirroredPosition(_parentCMC.MirrorObject.transform.position);
                    goalRotation = _parentCMC.CalculateMirroredRotation(_parentCMC.MirrorObject.transform.rotation);
                }
                else
                {
                    // Without a parent or source object the duplicate holds its current pose.
                    goalPosition = _controlledTransform.position;
                    goalRotation = _controlledTransform.rotation;
                }
            }
            else
            {
                // Original part: use the last explicitly set target
                goalPosition = _explicitTargetPosition;
                goalRotation = _explicitTargetRotation;
            }
            _hasExplicitTargetThisFrame = false; // Reset flag after processing
        }
    }
}
