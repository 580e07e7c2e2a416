/*
 * Holds a creature's body at an eased height above the ground found by a downward raycast, and
 * each frame positions its right upper leg and both feet relative to that body. Update does
 * nothing until ComeAlive is called, which sets the target height and starts the current height at
 * 0, so the body rises up from the ground. Update uses the leg and foot objects, which must be set
 * before it runs.
 */
using UnityEngine;




public partial class LittleGuy : MonoBehaviour
{
    private bool alive = false;
    private bool allowedToMove = false;
    public LayerMask mask;

    private GameObject LeftLeg_top;
    private GameObject leftFoot;

    private GameObject rightLeg_top;
    private GameObject rightFoot;

    private FootStates rightFoot_state;
    private FootStates leftFoot_state;

    public GameObject legprefab;

    private Vector3 rightFootWorldPosition = new Vector3();
    private Vector3 leftFootWorldPosition = new Vector3();

    private float distanceBetweenFootAndBody_right;
    private float distanceBetweenFootAndBody_left;

    public float legSpacing;

    public float baseHeightFromGround;
    private float targetHeightFromGround;
    private float currentHeightFromGround;

    public float movespeed;

    public float maxTilt;

    public Transform goal;


    public void ComeAlive()
    {
        alive = true;
        allowedToMove = false;
        SproutLegs();
        StandUp();
    }

    void StandUp()
    {
        targetHeightFromGround = baseHeightFromGround;
        currentHeightFromGround = 0;


        rightFoot_state = FootStates.Placed;
        leftFoot_state = FootStates.Placed;
    }

    public Vector3 GetGround()
    {
        RaycastHit hit;



        // Casts at most 10 units straight down, testing only the layers in mask.
        Physics.Raycast(transform.position, Vector3.down, out hit, 10, mask);

        return hit.point;

    }

    void Update()
    {
        if (alive == false) { return; }



        UpdateHeightFromGround();

        GetGround();

        // Snaps to the ground point each frame a ground hit exists, then lifts by the eased height,
        // so the offset never builds up across frames.
        RaycastHit groundHit;
        // Because the body sits lifted above the hit point, the next ray starts that high, so the
        // standing height must stay under 10 units for the ground to keep being found.
        if (Physics.Raycast(transform.position, Vector3.down, out groundHit, 10, mask))
        {
            transform.position = groundHit.point;
            transform.position += GetStandingPositionOffset();
        }

        PlaceLegs();
        RotateLegs();
        PlaceFeet();


        CheckBodyToFeetDistance();

        TiltBody();
    }


    void TiltBody()
    {
        var naiveGoalDirection = GetNaiveGoalDirection();



    }

    private Vector3 GetNaiveGoalDirection()
    {
        // Subtracting the goal from Center gives a unit vector pointing from the goal toward the
        // body.
        Vector3 direction = Center - goal.position;
        direction = direction.normalized;
        return direction;
    }

    void CheckBodyToFeetDistance()
    {
        // Distances are measured after the body and feet have been placed this frame.
        distanceBetweenFootAndBody_right = Vector3.Distance(Center, rightFootWorldPosition);
        distanceBetweenFootAndBody_left = Vector3.Distance(Center, leftFootWorldPosition);
    }

    void PlaceFeet()
    {
        rightFoot.transform.position = rightFootWorldPosition;
        leftFoot.transform.position = leftFootWorldPosition;
    }

    void RotateLegs()
    {
        // Blends from the body's forward toward the leg's own forward by the frame time, then
        // turns the leg to face that way.
        var current = transform.forward;
        Vector3 dirNaive = rightLeg_top.transform.forward;

        Vector3 target = Vector3.Lerp(current, dirNaive, Time.deltaTime);

        rightLeg_top.transform.rotation = Quaternion.LookRotation(target);
    }
    private void PlaceLegs()
    {
        rightLeg_top.transform.position = transform.position;
        // Drops the leg top below the body's pivot by half the height of the box GetBounds
        // returns.
        rightLeg_top.transform.position += Vector3.down * GetBounds().size.y / 2;
    }

    void UpdateHeightFromGround()
    {
        // Lerping by frame time closes that fraction of the gap each frame, about 1/60 of the
        // remaining height at 60 fps, an ease-out that approaches the target without quite
        // reaching it.
        currentHeightFromGround = Mathf.Lerp(currentHeightFromGround, targetHeightFromGround, Time.deltaTime);
    }

    Vector3 GetStandingPositionOffset()
    {
        return Vector3.up * currentHeightFromGround;
    }

    void SproutLegs()
    {
        GetBounds();
    }

    Vector3 Center
    {
        get
        {
            return transform.position;
        }
    }




    enum FootStates
    {
        Placed,
        Rising,
        Falling
    }


}
