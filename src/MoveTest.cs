/*
 * Moves this object each frame along the raw horizontal and vertical axes, at a speed set by a
 * still, crouching, walking or running state. It also stores a noise level for this GameObject in
 * NoiseScript.noiseLevels, and the editor draws that level as a wire sphere radius. Speed and
 * noise change only inside the state setter, so Update assigns the state before it moves the
 * object.
 */
using UnityEngine;
public class MoveTest : MonoBehaviour
{
    [SerializeField]
    private float crouchSpeed;
    [SerializeField]
    private float walkSpeed;
    [SerializeField]
    private float runSpeed;
    [SerializeField]
    private float crouchNoise;
    [SerializeField]
    private float walkNoise;
    [SerializeField]
    private float runNoise;
    [SerializeField]
    private KeyCode crouchKey = KeyCode.LeftControl;
    [SerializeField]
    private KeyCode runKey = KeyCode.LeftShift;

    private enum State { still, crouching, walking, running };
    private State _currentState;

    private float moveSpeed;
    private float noiseLevel;


    private State currentState {
        get => _currentState;
        set {
            if (value == State.crouching) {
                moveSpeed = crouchSpeed;
                noiseLevel = crouchNoise;
            }
            else if (value == State.walking) {
                moveSpeed = walkSpeed;
                noiseLevel = walkNoise;
            }
            else if (value == State.running) {
                moveSpeed = runSpeed;
                noiseLevel = runNoise;
            }
            else {
                // In the still state moveSpeed keeps its last value. This has no effect, because
                // still is chosen only when both axes are zero, which makes the movement vector
                // zero.
                noiseLevel = 0f;
            }
            _currentState = value;
        }
    }

    private void Update() {
        var horizontalMoveInput = Input.GetAxisRaw("Horizontal");
        var verticalMoveInput = Input.GetAxisRaw("Vertical");

        if (horizontalMoveInput == 0f && verticalMoveInput == 0f) {
            currentState = State.still;
        }
        else if (Input.GetKey(crouchKey)) {
            currentState = State.crouching;
        }
        else if (Input.GetKey(runKey)) {
            currentState = State.running;
        }
        else {
            currentState = State.walking;
        }

        transform.position += new Vector3(horizontalMoveInput,0f,verticalMoveInput) * moveSpeed * Time.deltaTime;

        NoiseScript.noiseLevels[gameObject] = noiseLevel;
    }

    private void OnDrawGizmos() {
        UnityEngine.Gizmos.DrawWireSphere(transform.position, noiseLevel);
    }
}
