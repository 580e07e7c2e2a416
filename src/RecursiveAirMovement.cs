/*
 * Takes away the player's air control after a fall, triggered either by time in the air or by a
 * number of cells fallen. Start subscribes to the static PlayerController ground events.
 * OnPlayerJump starts the Update timer when activateWithTime is set, and landing resets all
 * counters and restores air acceleration. FellACell is called with the previous position and
 * counts a cell only for a large enough move along the player's up.
 */
using NaughtyAttributes;
using UnityEngine;

public class RecursiveAirMovement : MonoBehaviour
{
    [SerializeField] private bool activateFromCellsFallen = true;
    [ShowIf("activateFromCellsFallen")][SerializeField] private int cellsTofallBeforeNoMovement;

    [Tooltip("Amount of time until the player loses all air control")]
    [ShowIf("activateWithTime")][SerializeField] private float timeUntilNoControl = 1f;
    [SerializeField] private bool activateWithTime;

    private int currentlyFallenCells;

    private float timer;
    private bool shouldCheck;

    private PlayerController playerController;
    private float defaultAirAccSpeed;
    private float defaultDrag;


    private void Start()
    {
        playerController = PlayerController.Instance;
        PlayerController.OnLeaveGround += OnPlayerJump;
        PlayerController.OnGetGroundHit += OnPlayerHitGround;

        // The defaults are read once, so EnableAirMovement can restore the air acceleration that
        // was in place at Start.
        GetDefaultValues();
    }

    private void Update()
    {
        if (!shouldCheck) return;
        timer += Time.deltaTime;

        // Once the time in the air reaches timeUntilNoControl, control is removed.
        // DisableAirMovement clears shouldCheck, so this happens once per jump.
        if(timer >= timeUntilNoControl)
            DisableAirMovement(); 
    }

    private void GetDefaultValues()
    {
        defaultAirAccSpeed = playerController.AirAccelerationSpeed;
        defaultDrag = playerController.Drag;
    }

    private void OnPlayerJump()
    {
        if (!activateWithTime) return;
        shouldCheck = true;
    }

    private void OnPlayerHitGround(GameObject objectHit)
    {
        currentlyFallenCells = 0;
        shouldCheck = false;
        timer = 0;

        EnableAirMovement();
    }

    public void DisableAirMovement()
    {
        Vector3 velocity = playerController.GetCurrentVelocity();
        float xAbs = Mathf.Abs(velocity.x);
        float yAbs = Mathf.Abs(velocity.y);
        float zAbs = Mathf.Abs(velocity.z);

        // The largest velocity component is zeroed and the rest is subtracted, so only the
        // dominant axis survives. Example: (2, -8, 1) zeroes y, subtracts (2, 0, 1), and leaves
        // (0, -8, 0).
        if (xAbs >= yAbs && xAbs >= zAbs)
        {
            velocity.x = 0;
        }
        else if (yAbs >= xAbs && yAbs >= zAbs)
        {
            velocity.y = 0;
        }
        else
        {
            velocity.z = 0;
        }

        playerController.AirAccelerationSpeed  = 0;
        playerController.AddVelocity(-velocity);
        shouldCheck = false;
    }

    public void EnableAirMovement()
    {
        playerController.AirAccelerationSpeed = defaultAirAccSpeed;
    }

    public void FellACell(Vector3 lastPos)
    {
        if (!activateFromCellsFallen) return;

        Transform playerTransform = PlayerData.instace.playerTransform;

        // Moves whose change along the player's up is under 0.9 units in either direction are not
        // counted as a cell.
        if (Mathf.Abs(Vector3.Dot((playerTransform.position - lastPos), playerTransform.up)) < 0.9f) return;
        Debug.Log("fell a cell");
        currentlyFallenCells++;

        // Uses an equality test, so control is removed once, when the count reaches the setting.
        // The count is reset on landing.
        if (currentlyFallenCells == cellsTofallBeforeNoMovement)
        {
            DisableAirMovement();
        }
    }
}
