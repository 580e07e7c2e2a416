/*
 * The G key, when canFlip is set, or a direct call to FlipGravity raises OnGravityShift and
 * negates the player controller's gravity vector. startAngle and endAngle record the camera's
 * current Z angle and that angle plus 180.
 */
using UnityEngine;
using UnityEngine.Events;

public class GravityPuzzleController : MonoBehaviour
{
    [SerializeField] private GameObject mainCamera;
    [SerializeField] private float rotationDuration = 1f;
    private float startAngle;
    private float endAngle;
    private bool isFLipped;
    public bool canFlip = true;

    public UnityEvent OnGravityShift;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            if (canFlip)
            {
                FlipGravity();
            }
        }
    }

    public void FlipGravity()
    {
        Debug.Log("Flipping..");

        // Listeners, such as sliding GravityPuzzleDoor toggles, run before gravity is inverted.
        OnGravityShift.Invoke();
        startAngle = mainCamera.transform.localEulerAngles.z;
        endAngle = startAngle + 180;
        // Negation keeps the magnitude, so two flips restore the original gravity.
        PlayerData.instace.playerController.Gravity = PlayerData.instace.playerController.Gravity * -1;

        return;
    }
}
