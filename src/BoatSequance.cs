/*
 * Drives a scripted boat voyage toward a tower, and a later ending run to a point beside that
 * tower. Init, called from Start, records the start point and a flat direction to the tower, sets
 * an endpoint distanceToMove along that direction, and puts the boat under the mover's transform.
 * BoatWheel calls StartMoving and later StartEnd. FixedUpdate then eases realSpeed, advances
 * boatPos and hands it to mover.wantedMovePos, while it rescales and shifts the tower. When the
 * voyage stops, WaitForPortal shows the portal once the player looks away. The trigger callbacks
 * link the player to the mover and manage the sea ambiance.
 */
using System.Collections;
using Unity.VisualScripting;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BoatSequance : MonoBehaviour
{
    [SerializeField]
    private BoatMover mover;
    [SerializeField]
    private Transform boat;
    [SerializeField]
    private Transform towerParent;
    [SerializeField]
    private GameObject toggleableWall;
    [SerializeField]
    private GameObject portal;
    [SerializeField]
    private GameObject boatPortalHolder;
    [SerializeField]
    private BoatWheel wheel;
    [SerializeField]
    private GenericInteractable engineInteractable;

    [SerializeField]
    private AudioClip boatStart;
    [SerializeField]
    private AudioClip boatLoop;
    [SerializeField]
    private AudioClip engineBreak;
    [SerializeField]
    private AudioClip seaAmbiance;
    GameObject boatLoopObj;

    /// <summary>
    /// Added to the engine source's object in Init. SlowAudio is fired once per braking phase.
    /// </summary>
    AudioSlowDown slowDown;

    [SerializeField]
    private float speed = 1;
    [SerializeField]
    private float endSpeed = 1;
    [SerializeField]
    private float easeSpeed = 0.5f;
    /// <summary>
    /// Divides realSpeed to give the tower's growth rate per second. With realSpeed 1 and a divider
    /// of 150, the scale moves 1/150 units per second.
    /// </summary>
    [SerializeField]
    private float towerScaleDivider = 150;
    [SerializeField]
    private float distanceToMove = 250;
    /// <summary>
    /// Offset from the tower to the ending's target. Only x and z matter, because the target takes
    /// the boat's height.
    /// </summary>
    [SerializeField]
    private Vector3 islandEndpointDistanceFromTower = new Vector3(0, 0, 5);

    bool keepAmbiance;

    [Header("Screenshake")]
    [SerializeField]
    private float magnitude = 0.0075f;

    AudioSource engineSource;
    AudioSource ambianceSource;

    bool playerInHut;

    Transform boatParent;

    /// <summary>
    /// Current eased speed in units per second. It approaches speed during the voyage and endSpeed
    /// during the ending.
    /// </summary>
    float realSpeed;

    bool parented;

    bool boatIsMoving;

    bool boatHasMoved;

    bool endingStarted;
    bool endingInit;

    /// <summary>
    /// Unit vector from the boat to the tower, flattened to the boat's height, so its y part is
    /// zero.
    /// </summary>
    Vector3 dir;

    Vector3 endPoint;

    Vector3 towerScale;

    Vector3 startPoint;

    Vector3 towerEndpoint;

    /// <summary>
    /// Holds the tower's local position under boatParent during the voyage. EndMovement overwrites
    /// it with the tower's world position when the ending starts.
    /// </summary>
    Vector3 TowerstartPos;

    Vector3 TowerStartsize;

    Vector3 TowerEndScale;

    Vector3 endBoatStart;

    bool hasSlowedDown;

    bool waitForPortalSpawn;

    bool playAmbianceOnReEnter;

    /// <summary>
    /// distanceToMove divided by speed, taken before braking cuts speed. Braking multiplies
    /// easeSpeed by it, and the end of the voyage divides it back out.
    /// </summary>
    float slowDownDist;

    /// <summary>
    /// Stays 1 until the first EndMovement step computes it, so 1 marks a value not yet set.
    /// </summary>
    private float multiplier = 1;

    float startPitch;

    float startVolume;

    /// <summary>
    /// Target position of the boat. FixedUpdate copies it to mover.wantedMovePos on every step.
    /// </summary>
    Vector3 boatPos;

    private bool isInitialized;
    private bool setToMiddle;

    void Start()
    {
        Init();
    }

    void Init()
    {
        // A second run would read startPoint again from a boat that has moved, and would add
        // another AudioSlowDown.
        if (isInitialized)
            return;

        toggleableWall.SetActive(false);
        engineInteractable.CanInteract = false;
        startPoint = boat.position;
        boatPos = startPoint;
        transform.parent = boat;
        dir = (new Vector3(towerParent.position.x, boat.position.y, towerParent.position.z) - boat.position).normalized;
        endPoint = boat.transform.position + dir * distanceToMove;
        boatParent = mover.transform;
        // The mover's transform is lined up with the boat before the boat is parented to it, so
        // the boat keeps its world pose.
        boatParent.position = boat.position;
        boatParent.rotation = boat.rotation;
        boat.parent = boatParent;
        portal.SetActive(false);
        slowDownDist = distanceToMove / speed;
        engineSource = gameObject.GetComponent<AudioSource>();
        startPitch = engineSource.pitch;
        startVolume = engineSource.volume;
        slowDown = engineSource.gameObject.AddComponent<AudioSlowDown>();
        isInitialized = true;
    }

    /// <summary>
    /// Puts the voyage straight into its finished state: wheel locked, wall up, boatPos at endPoint
    /// and the portal waits to spawn. Only one tower scale step is applied.
    /// </summary>
    private void ForceBoatToMiddle()
    {
        setToMiddle = false;
        wheel.CanInteract = false;
        boatIsMoving = false;
        boatHasMoved = true;
        waitForPortalSpawn = true;
        toggleableWall.SetActive(true);
        TowerStartsize = towerParent.localScale;
        towerParent.parent = boatParent;
        TowerstartPos = towerParent.localPosition;
        towerScale = TowerStartsize + Vector3.one * Vector3.Distance(boatParent.position, startPoint);
        boatPos = endPoint;
        towerParent.localScale = Vector3.MoveTowards(towerParent.localScale, towerScale, (realSpeed / towerScaleDivider) * Time.fixedDeltaTime);
        towerParent.localPosition = TowerstartPos + new Vector3(towerParent.localScale.x / 2 * dir.x, (TowerStartsize.y / 2 - towerParent.localScale.y / 2), towerParent.localScale.z / 2 * dir.z);
        StartCoroutine(WaitForPortal());
        LoadZoneController.Instance.UpdateLoadZones(LoadZone.Lowerdecks, LoadZone.None);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Passes mover.Mover to the player controller so the player rides along. OnTriggerExit
            // undoes this.
            PlayerData.instace.playerController.EnableAttachedRidgidBody(mover.Mover);

            // The ambiance restarts only after the player has left the boat once after the voyage.
            // The looping source is created on the first such return and reused after that.
            if (playAmbianceOnReEnter && ambianceSource == null)
            {
                GameObject ambianceObject = SoundManager.Instance.PlayGlobalLoopingSound(seaAmbiance, 0.5f);
                ambianceSource = ambianceObject.GetComponent<AudioSource>();
            }

            if (playAmbianceOnReEnter && !ambianceSource.isPlaying)
                ambianceSource.Play();

            // The engine becomes usable once the player holds its key. This is checked on every
            // entry.
            if (InventoryController.Instance.HasKey(engineInteractable.GetKeyNum()))
                engineInteractable.CanInteract = true;
        }
    }

    public void StartMoving()
    {
        if (ScreenShake.Instance != null)
            ScreenShake.Instance.Shake(100, magnitude, ScreenShake.ShakeCurveType.ShakeCurve);
        toggleableWall.SetActive(true);
        // Captures the tower's size and its local position under boatParent at departure.
        // FixedUpdate offsets the tower from these values, so this must happen before boatIsMoving
        // is set.
        TowerStartsize = towerParent.localScale;
        towerParent.parent = boatParent;
        TowerstartPos = towerParent.localPosition;
        StartCoroutine(BoatSound());
        boatIsMoving = true;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerData.instace.playerController.DisableAttatchedRidgidBody();

            // Only between the end of the voyage and the start of the ending does leaving hide the
            // portal and stop the ambiance.
            if (boatHasMoved && !endingStarted)
            {
                portal.SetActive(false);
                playAmbianceOnReEnter = true;
                if (!keepAmbiance && ambianceSource != null)
                    ambianceSource.Stop();
            }
        }
    }

    public void StartEnd()
    {
        LoadZoneController.Instance.UpdateLoadZones(LoadZone.None, LoadZone.Lowerdecks);
        if (ScreenShake.Instance != null)
            ScreenShake.Instance.Shake(100, magnitude, ScreenShake.ShakeCurveType.ShakeCurve);
        endingStarted = true;
        // Clears the braking flag so EndMovement can slow the audio again. It also restores the
        // engine volume and pitch captured in Init.
        hasSlowedDown = false;
        engineSource.volume = startVolume;
        engineSource.pitch = startPitch;
        StartCoroutine(BoatSound());
    }

    IEnumerator BoatSound()
    {
        engineSource.clip = boatStart;
        engineSource.volume = 0.5f;
        engineSource.loop = false;
        engineSource.Play();
        // Switches to the looping clip 0.01 seconds before the start clip's length has passed.
        // Both clips play at volume 0.5.
        yield return new WaitForSeconds(boatStart.length - 0.01f);
        engineSource.loop = true;
        engineSource.clip = boatLoop;
        engineSource.volume = 0.5f;
        engineSource.Play();
    }

    IEnumerator BoatBreakShake()
    {
        // A short, strong jolt lasting 0.25 seconds, then a long, low rumble at three quarters of
        // the normal magnitude.
        ScreenShake.Instance.Shake(0.25f, 0.15f, ScreenShake.ShakeCurveType.ShakeCurve);
        yield return new WaitForSeconds(0.25f);
        ScreenShake.Instance.Shake(1000, magnitude * 0.75f, ScreenShake.ShakeCurveType.ShakeCurve);
    }

    public void ForceEndingMovement()
    {
        // Runs one ending step at once, outside FixedUpdate. The first call also captures the
        // ending's start values.
        EndMovement();
    }


    void FixedUpdate()
    {

        // A pending SetBoatToMiddle request is handled here, so it runs on the physics step.
        if(setToMiddle)
            ForceBoatToMiddle();

        if (boatIsMoving)
        {
            // realSpeed moves toward speed by easeSpeed per second from either side. It can
            // overshoot by one step and then correct.
            if (realSpeed < speed)
                realSpeed += easeSpeed * Time.fixedDeltaTime;
            else if (realSpeed > speed)
                realSpeed -= easeSpeed * Time.fixedDeltaTime;

            // Braking starts once the remaining distance is below the value of speed itself.
            // Example: distanceToMove 250 and speed 20 give slowDownDist 12.5. Within 20 units, an
            // easeSpeed of 0.5 becomes 6.25 and speed drops to 1.5, so realSpeed falls quickly
            // toward 1.5. hasSlowedDown limits this to one run per phase.
            if (Vector3.Distance(boatPos, endPoint) < speed && !hasSlowedDown)
            {
                StartCoroutine(BoatBreakShake());
                slowDown.SlowAudio();
                SoundManager.Instance.PlayAudioOnLocation(engineBreak, boatPos, 1, 500, 1, AudioRolloffMode.Logarithmic);
                easeSpeed *= slowDownDist;
                hasSlowedDown = true;
                speed *= 0.075f;
            }

            // The target size is the start size plus one unit on every axis per unit that
            // boatParent has travelled from startPoint. For example, after 40 units a size of 10
            // becomes 50.
            towerScale = TowerStartsize + Vector3.one * Vector3.Distance(boatParent.position, startPoint);

            boatPos = Vector3.MoveTowards(boatPos, endPoint, realSpeed * Time.fixedDeltaTime);
            // The scale only creeps toward that target, at realSpeed / towerScaleDivider per
            // second, so it lags behind the distance travelled.
            towerParent.localScale = Vector3.MoveTowards(towerParent.localScale, towerScale, (realSpeed / towerScaleDivider) * Time.fixedDeltaTime);
            // Shifts the tower by half its current scale along dir's x and z, and down by half its
            // growth in y. If its pivot is centred, this keeps its top at the starting height.
            towerParent.localPosition = TowerstartPos + new Vector3(towerParent.localScale.x / 2 * dir.x, (TowerStartsize.y / 2 - towerParent.localScale.y / 2),  towerParent.localScale.z / 2 * dir.z);

            // Within 10 units the voyage ends: easeSpeed is divided back by slowDownDist if braking
            // scaled it, and the portal waits until its spot is out of view.
            if (Vector3.Distance(boatPos, endPoint) < 10)
            {
                if (hasSlowedDown)
                    easeSpeed /= slowDownDist;
                ScreenShake.Instance.Stop();

                boatIsMoving = false;
                boatHasMoved = true;
                waitForPortalSpawn = true;

                StartCoroutine(WaitForPortal());
                LoadZoneController.Instance.UpdateLoadZones(LoadZone.Lowerdecks, LoadZone.None);
            }
        }

        // The ending runs on every physics step until EndMovement clears endingStarted.
        if (endingStarted)
            EndMovement();

        mover.wantedMovePos = boatPos; 

    }

    public void EndMovement()
    {
        // The first call records where the ending starts: the tower's scale, the boat's position
        // and the tower's world position. It also records the target beside the tower at the
        // boat's height.
        if (!endingInit)
        {
            // realSpeed restarts from zero and climbs at five times easeSpeed per second up to
            // endSpeed. It is never lowered here.
            realSpeed = 0;
            
            TowerEndScale = towerParent.localScale;
            endBoatStart = boatParent.position;
            TowerstartPos = towerParent.position;

            towerEndpoint = towerParent.position + islandEndpointDistanceFromTower;
            towerEndpoint = new Vector3(towerEndpoint.x, boatParent.position.y, towerEndpoint.z);
            endingInit = true;
        }

        if (realSpeed < endSpeed)
            realSpeed += easeSpeed * 5 * Time.fixedDeltaTime;

        float currendDist = Vector3.Distance(boatPos, towerEndpoint);
        // progress runs from 0 at endBoatStart to 1 at the target. At the target, currendDist is
        // 0, so relativeDist is exactly 1 and the tower returns to TowerStartsize.
        float progress = 1 - (currendDist / (Vector3.Distance(endBoatStart, towerEndpoint)));
        float startDist = Vector3.Distance(towerEndpoint, towerParent.position) * multiplier;
        float relativeDist = ((1 - progress) * currendDist + startDist) / startDist;

        // On the first step, multiplier becomes TowerStartsize.y times the initial relativeDist,
        // divided by TowerEndScale.y, and startDist is recomputed with it. Later steps fold the
        // multiplier straight into startDist. If the result is exactly 1, this branch runs again.
        if(multiplier == 1)
        {
            multiplier = (TowerStartsize.y * relativeDist) / TowerEndScale.y;
            startDist *= multiplier;
            relativeDist = ((1 - progress) * currendDist + startDist) / startDist;
        }

        // Within endSpeed units of the target, the audio is slowed once and easeSpeed is scaled up
        // by slowDownDist. Here that only speeds up the climb of realSpeed.
        if (Vector3.Distance(boatPos, towerEndpoint) < endSpeed && !hasSlowedDown)
        {
            slowDown.SlowAudio();
            easeSpeed *= slowDownDist;
            hasSlowedDown = true;
            speed *= 0.075f;
        }

        boatPos = Vector3.MoveTowards(boatPos, towerEndpoint, realSpeed * Time.fixedDeltaTime);
        towerParent.localScale = TowerStartsize * (relativeDist);
        // Lowers the tower from its recorded world position by its start height minus half its
        // current height.
        towerParent.position = TowerstartPos - new Vector3(0, TowerStartsize.y - towerParent.localScale.y/2, 0); ;
        // Within 2.5 units the ending stops, so FixedUpdate no longer calls EndMovement, and the
        // wall is disabled.
        if (Vector3.Distance(boatPos, towerEndpoint) < 2.5f)
        {
            ScreenShake.Instance.Stop();
            endingStarted = false;
            toggleableWall.SetActive(false);
        }
    }

    /// <summary>
    /// Read by WaitForPortal. The portal never spawns while the player is in the hut.
    /// </summary>
    public void UpdatePlayerInHut(bool inHut)
    {
        playerInHut = inHut;
    }

    public void SetBoatToMiddle()
    {
        // Only sets a flag. FixedUpdate performs ForceBoatToMiddle on its next step.
        setToMiddle = true;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Recomputes the voyage endpoint (blue) and the island target (red) from the current
        // transforms, so the markers follow edits in the scene. The red target uses the boat's
        // height.
        Vector3 dir = (new Vector3(towerParent.position.x, boat.position.y, towerParent.position.z) - boat.position).normalized;
        Gizmos.DrawCube(boat.transform.position + dir * distanceToMove, Vector3.one);
        Gizmos.color = Color.red;
        Gizmos.DrawCube(new Vector3(towerParent.position.x + islandEndpointDistanceFromTower.x, boat.position.y, towerParent.position.z + islandEndpointDistanceFromTower.z), Vector3.one);


    }

    IEnumerator WaitForPortal()
    {
        while (waitForPortalSpawn)
        {
            yield return null;
            if (!playerInHut)
            {
                // The dot product compares the holder-to-player direction with the camera's
                // forward. Looking straight at the holder gives -1 and blocks the spawn, while
                // looking sideways gives 0 and allows it. So the holder must lie roughly more than
                // 72 degrees off the view direction, and the player must be more than 1.5 units
                // from it.
                if (Vector3.Dot((PlayerData.instace.playerTransform.position - boatPortalHolder.transform.position).normalized, PlayerData.instace.playerCameraTransform.forward) > -0.3f && Vector3.Distance(PlayerData.instace.playerTransform.position, boatPortalHolder.transform.position) > 1.5f)
                {
                    portal.transform.position = boatPortalHolder.transform.position;
                    portal.SetActive(true);
                    // The portal's start position is read from its parent after the portal has
                    // been moved.
                    portal.GetComponent<Portal>().SetStartPos(portal.transform.parent.position);
                    waitForPortalSpawn = false;
                }

                
            }
                
        }

    }
}
