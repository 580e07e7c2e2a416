/*
 * First-person controller in which mouse X turns the whole body and mouse Y pitches the child
 * camera. The movement axes move a CharacterController on the body's horizontal plane, with a
 * constant fall speed while it is airborne. Start must run before Update because it caches the
 * camera and the controller and locks the cursor.
 */
using UnityEngine;

public class CharacterScript : MonoBehaviour
{
    public bool isMoving;

    [SerializeField]
    private float gravity;

    [SerializeField] 
    private float mouseSensativity;
    
    [SerializeField] 
    private float moveSpeed;
    
    [SerializeField]
    private float minY;
    
    [SerializeField]
    private float maxY;
    private CharacterController character;
    private Camera playerCamera;


    // Start is called before the first frame update
    private void Start()
    {
        playerCamera = GetComponentInChildren<Camera>();
        character = GetComponent<CharacterController>();
        Cursor.lockState = CursorLockMode.Locked;
        Camera.SetupCurrent(playerCamera);
    }

    // Update is called once per frame
    private void Update()
    {
        float mouseX = Input.GetAxis("Mouse X") * mouseSensativity;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensativity;

        float cameraCurrentZ = playerCamera.transform.eulerAngles.z;
        // Pitches by the mouse delta while cancelling the current roll, so the camera does not
        // build up a Z tilt.
        playerCamera.transform.Rotate(-mouseY, 0f, -cameraCurrentZ);

        // Zeroes the camera's local yaw so that horizontal turning stays on the body and not on
        // the camera.
        playerCamera.transform.localRotation = Quaternion.Euler(playerCamera.transform.localEulerAngles.x, 0f, playerCamera.transform.localEulerAngles.z);

        transform.Rotate(0f, mouseX, -transform.eulerAngles.z);

        float hMove = Input.GetAxisRaw("Horizontal");
        float vMove = Input.GetAxisRaw("Vertical");
        
        isMoving = hMove != 0 || vMove != 0;

        Vector3 front = transform.forward * vMove;
        Vector3 right = transform.right * hMove;

        // Normalizing keeps diagonal input such as (1,1) at the same speed as straight input, and
        // no input gives a zero vector.
        Vector3 allMove = (front + right).normalized * moveSpeed * Time.deltaTime;
        
        character.Move(allMove);

        // Gravity here is a fixed downward speed rather than an acceleration, so falling never
        // speeds up.
        if(!character.isGrounded)
        character.Move(new Vector3(0, -gravity, 0) * Time.deltaTime);
        
        else
            Debug.Log("grounded");
    }
}
