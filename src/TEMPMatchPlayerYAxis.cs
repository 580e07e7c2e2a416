/*
 * Each LateUpdate, moves one transform to the player's height while keeping its own x and z.
 */
using UnityEngine;

public class TEMPMatchPlayerYAxis : MonoBehaviour
{
    [SerializeField]
    private Transform objectThatMatches;

    private void LateUpdate()
    {
        // LateUpdate runs after every Update of the frame, so this reads the player's height after
        // those updates.
        objectThatMatches.transform.position = new Vector3(objectThatMatches.transform.position.x, PlayerData.instace.playerTransform.position.y, objectThatMatches.transform.position.z);
    }
}
