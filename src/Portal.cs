/*
 * Renders the view through a portal into a per-portal render texture shown on its mesh, mirrors
 * the player camera to the paired exit each frame, nudges the mesh as the player nears, and
 * teleports the player on a crossing. Start creates the texture and material and registers the
 * portal. Update decides whether the portal camera runs, moves the mesh, and tests the path from
 * lastPlayerPos to the current camera position against the portal box. LateUpdate calls
 * UpdateCameraTransform, which in recursive mode calls UpdateDepthPortals; that in turn calls
 * UpdateCameraTransform on listed portals, using pooled cameras and depth and leader fields those
 * portals share. PlayerData.instace and the two-way pair's pairportalFix flag are shared between
 * portals.
 */
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Each instance owns one render texture and one material created in Start, so portalCamera must be
/// assigned before Start runs.
/// </summary>
public class Portal : MonoBehaviour
{
    /// <summary>
    /// Renders the exit-side view; in recursive mode it is also index 0 of recursiveCameras and the
    /// template cloned for deeper levels.
    /// </summary>
    public Camera portalCamera;

    /// <summary>
    /// Exit side: camera placement and teleport targets are computed in its local space. A Portal
    /// on it is optional and only used to hand over the player and refresh its camera.
    /// </summary>
    public GameObject pairPortal;

    [SerializeField]
    private float distanceToMovePortal = 0.05f;

    [SerializeField]
    private float distanceToStartMovePortal = 2.5f;

    [HideIf("useMultipleRenderObjects")]
    public GameObject renderObj;

    [ShowIf("useMultipleRenderObjects")]
    public GameObject[] renderObjs;

    [ShowIf("useMultipleRenderObjects")][AllowNesting]
    public RenderObjMaterialSlot[] renderObjMatSlot;

    [SerializeField]
    private bool useMultipleRenderObjects = false;
    /// <summary>
    /// When null, CreateMaterials takes the shader from PortalController.
    /// </summary>
    public Shader portalShader;

    [Header("Portal Shader settings")]
    [SerializeField]
    private float visableDistance = 40;

    [SerializeField]
    private float fadeSpeed = 3;

    public float nearClipLimit = 5;
    /// <summary>
    /// Beyond this distance from the player Update turns the portal camera off. Other portals also
    /// use it to decide whether to render this one recursively.
    /// </summary>
    public float cameraRenderDistance = 20f;

    /// <summary>
    /// Selects UpdateClipping's oblique projection over the distance-based near plane in
    /// UpdateCameraTransform.
    /// </summary>
    public bool hasCustomClipPlain = false;

    public Vector3 portalSpecificAddedPosition;

    [SerializeField]
    private bool useCustomCollision = false;

    [SerializeField]
    private Vector3 center;

    [SerializeField]
    private Vector3 size;

    [SerializeField]
    private Vector3 colRotation;

    [SerializeField]
    private bool disableCollision = false;

    /// <summary>
    /// UpdateClipping then uses clipFixPos as an offset from the pair portal and clipFixRot to
    /// rotate the down vector, instead of the pair's own position and down axis.
    /// </summary>
    public bool usesClipFix = false;
    /// <summary>
    /// Near plane fixed at 0.01 instead of the camera's distance to the pair portal.
    /// </summary>
    public bool disableDistanceClip = false;
    public Vector3 clipFixRot;
    public Vector3 clipFixPos;

    public bool activatePairPortal = false;


    [SerializeField]
    private bool disableMotion = false;

    [SerializeField]
    private bool invertMoveDir = false;

    /// <summary>
    /// Base world position for moving the whole transform; set in Start and by SetStartPos.
    /// </summary>
    private Vector3 startPos;
    /// <summary>
    /// Local position of renderObj captured in Start; the nudge offsets from it rather than
    /// accumulating.
    /// </summary>
    private Vector3 renderObjStartPos;

    /// <summary>
    /// 0 at or beyond distanceToStartMovePortal from the bounds, rising linearly to 1 on contact.
    /// </summary>
    private float extraMoveDistance = 0;

    [SerializeField]
    private Vector3 customFacingDirection;

    [Header("Recursive portals")]
    [SerializeField]
    private List<Portal> recursivePortals = new List<Portal>();

    [ShowIf("usePortalHandler")]
    [SerializeField]
    private List<Portal> ignorePortals = new List<Portal>();

    [ReadOnly][ShowIf("recursiveFix")][SerializeField]
    private List<Camera> recursiveCameras = new List<Camera>();

    public UnityEvent onTeleport;
    /// <summary>
    /// Runs before the player moves. onTeleport runs afterwards, including when teleport is
    /// disabled but keepEvent is set.
    /// </summary>
    public UnityEvent preTeleport;

    public bool disableTeleport = false;

    [ShowIf(nameof(disableTeleport))]
    public bool keepEvent = false;

    public bool disableWhenLookingAway = false;
    public bool isUpsideDown = false;
    /// <summary>
    /// Destroys this GameObject at the end of Teleport.
    /// </summary>
    public bool destroyOnTeleport = false;

    /// <summary>
    /// After a teleport, asks ExitPortalController to spawn an exit portal with
    /// exitPortalExtraBounds; the gizmo draws those bounds around the pair portal.
    /// </summary>
    public bool hasExitPortal;
    [ShowIf(nameof(hasExitPortal))]
    public Bounds exitPortalExtraBounds;

    /// <summary>
    /// Raised at the end of every UpdateCameraTransform call, including recursive ones.
    /// </summary>
    public UnityEvent onCameraUpdatePosition;

    // Private

    private Vector3 lastPlayerPos;

    /// <summary>
    /// Fetched as a BoxCollider and read only when useCustomCollision is false.
    /// </summary>
    private Collider col;

    /// <summary>
    /// Player camera from PlayerData, or Camera.main when PlayerData is absent.
    /// </summary>
    private Camera playerCam;

    /// <summary>
    /// Camera mirrored in LateUpdate: the player camera while its object is active, otherwise the
    /// noclip debug camera.
    /// </summary>
    private Camera updateCam;

    private RenderTexture portalTexture;

    private Material portalMaterial;

    [HideInInspector]
    public bool hasPlayer = false;

    /// <summary>
    /// Near clip from before any changes, restored by UpdateClipping.
    /// </summary>
    private float normalNearClip;

    [SerializeField]
    private bool usesStartPos = false;
    private bool lookingAway
    {
        get
        {
            if (PlayerData.instace == null || PlayerData.instace.playerTransform == null || PlayerData.instace.playerCameraTransform == null)
            {
                return false;
            }
            float dot = Vector3.Dot((PlayerData.instace.playerTransform.position - transform.position).normalized, PlayerData.instace.playerCameraTransform.forward);
            float distance = Vector3.Distance(PlayerData.instace.playerTransform.position, transform.position);

            return dot > -0.35f && distance > 5f;
        }
    }
    private bool pairPortalCloser
    {
        get
        {
            if (twoWayPortalPair == null)
            {
                return false;
            }
            return Vector3.Distance(transform.position, PlayerData.instace.playerTransform.position) >= Vector3.Distance(twoWayPortalPair.transform.position, PlayerData.instace.playerTransform.position);
        }
    }

    /// <summary>
    /// Opposite portal of a two-way pair. While this portal is in range and visible, it sets the
    /// pair's pairportalFix so the pair keeps its camera on.
    /// </summary>
    [Header("Used to fix when walking backwards trough two way portal")]
    [SerializeField]
    private Portal twoWayPortalPair;

    [HideInInspector]
    public bool pairportalFix;

    private Camera pairPortalCamera;

    [SerializeField]
    private bool usePortalHandler = false;

    [ShowIf("usePortalHandler")]
    [InfoBox("This is used to find other portals witht he same key make them recursive with eachoter")]
    [SerializeField]
    private string portalHandlerKey;

    /// <summary>
    /// Highest depth index used, so the pool holds up to maxRecursions + 1 cameras. When a leader
    /// exists, the leader's value applies instead.
    /// </summary>
    [Range(0, 25)][MinValue(0)]
    [SerializeField]
    private int maxRecursions = 1;

    // Used to keep track of the depth
    [ReadOnly][ShowIf("recursiveFix")][SerializeField]
    private bool isDepthPortal = false;

    /// <summary>
    /// Level in the current recursive pass; LateUpdate resets it to 0.
    /// </summary>
    [ReadOnly][ShowIf("recursiveFix")][SerializeField]
    private int recursionDepth = 0;

    /// <summary>
    /// Portal that started the current recursive pass; null when this portal leads.
    /// </summary>
    [ReadOnly][ShowIf("recursiveFix")][SerializeField]
    private Portal recursionLeader;

    /// <summary>
    /// Set by CheckIfRecursive once recursivePortals is non-empty; turns on the camera pool.
    /// </summary>
    [HideInInspector]
    public bool recursiveFix = false;
    /// <summary>
    /// Portal camera depth from Start, restored each LateUpdate after recursion lowered it.
    /// </summary>
    private float baseCameraDepth = 0;

    public event System.Action<Camera> onRecursiveUpdate;

    /// <summary>
    /// Portal cameras sit this many depth units below the main camera and each recursion level one
    /// lower. Lower depth renders first, so their textures are ready before the main view.
    /// </summary>
    public const int CAMERA_DEPTH_OFFSET = 5;

    /// <summary>
    /// Portal reached at depth 0 while this one had a leader; Update clears that portal's recursion
    /// state after a teleport.
    /// </summary>
    private Portal closestRecursivePortal;

    [ReadOnly][ShowIf(nameof(recursiveFix))][SerializeField]
    private Portal subscribedRecursivePortal;

    /// <summary>
    /// Records that this portal turned the mask camera on, so it turns it off only when it leaves
    /// range.
    /// </summary>
    private bool maskWasActive;

    /// <summary>
    /// Order matters: renderObj is resolved before its start position is read, and CreateMaterials
    /// gives portalCamera its texture before any clones copy it.
    /// </summary>
    private void Start()
    {
        // Example: with the main camera at depth -1 the portal camera gets -6.
        portalCamera.depth = Camera.main.depth - CAMERA_DEPTH_OFFSET;
        baseCameraDepth = portalCamera.depth;

        if (renderObj == null)
        {
            usesStartPos = true;
            renderObj = this.gameObject;
        }

        col = GetComponent<BoxCollider>();

        renderObjStartPos = renderObj.transform.localPosition;

        SetStartPos(transform.position);

        CreateMaterials();

        CheckIfRecursive();

        // The fallback to Camera.main covers a missing PlayerData.
        playerCam = PlayerData.instace?.GetPlayerCameraTransform.GetComponent<Camera>() ?? Camera.main;

        if (usePortalHandler)
        {
            RecursivePortalHandler.Instance.AddRecursivePortal(portalHandlerKey, this);
        }
    }

    /// <summary>
    /// Registration follows the enabled state: added on every enable, removed on every disable.
    /// </summary>
    private void OnEnable() => PortalMaskManager.AddPortal(transform, cameraRenderDistance);

    private void OnDisable() => PortalMaskManager.RemovePortal(transform);

    [ContextMenu("Check recursive")]
    private void CheckIfRecursive()
    {
        if (recursivePortals.Count > 0 && !recursiveFix)
        {
            recursiveCameras.Add(portalCamera);
            recursiveFix = true;
        }
    }

    /// <summary>
    /// Drops duplicates and ignored portals; the first accepted portal switches this one to
    /// recursive mode.
    /// </summary>
    public void AddRecursivePortal(Portal newPortal)
    {
        if (recursivePortals.Contains(newPortal) || ignorePortals.Contains(newPortal))
        {
            return;
        }
        recursivePortals.Add(newPortal);

        CheckIfRecursive();
    }
    /// <summary>
    /// Each portal gets its own texture and material instance, so changing one does not affect the
    /// others.
    /// </summary>
    private void CreateMaterials()
    {
        if (portalShader == null)
        {
            portalShader = PortalController.Instance.GetShader;
        }

        normalNearClip = portalCamera.nearClipPlane;

        // Fixed 960x540 with a 24-bit depth buffer, independent of screen size.
        portalTexture = new RenderTexture(960, 540, 24);
        portalTexture.enableRandomWrite = true;
        portalCamera.targetTexture = portalTexture;

        portalMaterial = new Material(portalShader);

        portalMaterial.SetTexture("_PortalTexture", portalTexture);
        portalMaterial.SetFloat("_Mindistance", visableDistance);
        portalMaterial.SetFloat("_FadeSpeed", fadeSpeed);

        if (useMultipleRenderObjects)
        {
            for (int i = 0; i < renderObjs.Length; i++)
            {
                // The first mapping entry whose RenderObjSlot equals the index picks the slot.
                // With no match or a null array, the whole material is replaced. Example: entry
                // {RenderObjSlot 1, MaterialSlot 2} places the portal material only in slot 2 of
                // renderObjs[1].
                if (renderObjMatSlot != null)
                {
                    bool foundSlot = false;

                    for (int j = 0; j < renderObjMatSlot.Length; j++)
                    {
                        if (renderObjMatSlot[j].RenderObjSlot == i)
                        {
                            // Renderer.materials returns a copy, so the array is edited and
                            // assigned back.
                            Material[] mat = renderObjs[i].GetComponent<MeshRenderer>().materials;
                            mat[renderObjMatSlot[j].MaterialSlot] = portalMaterial;
                            renderObjs[i].GetComponent<MeshRenderer>().materials = mat;

                            foundSlot = true;
                            break;
                        }
                    }
                    if (foundSlot)
                    {
                        continue;
                    }

                }
                renderObjs[i].GetComponent<MeshRenderer>().material = portalMaterial;
            }
        }
        else
        {
            renderObj.GetComponent<MeshRenderer>().material = portalMaterial;
        }
    }

    /// <summary>
    /// Decides whether the camera runs this frame, nudges the mesh, then tests for a crossing from
    /// lastPlayerPos. Early returns leave lastPlayerPos from the last frame that reached the end.
    /// </summary>
    void Update()
    {
        if (PlayerData.instace.GetPlayerCameraTransform == null || PlayerData.instace.Noclip)
        {
            return;
        }
        Vector3 thisPlayerPos;

        if (!pairportalFix)
        {
            if (PlayerData.instace.playerTransform == null)
            {
                return;
            }

            // Out of range: leader and plain portals turn their cameras off. A portal used as a
            // depth portal keeps its camera on because another portal renders through it.
            if (Vector3.Distance(PlayerData.instace.playerTransform.position, transform.position) > cameraRenderDistance)
            {
                if (recursiveFix)
                {
                    if (!isDepthPortal)
                    {
                        DisableAllRecursiveCameras();
                        portalCamera.gameObject.SetActive(false);
                    }
                    else
                    {
                        portalCamera.gameObject.SetActive(true);
                    }
                }
                else
                {
                    portalCamera.gameObject.SetActive(false);
                }

                // Gives up what this portal holds: the pair's two-way flag, the skybox slot and
                // the mask camera it turned on.
                if (twoWayPortalPair != null)
                {
                    twoWayPortalPair.DisableTwoWayFix();
                }
                if (PhysicalSkybox.Instance?.currentPortal == this)
                {
                    PhysicalSkybox.Instance.currentPortal = null;
                }

                if (maskWasActive)
                {
                    maskWasActive = false;
                    MainCameraMover.instance.maskCam.gameObject.SetActive(false);
                }
                return;
            }

            // Tested against the main camera frustum using the render object's renderer bounds.
            if (!IsVisibleFromCamera(MainCameraMover.instance.getCamera))
            {
                portalCamera.gameObject.SetActive(false);
                return;
            }

            // Gives the pair this camera and flags it, so the pair keeps rendering while this
            // portal is in view.
            if (twoWayPortalPair != null && !twoWayPortalPair.pairportalFix)
            {
                twoWayPortalPair.EnableTwoWayFix(portalCamera);
            }

            if (!portalCamera.gameObject.activeSelf)
            {
                portalCamera.gameObject.SetActive(true);
            }

            // Driven directly by the player again, so it stops being another portal's depth
            // portal: clones are turned off and post processing is restored.
            if (isDepthPortal)
            {
                DisableAllRecursiveCameras();
                recursionLeader = null;
                isDepthPortal = false;

                UniversalAdditionalCameraData additionalCameraData;
                if (portalCamera.TryGetComponent(out additionalCameraData))
                {
                    additionalCameraData.renderPostProcessing = true;
                }
            }

            if (MainCameraMover.instance != null && MainCameraMover.instance.maskCam != null)
            {
                if (!MainCameraMover.instance.maskCam.gameObject.activeSelf)
                {
                    MainCameraMover.instance.maskCam.gameObject.SetActive(true);
                    maskWasActive = true;
                }
            }
        }
        else if (!portalCamera.gameObject.activeSelf)
        {
            // While pairportalFix is set, the camera stays on with no range or visibility checks.
            portalCamera.gameObject.SetActive(true);
        }

        // Crossing tests use the camera position, while the nudge distance below uses the body
        // position.
        thisPlayerPos = PlayerData.instace.playerCameraTransform.position;

        if (!useMultipleRenderObjects && !disableMotion)
        {
            Bounds colBounds = new Bounds(renderObj.transform.position + center, size);

            if (!useCustomCollision)
            {
                colBounds = new Bounds(col.bounds.center, col.bounds.size);
            }

            // Distance from the body to the nearest point of the bounds; 0 when inside.
            float distToPlayer = Vector3.Distance(PlayerData.instace.playerTransform.position, colBounds.ClosestPoint(PlayerData.instace.playerTransform.position));

            if (distToPlayer < distanceToStartMovePortal)
            {
                extraMoveDistance = 1 - (distToPlayer / distanceToStartMovePortal);
            }
            else
            {
                extraMoveDistance = 0;
            }

            if (usesStartPos)
            {
                if (customFacingDirection != Vector3.zero)
                {
                    // Applied to the stored start each frame, so the object returns to its start
                    // once the player moves away.
                    transform.position = startPos + customFacingDirection.normalized * extraMoveDistance * distanceToMovePortal;
                }
                else
                {
                    transform.position = startPos + transform.right * extraMoveDistance * distanceToMovePortal;
                }
            }
            else
            {
                if (customFacingDirection != Vector3.zero)
                {
                    renderObj.transform.localPosition = renderObjStartPos + customFacingDirection.normalized * extraMoveDistance * distanceToMovePortal;
                }
                else
                {
                    renderObj.transform.localPosition = renderObjStartPos + renderObj.transform.right * extraMoveDistance * distanceToMovePortal;
                }

            }
        }

        // After teleporting, if this portal leads a recursive pass, the stored depth-0 portal is
        // released from it and gets post processing back.
        if (PlayerInCollision(thisPlayerPos))
        {
            Teleport();

            if (recursiveFix && recursionLeader == null && closestRecursivePortal != null)
            {
                if (closestRecursivePortal.portalCamera.TryGetComponent(out UniversalAdditionalCameraData cameraData))
                {
                    cameraData.renderPostProcessing = true;
                }

                closestRecursivePortal.recursionLeader = null;
                closestRecursivePortal.isDepthPortal = false;
            }
        }

        // Kept for the next frame's crossing test and for Teleport, which maps this point through
        // the portal.
        lastPlayerPos = PlayerData.instace.playerCameraTransform.position;
    }

    /// <summary>
    /// With disableTeleport and keepEvent both set, only events and exit-portal spawning run. With
    /// disableTeleport alone, nothing runs.
    /// </summary>
    public void Teleport()
    {
        if (disableTeleport && !keepEvent)
        {
            return;
        }
        preTeleport.Invoke();

        if (!disableTeleport)
        {
            Vector3 playerVelocity = PlayerController.Instance.GetCurrentVelocity();
            Vector3 cameraForward = portalCamera.transform.forward;

            // Normally maps a local point to (-x, -y, z), a half turn about z; upside down it maps
            // to (x, -y, -z). Example: (0.2, 0.5, -1) becomes (-0.2, -0.5, -1) before it is placed
            // in pairPortal's space.
            Vector3 invertAxis = isUpsideDown ? new Vector3(-1, 1, 1) : new Vector3(1, 1, -1);

            // Maps the point from before the crossing, not the current one.
            Vector3 localOffset = transform.InverseTransformPoint(lastPlayerPos);
            localOffset = Vector3.Scale(-localOffset, invertAxis);

            Vector3 teleportPos = pairPortal.transform.TransformPoint(localOffset);

            Vector3 lookOffset = MainCameraMover.instance.CameraOffset;

            Vector3 upsideDownOffset = isUpsideDown ? lookOffset : lookOffset * -1;

            // Velocity is rotated through portalCamera's transform, and the destination is
            // advanced by one frame of the new velocity.
            Vector3 newVelocity = PlayerController.Instance.ExternalRotateVelocity(playerVelocity, portalCamera.transform);
            MainCameraMover.instance.SetCameraForward(cameraForward);

            PlayerData.instace.playerController.SetVelocity(newVelocity);
            PlayerData.instace.playerController.TeleportToPointInstant(teleportPos + upsideDownOffset + portalSpecificAddedPosition + newVelocity * Time.deltaTime);

            // Both cameras render immediately, so their textures show the new viewpoint this
            // frame. The destination camera is first placed from this portal's camera.
            if (twoWayPortalPair != null)
            {
                twoWayPortalPair.portalCamera.Render();
            }
            Portal pPortal = pairPortal.GetComponent<Portal>();
            if (pPortal != null)
            {
                pPortal.hasPlayer = true;

                if (pPortal.portalCamera != null)
                {
                    pPortal.UpdateCameraTransform(portalCamera);
                    pPortal.portalCamera.Render();
                }
            }

            // PlayerInCollision needs more than 2 frames since the last portal, so this blocks an
            // immediate crossing back.
            PlayerData.instace.timeSinceLastPortal = 0;
            PlayerData.instace.framesSinceLastPortal = 0;

            PlayerData.instace.lastPortalUsed = gameObject;
        }

        if (hasExitPortal)
        {
            ExitPortalController.Instance?.SpawnExitPortal(this, exitPortalExtraBounds);
        }

        onTeleport.Invoke();

        // Unity defers Destroy to the end of the frame.
        if (destroyOnTeleport)
        {
            GameObject.Destroy(gameObject);
        }
    }

    /// <summary>
    /// For each listed portal near enough to this camera, takes a camera for this level and one for
    /// the next from the pools. It claims that portal for the current leader and calls its
    /// UpdateCameraTransform, which calls back here. Only returning to the leader raises the depth,
    /// which ends the pass past maxRecursions.
    /// </summary>
    private void UpdateDepthPortals()
    {
        foreach (Portal recursivePortal in recursivePortals)
        {
            if (Vector3.Distance(recursivePortal.transform.position, portalCamera.transform.position) <= recursivePortal.cameraRenderDistance)
            {
                // A portal that lists itself at the top level sees itself, so that case mirrors
                // the player camera rather than the current one.
                bool isTheSamePortal = recursivePortal == this && recursionDepth == 0;

                Camera thisCamera;
                Camera newCamera;

                // Example with maxRecursions 1: the first return to the leader raises its depth
                // from 0 to 1; the next makes it 2, which returns and skips any remaining portals
                // in this loop.
                if (recursionLeader != null && recursivePortal == recursionLeader)
                {
                    recursivePortal.recursionDepth++;

                    if (recursivePortal.recursionDepth > recursivePortal.maxRecursions)
                    {
                        return;
                    }

                    bool isThis = recursivePortal == this;

                    // When this portal is the leader, its current camera is one level below the
                    // depth just raised.
                    thisCamera = GetRecursiveCameraAtDepth(isThis ? recursionDepth - 1 : recursionDepth);
                    newCamera = recursivePortal.GetRecursiveCameraAtDepth(recursivePortal.recursionDepth);
                }
                else
                {
                    thisCamera = GetRecursiveCameraAtDepth(recursionDepth);
                    newCamera = recursivePortal.GetRecursiveCameraAtDepth(recursionDepth);
                }

                if (newCamera.TryGetComponent(out UniversalAdditionalCameraData cameraData))
                {
                    cameraData.renderPostProcessing = false;
                }

                // Claims the other portal unless it is the leader, which keeps its own state.
                if (recursivePortal != recursionLeader)
                {
                    if (recursivePortal != this)
                    {
                        recursivePortal.isDepthPortal = true;
                    }
                    recursivePortal.recursionLeader = recursionLeader == null ? this : recursionLeader;
                    recursivePortal.recursionDepth = recursionDepth;
                }

                // Each level renders before the camera looking through it. Example: base -6 gives
                // -7 for the next level.
                newCamera.depth = thisCamera.depth - 1;

                if (recursionLeader != null && recursionDepth == 0)
                {
                    closestRecursivePortal = recursivePortal;
                }

                if (!isTheSamePortal)
                {
                    recursivePortal.UpdateCameraTransform(thisCamera);
                }
                else if (isTheSamePortal)
                {
                    if (thisCamera.TryGetComponent(out UniversalAdditionalCameraData data))
                    {
                        data.renderPostProcessing = true;
                    }

                    recursivePortal.UpdateCameraTransform(playerCam);
                }
            }
        }
    }
    /// <summary>
    /// Clamps the depth to the leader's maxRecursions (or its own), then activates and returns the
    /// pooled camera. Missing levels are cloned from portalCamera under the same parent. Example:
    /// with only portalCamera pooled and depth 2, clones are added at indices 1 and 2.
    /// </summary>
    public Camera GetRecursiveCameraAtDepth(int depth)
    {
        depth = Mathf.Min(depth, recursionLeader == null ? maxRecursions : recursionLeader.maxRecursions);

        if (recursiveCameras.Count > depth)
        {
            recursiveCameras[depth].gameObject.SetActive(true);
            return recursiveCameras[depth];
        }
        else
        {
            for (int i = 0; i <= depth; i++)
            {
                if (recursiveCameras.Count > i && recursiveCameras[i] != null)
                {
                    recursiveCameras[i].gameObject.SetActive(true);
                    continue;
                }

                recursiveCameras.Add(Instantiate(portalCamera, portalCamera.transform.parent));
                recursiveCameras[i].gameObject.SetActive(true);
            }
        }

        if (recursiveCameras[depth] == null)
        {
            Debug.LogError($"Recursive camera not found at depth {depth} | \n {recursiveCameras}", this);
        }

        return recursiveCameras[depth];
    }

    /// <summary>
    /// Starts at 1: index 0 is portalCamera, which callers switch separately.
    /// </summary>
    private void DisableAllRecursiveCameras()
    {
        for (int i = 1; i < recursiveCameras.Count; i++)
        {
            recursiveCameras[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps indices 0 to maxRecursions and turns off the rest. Example: maxRecursions 1 with 4
    /// pooled cameras turns off indices 2 and 3.
    /// </summary>
    private void DisableAllExcessRecursiveCameras()
    {
        int camerasToHave = recursionLeader == null ? maxRecursions + 1 : recursionLeader.maxRecursions + 1;
        if (camerasToHave >= recursiveCameras.Count)
        {
            return;
        }
        for (int i = camerasToHave; i < recursiveCameras.Count; i++)
        {
            recursiveCameras[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True only if the camera is on the up side of the portal plane, more than two frames have
    /// passed since the last portal, and the path since last frame crosses the plane inside the
    /// box.
    /// </summary>
    private bool PlayerInCollision(Vector3 thisPlayerPos)
    {
        if (disableCollision)
        {
            return false;
        }

        bool cross = Vector3.Dot(thisPlayerPos - transform.position, transform.up * -1) < 0;
        bool canTeleport = PlayerData.instace.framesSinceLastPortal > 2;

        bool moveThruPortal = CheckPortalCrossing(thisPlayerPos, lastPlayerPos);

        return cross && canTeleport && moveThruPortal;
    }
    /// <summary>
    /// Samples the segment in steps of at most 0.1 units, with at least two intervals, and returns
    /// at the first sample inside the box whose side differs from lastPos. Example: a 0.35 move
    /// gives ceil(3.5) = 4 intervals, sampled at t = 0, 0.25, 0.5, 0.75 and 1. Mathf.Sign gives 1
    /// for 0, so a point on the plane counts as the positive side.
    /// </summary>
    private bool CheckPortalCrossing(Vector3 currentPos, Vector3 lastPos)
    {
        int dividedSteps = Mathf.Max(2, Mathf.CeilToInt(Vector3.Distance(currentPos, lastPos) / .1f));

        for (int i = 0; i <= dividedSteps; i++)
        {
            float t = (float)i / dividedSteps;

            Vector3 interpolated = Vector3.Lerp(lastPos, currentPos, t);

            if (IsPositionInPortalBounds(interpolated))
            {
                float currentSide = Vector3.Dot(interpolated - transform.position, -transform.up);
                float lastSide = Vector3.Dot(lastPos - transform.position, -transform.up);

                if (Mathf.Sign(currentSide) != Mathf.Sign(lastSide))
                {
                    return true;
                }
            }
        }
        return false;
    }
    private bool IsPositionInPortalBounds(Vector3 worldPos)
    {
        // Rotates into the frame turned by colRotation, without scale, then tests the open box
        // center plus or minus size/2, so points on a face count as outside.
        Vector3 localPos = Quaternion.Inverse(transform.rotation * Quaternion.Euler(colRotation)) * (worldPos - transform.position);
        Vector3 halfSize = size * 0.5f;

        bool inXRange = localPos.x > center.x - halfSize.x && localPos.x < center.x + halfSize.x;
        bool inYRange = localPos.y > center.y - halfSize.y && localPos.y < center.y + halfSize.y;
        bool inZRange = localPos.z > center.z - halfSize.z && localPos.z < center.z + halfSize.z;

        return inXRange && inYRange && inZRange;
    }
    /// <summary>
    /// Uses renderObj's renderer bounds, not the collider; false when the camera or renderer is
    /// missing.
    /// </summary>
    private bool IsVisibleFromCamera(Camera cam)
    {
        if (cam == null || renderObj == null)
        {
            return false;
        }

        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);
        Renderer rend = renderObj.GetComponent<Renderer>();

        if (rend == null)
        {
            return false;
        }

        return GeometryUtility.TestPlanesAABB(planes, rend.bounds);
    }
    /// <summary>
    /// Depth portals only trim their pools here, because their leader positions their cameras.
    /// </summary>
    private void LateUpdate()
    {
        if (!portalCamera.gameObject.activeSelf)
        {
            return;
        }
        if (isDepthPortal)
        {
            DisableAllExcessRecursiveCameras();
            return;
        }

        updateCam = playerCam.gameObject.activeSelf ? playerCam : DebugGame.Instance.NoclipCamera;

        if (updateCam != null)
        {
            // Claims PhysicalSkybox's currentPortal when it is empty or when this portal is closer
            // to the player camera than the current holder.
            if (PhysicalSkybox.Instance != null)
            {
                if (PhysicalSkybox.Instance.currentPortal != null)
                {
                    if (Vector3.Distance(transform.position, playerCam.transform.position) < Vector3.Distance(PhysicalSkybox.Instance.currentPortal.transform.position, playerCam.transform.position))
                    {
                        PhysicalSkybox.Instance.currentPortal = this;
                    }
                }
                else
                {
                    PhysicalSkybox.Instance.currentPortal = this;
                }
            }
            // Resets recursion state so the coming pass starts at depth 0 with this portal as
            // leader.
            if (recursiveFix)
            {
                DisableAllExcessRecursiveCameras();
                recursionLeader = null;
                portalCamera.depth = baseCameraDepth;
                recursionDepth = 0;
            }

            UpdateCameraTransform(updateCam);
        }
    }

    /// <summary>
    /// Copies the source camera's projection and moves the working camera to the source's mirrored
    /// position and rotation behind pairPortal. It then sets near clipping and, in recursive mode,
    /// continues into UpdateDepthPortals.
    /// </summary>
    public void UpdateCameraTransform(Camera camera)
    {
        if (camera == null)
        {
            Debug.Log("Portal camera was null", this);
        }
        if (pairPortal == null)
        {
            return;
        }

        Camera WorkingCamera = portalCamera;

        // Above depth 0 the pooled camera for that depth is moved instead of portalCamera.
        if(recursiveFix && recursionDepth > 0)
        {
            WorkingCamera = GetRecursiveCameraAtDepth(recursionDepth);
        }

        if(recursiveFix && WorkingCamera.gameObject.activeSelf)
        {
            WorkingCamera.gameObject.SetActive(true);
        }

        WorkingCamera.projectionMatrix = camera.projectionMatrix;

        // Directions normally become (-x, -y, z). Upside down they are kept, then turned 180
        // degrees about x into (x, -y, -z). Positions and directions thus get the same mapping as
        // in Teleport.
        Vector3 invertAxis = isUpsideDown ? new Vector3(-1, 1, 1) : new Vector3(1, 1, -1);
        Vector3 invertDirection = isUpsideDown ? new Vector3(1, 1, 1) : new Vector3(-1, -1, 1);


        Vector3 localOffset = transform.InverseTransformPoint(camera.transform.position);
        localOffset = Vector3.Scale(-localOffset, invertAxis);

        WorkingCamera.transform.position = pairPortal.transform.TransformPoint(localOffset);



        Vector3 localCameraDir = transform.InverseTransformDirection(camera.transform.forward);
        Vector3 lockCameraUp = transform.InverseTransformDirection(camera.transform.up);

        localCameraDir = new Vector3(localCameraDir.x * invertDirection.x, localCameraDir.y * invertDirection.y, localCameraDir.z * invertDirection.z);
        lockCameraUp = new Vector3(lockCameraUp.x * invertDirection.x, lockCameraUp.y * invertDirection.y, lockCameraUp.z * invertDirection.z);

        if (isUpsideDown)
        {
            localCameraDir = Quaternion.Euler(180, 0, 0) * localCameraDir;
            lockCameraUp = Quaternion.Euler(180, 0, 0) * lockCameraUp;
        }

        Vector3 worldCameraDir = pairPortal.transform.TransformDirection(localCameraDir);
        Vector3 worldCameraUp = pairPortal.transform.TransformDirection(lockCameraUp);

        // Passing the mapped up vector keeps the source camera's roll.
        WorkingCamera.transform.rotation = Quaternion.LookRotation(worldCameraDir, worldCameraUp);

        if (hasCustomClipPlain)
        {
            UpdateClipping();
        }
        else if (disableDistanceClip)
        {
            WorkingCamera.nearClipPlane = .01f;
        }
        else
        {
            // The near plane sits at the camera's distance from the pair portal's pivot, cutting
            // away geometry between the camera and the exit.
            WorkingCamera.nearClipPlane = Vector3.Distance(WorkingCamera.transform.position, pairPortal.transform.position);
        }

        if (recursiveFix)
        {
            UpdateDepthPortals();
        }

        onCameraUpdatePosition?.Invoke();
    }

    /// <summary>
    /// Expresses the exit plane in portalCamera's view space and gives the camera an oblique
    /// projection whose near plane lies on it. Within 0.1 units of the plane, the main camera's
    /// ordinary projection is used instead.
    /// </summary>
    private void UpdateClipping()
    {
        Transform pTransform = pairPortal.transform;

        //Create plane with normal
        Vector3 planePos = usesClipFix ? pTransform.position + clipFixPos : pTransform.position;

        Vector3 planeNormal;
        if (usesClipFix)
        {
            planeNormal = Quaternion.Euler(clipFixRot.x, clipFixRot.y, clipFixRot.z) * -Vector3.up;
        }
        else
        {
            planeNormal = -pairPortal.transform.up;
        }

        //Put plane into the cameras space
        Vector3 cameraSpacePos = portalCamera.worldToCameraMatrix.MultiplyPoint(planePos);
        Vector3 cameraSpaceNormal = portalCamera.worldToCameraMatrix.MultiplyVector(planeNormal).normalized;

        // Plane as (n, d), where view-space points p with dot(n, p) + d = 0 lie on it. Example:
        // plane point (0, 0, -3) with normal (0, 0, 1) gives d = 3.
        float distance = -Vector3.Dot(cameraSpacePos, cameraSpaceNormal);
        if (Mathf.Abs(distance) > .1)
        {
            Vector4 clipPlane = new Vector4(cameraSpaceNormal.x, cameraSpaceNormal.y, cameraSpaceNormal.z, distance);

            // Built from the main camera's projection, replacing the projection
            // UpdateCameraTransform copied from the source camera.
            portalCamera.projectionMatrix = MainCameraMover.instance.getCamera.CalculateObliqueMatrix(clipPlane);
            portalCamera.nearClipPlane = normalNearClip;
        }
        else
        {
            portalCamera.projectionMatrix = MainCameraMover.instance.getCamera.projectionMatrix;
            portalCamera.nearClipPlane = normalNearClip;
        }
    }
    /// <summary>
    /// Called by the two-way pair while it is in view; stores its camera and holds this portal's
    /// camera on.
    /// </summary>
    public void EnableTwoWayFix(Camera cam)
    {
        pairPortalCamera = cam;
        pairportalFix = true;
    }
    public void DisableTwoWayFix()
    {

        pairportalFix = false;
    }

    /// <summary>
    /// Lets other code move the base position the nudge offsets from.
    /// </summary>
    public void SetStartPos(Vector3 pos)
    {
        startPos = pos;
    }
    public void ChangeDisableTeleport(bool isDiabled)
    {
        disableTeleport = isDiabled;
    }

    /// <summary>
    /// Clears hasPlayer whenever any collider leaves this trigger.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (hasPlayer)
        {
            hasPlayer = false;
        }
    }

    private bool IsLookingAtObject(Transform looker, Transform Object)
    {
        float dot = Vector3.Dot((looker.position - Object.position).normalized, looker.forward);
        return dot > -0.35f;
    }

    /// <summary>
    /// Draws the exit bounds, the start position, the pair's box and a link line, then this
    /// portal's crossing box in the frame rotated by colRotation. The matrix is set last because it
    /// is not restored afterwards.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (pairPortal == null)
        {
            return;
        }

        if (hasExitPortal)
        {
            Matrix4x4 oldMatrix = Gizmos.matrix;
            // Centered at the pair portal plus the bounds center, rotated like renderObj, and
            // sized as renderObj's local scale plus the bounds size.
            Gizmos.matrix = Matrix4x4.TRS(pairPortal.transform.position + exitPortalExtraBounds.center, renderObj.transform.rotation, Vector3.one);
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(Vector3.zero, renderObj.transform.localScale + exitPortalExtraBounds.size);
            Gizmos.matrix = oldMatrix;
        }

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(startPos, 1);

        if (pairPortal.GetComponent<Portal>() != null)
        {
            Gizmos.DrawWireCube(pairPortal.transform.position + pairPortal.GetComponent<Portal>().center, pairPortal.GetComponent<Portal>().size);
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position + center, pairPortal.transform.position + pairPortal.GetComponent<Portal>().center);
        }
        else
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position + center, pairPortal.transform.position);
        }

        Gizmos.color = Color.green;

        Quaternion worldRotation = transform.rotation * Quaternion.Euler(colRotation);
        Gizmos.matrix = Matrix4x4.TRS(transform.position, worldRotation, transform.lossyScale);

        Gizmos.DrawWireCube(center, size);
    }
}
