/*
 * Slides corridor objects apart as the player walks along a start transform. Start records each
 * object's original position. The effect switches on once, when the player first comes within
 * totalDistance of the start. After that, each frame places the objects at an offset from their
 * originals, scaled by how far along the path the player is. DisableUpdating stops the movement,
 * and it cannot turn on again afterwards.
 */
using UnityEngine;

public class HospitalCorridor : MonoBehaviour
{
    [SerializeField] GameObject[] objectsToMoveLeft;
    [SerializeField] GameObject[] objectsToMoveRight;
    [SerializeField] GameObject[] objectsToMoveDown;

    [SerializeField] float distanceToMove;
    [SerializeField] float distanceToMoveDown;

    [SerializeField] float totalDistance;

    [SerializeField] Transform startAndDirection;

    [SerializeField] bool checkIsInfront = false;

    Vector3[] originalPositionsLeft;
    Vector3[] originalPositionsRight;
    Vector3[] originalPositionsDown;

    bool update = false;

    /// <summary>
    /// Once set, this stays true, so DisableUpdating keeps the effect off for good.
    /// </summary>
    bool hasActivated = false;

    public void DisableUpdating()
    {
        update = false;
    }

    private void Start()
    {
        originalPositionsLeft = new Vector3[objectsToMoveLeft.Length];
        originalPositionsRight = new Vector3[objectsToMoveRight.Length];
        originalPositionsDown = new Vector3[objectsToMoveDown.Length];

        for (int i = 0; i < objectsToMoveLeft.Length; i++)
        {
            originalPositionsLeft[i] = objectsToMoveLeft[i].transform.position;
        }
        for (int i = 0; i < objectsToMoveRight.Length; i++)
        {
            originalPositionsRight[i] = objectsToMoveRight[i].transform.position;
        }
        for (int i = 0; i < objectsToMoveDown.Length; i++)
        {
            originalPositionsDown[i] = objectsToMoveDown[i].transform.position;
        }
    }

    private void Update()
    {
        if(!hasActivated && Vector3.Distance(PlayerData.instace.playerTransform.position, startAndDirection.position) < totalDistance)
        {
            update = true;
            hasActivated = true;
        }

        if (!update) return;

        // Both positions are multiplied component-wise by the negated up axis, so only the axes
        // that up points along count. For example, with up = (0,1,0), only the difference in y is
        // measured.
        float playerDistanceToStart = Vector3.Distance(Vector3.Scale(startAndDirection.transform.up * -1, startAndDirection.position), Vector3.Scale(startAndDirection.transform.up * -1, PlayerData.instace.playerTransform.position));

        // Whenever the player's z is below the start's z, the objects are placed back at their
        // original positions.
        if(startAndDirection.position.z > PlayerData.instace.playerTransform.position.z)
        {
            playerDistanceToStart = 0;
        }

        for (int i = 0; i < objectsToMoveLeft.Length; i++)
        {
            // The fraction is clamped to 0 through 1. For example, with a distance of 5 and a
            // totalDistance of 10, left objects move half of distanceToMove along -forward.
            objectsToMoveLeft[i].transform.position = originalPositionsLeft[i] + Mathf.Clamp01(playerDistanceToStart / totalDistance) * distanceToMove * startAndDirection.forward * -1;
        }
        for (int i = 0; i < objectsToMoveRight.Length; i++)
        {
            objectsToMoveRight[i].transform.position = originalPositionsRight[i] + Mathf.Clamp01(playerDistanceToStart / totalDistance) * distanceToMove * startAndDirection.forward;
        }
        for (int i = 0; i < objectsToMoveDown.Length; i++)
        {
            // Down objects combine two offsets: distanceToMoveDown along right and the same
            // -forward shift as the left objects.
            objectsToMoveDown[i].transform.position = originalPositionsDown[i] + Mathf.Clamp01(playerDistanceToStart / totalDistance) * distanceToMoveDown * startAndDirection.right + Mathf.Clamp01(playerDistanceToStart / totalDistance) * distanceToMove * startAndDirection.forward * -1;
        }
    }
}
