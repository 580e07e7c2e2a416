using NaughtyAttributes;
using Unity.Mathematics;
using UnityEngine;

public class GravityShifterFromPoints : MonoBehaviour, IGravityShifter
{
    /// <summary>
    /// RotateGravity turns this vector by Euler angles, and ReturnToOriginalGravity restores it on
    /// exit.
    /// </summary>
    private Vector3 defaultGravity = new Vector3(0, -32, 0);

    //checks for player, triggers if player was in it, this is important to disable outside stuff (which is gravity shifter controller script)
    private bool playerInside;
    private PlayerController playerCont;
    private PlayerData playerData;

    /// <summary>
    /// These are Euler angles for the old logic but gravity vectors when useNew is set.
    /// </summary>
    [SerializeField] private Vector3 value1, value2;

    //used to get when player was near point1 and becomes/near point2 and becomes others, needed to define the Progress 0-1 and backwards :)
    [SerializeField] private Transform point1, point2;

    [SerializeField] private bool ReturnToOriginalGravity;

    //used new logic to remove squared gravity and also remove instable nonlinear gravity (talking abt rotate around the gravity logic, it will try to use unity's Vector3.Slerp that moves from one point to another using shortest angle movement, can also use difference when i add more control)
    [SerializeField] private bool useNew;

    //progress debug
    [ProgressBar(1f, EColor.Green)]
    [SerializeField] private float progress;

    private const float gravityEpsilon = 0.001f; // Threshold for small values

    //used for newlogic slerp to lerping the magnitude of the vectors
    private float val1Mag;
    private float val2Mag;

    

    private bool shouldLookForT;

    private void Start()
    {
        playerData = PlayerData.instace;


        CustomGravityController.instance.AddGravityShifter(this);

        // Cached magnitudes. Change value1 and value2 only through UpdateValue1 and UpdateValue2
        // so the caches stay matched.
        val1Mag = value1.magnitude;
        val2Mag = value2.magnitude;
    }
    public void ForceRemovePlayer()
    {
        playerInside = false;
    }
    void Update()
    {
        if(playerInside)
        {
            // 0 at point1 and 1 at point2. Positions beyond either end clamp to that end.
            progress = GetProgress(point1.position, point2.position, playerData.playerTransform.position);
            if (!useNew)
            {
                playerData.playerController.Gravity = RotateGravity(defaultGravity, value1, value2, progress);
            }
            else
            {
                playerData.playerController.Gravity = NewLogic(progress);
            }

            // Reapplied every frame while inside, so changes to the orientation method made
            // elsewhere are overridden.
            if (playerData.playerController.BonusOrientationMethod != BonusOrientationMethod.TowardsGravity)
                playerData.playerController.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;
        }
    }

    //NEW LOGIC // NormalizedGravity = Slerpminimum(value1.normalized, value2.normalized, T), currentGravity = lerp(AppliedMag1, AppliedMag2, T)
    private Vector3 NewLogic(float t)
    {
        // Direction and length are blended separately. Halfway from (0,-32,0) to (32,0,0) gives
        // length 32 along (0.71,-0.71,0), not the straight midpoint (16,-16,0) of length about
        // 22.6.
        Vector3 currentDirection = (Vector3.Slerp(value1.normalized, value2.normalized, t));
        float currentGravity = Mathf.Lerp(val1Mag, val2Mag, t);
        // The ends return the exact stored vectors instead of the slerped result.
        if(t >= 1)
        { 
            return value2; 
        }
        else if(t <= 0) 
        { 
            return value1; 
            }

        return currentDirection * currentGravity;
    }
    //REFRESH ON VALUES FOR PROPER CALC
    public void UpdateValue1(Vector3 newGravity)
    {
        value1 = newGravity;
        val1Mag = newGravity.magnitude;
    }
    public void UpdateValue2(Vector3 newGravity)
    {
        value2 = newGravity;
        val2Mag = newGravity.magnitude;
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            //this is a safety check in case the player was on another shifter, now it will be removed and changed
            CustomGravityController.instance.RemovePlayerFromShifters(this);
            //it needs to to be brute towards grav or ui lags up
            playerData.playerController.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;

            // Set last, after other shifters have been told to release the player.
            playerInside = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        
        if (other.CompareTag("Player"))
        {

            playerInside = false; 
            // Without ReturnToOriginalGravity, the player keeps the gravity of the nearer end
            // point, not the gravity at the exit position.
            if(!ReturnToOriginalGravity)
            {
                //resets gravity based on nearest point. technically + a bit not accurrate but its fine.
                float nearestPoint = NearestPoint();
                if (!useNew)
                {
                    PlayerController.Instance.Gravity = RotateGravity(defaultGravity, value1, value2, nearestPoint);
                }
                else
                {
                    playerData.playerController.Gravity = NewLogic(nearestPoint);
                }
            }
            else if (ReturnToOriginalGravity)
            {
                playerData.playerController.Gravity = defaultGravity;
            }
        }
    }
    //used to get closest point when you exit the collider
    private float NearestPoint()
    {
        Vector3 playerPosition = playerData.playerTransform.position;
        float distanceToPoint1 = Vector3.Distance(playerPosition, point1.position);
        float distanceToPoint2 = Vector3.Distance(playerPosition, point2.position);

        // An exact tie goes to point2.
        return distanceToPoint1 < distanceToPoint2 ? 0f : 1f; // Snap to either 0 or 1
    }

    private float GetProgress(Vector3 pointA, Vector3 pointB, Vector3 playerPos)
    {
        Vector3 AP = playerPos - pointA;
        Vector3 AB = pointB - pointA;

        float sqrMagAB = AB.sqrMagnitude;
        float t = Mathf.Clamp01(Vector3.Dot(AP, AB) / sqrMagAB);

        // Calculate the point on the line segment closest to the playerPos
        Vector3 closestPoint = pointA + t * AB;

        // Calculate the distance from pointA to the closest point on the line segment
        float distanceAtoP = Vector3.Distance(pointA, closestPoint);
        // t is already clamped to the segment, so this ratio equals t. E.g. a projection 3 units
        // along a 12-unit segment gives 0.25.
        return distanceAtoP / Vector3.Distance(pointA, pointB);
    }
    private Vector3 RotateGravity(Vector3 gravity, Vector3 startRotation, Vector3 endRotation, float progress)
    {
        //normally we would have the value but we dont know quat so we go for euler vector, we use the system of progress which is between 0-1, so we can lerp between 2 values
        Vector3 results = Quaternion.Euler(Vector3.Lerp(startRotation, endRotation, progress)) * gravity;



        // Check for near-zero values and set them to zero if necessary
        if (Mathf.Abs(results.x) < gravityEpsilon) results.x = 0;
        if (Mathf.Abs(results.y) < gravityEpsilon) results.y = 0;
        if (Mathf.Abs(results.z) < gravityEpsilon) results.z = 0;

        return results;
    }
    #region debug
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(point1.position, 0.5f);

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(point2.position, 0.5f);

        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(point1.position, point2.position);
    }
    #endregion
}
