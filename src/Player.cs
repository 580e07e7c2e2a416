using UnityEngine;

/// <summary>
/// Collects input each frame and feeds it to the character; the camera is updated afterwards in
/// LateUpdate.
/// </summary>
public class Player : MonoBehaviour
{
    public PlayerController Character;        // Reference to the player character
    public Camera camera; // Reference to the player camera

    public OptionsData optionsData
    {
        get
        {
            return GameSettings.optionsData;
        }
    }


    private const string MouseXInput = "Mouse X";
    private const string MouseYInput = "Mouse Y";
    private const string MouseScrollInput = "Mouse ScrollWheel";
    private const string HorizontalInput = "Horizontal";
    private const string VerticalInput = "Vertical";

    private BridezoPlayerCharacterInputs characterInputs;

    private void Start()
    {
        // Cursor lock starts here.
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void Update()
    {
        Character.UpdateWaterTimer();
        HandleCharacterInput();
    }

    private void LateUpdate()
    {
        Character.CameraUpdate();
    }

    public void HandleCharacterInput()
    {
        // Only logged; handling continues.
        if (optionsData == null)
        {
            Debug.LogError("OptionsData was null");
        }
        // Check if the character is assigned
        if (Character == null)
        {
            Debug.LogError("Player character not assigned!");
            return;
        }

        // Create a new instance of PlayerCharacterInputs struct
        characterInputs = new BridezoPlayerCharacterInputs();

        // Empty inputs are still sent so the character drops last frame's movement and button
        // state.
        if (PlayerData.instace?.disableMoveInputs ?? false)
        {
            Character.SetInputs(ref characterInputs);
            return;
        }

        // Handle keyboard inputs
        Vector2 moveVector = InputManager.Instance.Input.Player.Move.ReadValue<Vector2>();

        // Check if the control is of type Gamepad
        //Here move corresponds to the action map called MoveAction
        bool isGamepad = InputManager.Instance.Input.Player.Move.activeControl?.device is UnityEngine.InputSystem.Gamepad;

        // In radians, about 14.3 degrees. Input this close to straight forward snaps to forward
        // and keeps its length: for example, (0.2, 0.9) becomes (0, 0.922).
        float zoneSlideRange = 0.25f;

        // Check if there is significant move input
        if (moveVector.magnitude > 0.1f)
        {
            Vector2 forwardVector = new Vector2(0, 1);
            float angleFromForward = Vector2.Angle(moveVector, forwardVector) * Mathf.Deg2Rad;

            // Check if the angle is within the hardcoded width of the forward zone
            if (angleFromForward < zoneSlideRange)
            {
                // Clamp the input to the forward zone camera bounds
                float forwardMagnitude = moveVector.magnitude;
                moveVector = forwardVector * forwardMagnitude;
            }
        }

        // Assign the calculated moveVector to the characterInputs
        characterInputs.moveVector = moveVector;

        // Assign relevant values to the characterInputs struct
        characterInputs.CameraRotation = camera.transform.rotation; // Pass the camera rotation
        // The pressed and released flags hold for one frame only, so they must be read in Update.
        characterInputs.JumpDown = InputManager.Instance.Input.Player.Jump.WasPressedThisFrame();
        characterInputs.CrouchDown = InputManager.Instance.Input.Player.Crouch.WasPressedThisFrame();
        characterInputs.CrouchUp = InputManager.Instance.Input.Player.Crouch.WasReleasedThisFrame();
        characterInputs.CrouchKey = InputManager.Instance.Input.Player.Crouch.IsPressed();

        // Pass the inputs to the player character
        Character.SetInputs(ref characterInputs);
    }
}
