/*
 * Tracks which tiled copy of a recursive space this object is in, as an integer grid offset, and
 * wraps it back across the tiling once it strays too far. Start makes the first listed space the
 * primary one, derives the starting offset from the object's distance to that space, then calls
 * RecursiveSpaceTransform on every listed space. TriggerTeleport is then called on each crossing:
 * it moves the object, steps the offset, and jumps it to the opposite edge on any axis that
 * reaches its repeat limit. Cube size for every step comes only from the primary space.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecursiveSpaceTransformTeleporter : MonoBehaviour
{
    /// <summary>
    /// Entry 0 becomes primarySpace and drives all offset and cube-size math; every entry gets
    /// RecursiveSpaceTransform(this) in Start.
    /// </summary>
    [SerializeField] private List<RecursiveSpace> RecursiveSpaces = new List<RecursiveSpace>();
    
    [Header("Looping Configuration")]
    [Tooltip("How many spaces to travel before looping to the opposite side (set to 0 for no looping in that axis)")]
    [SerializeField] private Vector3Int repeatCount = new Vector3Int(10, 10, 10);
    
    [Header("Debug Info")]
    [SerializeField] private Vector3Int currentSpaceOffset = Vector3Int.zero;
    [SerializeField] private bool showDebugMessages = false;

    private Vector3 initialPosition;
    private RecursiveSpace primarySpace;

    private void Start()
    {
        // With no spaces, primarySpace stays null, so GetCubeSize later returns 0 and wrapping
        // resets the offset without moving the object.
        if (RecursiveSpaces.Count == 0)
        {
            Debug.LogError("No Recursive space refined for RecursiveSpaceTransformTeleporter", this);
            return;
        }
        
        primarySpace = RecursiveSpaces[0];
        initialPosition = transform.position;
        
        // Calc the initial current offset
        CalculateInitialSpaceOffset();
        
        // Apply recursive transform
        foreach (var RecursiveSpace in RecursiveSpaces)
            RecursiveSpace.RecursiveSpaceTransform(this);

        if (showDebugMessages)
        {
            Debug.Log($"Initial space offset: {currentSpaceOffset}");
        }
    }
    
    private void CalculateInitialSpaceOffset()
    {
        // Offsets are measured from the primary space's position plus its GetOffset, in whole cube
        // sizes.
        if (primarySpace == null) return;
        
        // Get the space position
        Vector3 spacePosition = primarySpace.transform.position + primarySpace.GetOffset();
        
        // Calculate player's relative position
        Vector3 relativePosition = transform.position - spacePosition;
        
        // Calculate offset based on cube size
        float cubeSize = primarySpace.GetCubeSize();
        
        // Defensive check
        if (cubeSize <= 0)
        {
            Debug.LogWarning("RecursiveSpaceTransformTeleporter: Cube size is zero or negative!", this);
            return;
        }
        
        // Rounds to the nearest cell: with a cube size of 4, a relative x of 5.9 gives 1.475,
        // which becomes 1.
        currentSpaceOffset.x = Mathf.RoundToInt(relativePosition.x / cubeSize);
        currentSpaceOffset.y = Mathf.RoundToInt(relativePosition.y / cubeSize);
        currentSpaceOffset.z = Mathf.RoundToInt(relativePosition.z / cubeSize);
    }

    // Called by the trigger when player crosses to a different space zone
    public void TriggerTeleport(Vector3 relativePos)
    {
        // Convert the relative position to a direction vector (-1, 0, or 1)
        Vector3Int offsetDirection = new Vector3Int(
            relativePos.x > 0 ? 1 : (relativePos.x < 0 ? -1 : 0),
            relativePos.y > 0 ? 1 : (relativePos.y < 0 ? -1 : 0),
            relativePos.z > 0 ? 1 : (relativePos.z < 0 ? -1 : 0)
        );
        
        // mv player by the relative position first
        transform.position += relativePos;
        
        // Update current space offset
        currentSpaceOffset += offsetDirection;
        
        if (showDebugMessages)
        {
            Debug.Log($"Space offset after player move: {currentSpaceOffset}");
        }
        
        // Handle looping if repeat counts are set
        Vector3 loopingOffset = Vector3.zero;
        // Collects all axes that wrap this call so one combined move is applied at the end.
        bool needsWrapping = false;
        
        // Check each axis
        if (repeatCount.x > 0)
        {
            // Example with repeatCount.x = 10 and cube size 4: stepping from 9 to 10 sets the
            // offset to -9 and moves x by -4 * 19 = -76, which is exactly 19 cells back.
            if (currentSpaceOffset.x >= repeatCount.x)
            {
                needsWrapping = true;
                // Set new offset to negative side
                currentSpaceOffset.x = -repeatCount.x + 1;
                // Calc the looping offset (total distance to go from end to start)
                loopingOffset.x = -GetCubeSize() * (2 * repeatCount.x - 1);
                
                if (showDebugMessages)
                {
                    Debug.Log($"Wrapping X+: New offset={currentSpaceOffset.x}, Loop offset={loopingOffset.x}");
                }
            }
            else if (currentSpaceOffset.x <= -repeatCount.x)
            {
                needsWrapping = true;
                // Set new offset to positive side
                currentSpaceOffset.x = repeatCount.x - 1;
                // Calc the looping offset (total distance to go from end to start)
                loopingOffset.x = GetCubeSize() * (2 * repeatCount.x - 1);
                
                if (showDebugMessages)
                {
                    Debug.Log($"Wrapping X-: New offset={currentSpaceOffset.x}, Loop offset={loopingOffset.x}");
                }
            }
        }
        
        // same for Y axis..
        if (repeatCount.y > 0)
        {
            if (currentSpaceOffset.y >= repeatCount.y)
            {
                needsWrapping = true;
                currentSpaceOffset.y = -repeatCount.y + 1;
                loopingOffset.y = -GetCubeSize() * (2 * repeatCount.y - 1);
                
                if (showDebugMessages)
                {
                    Debug.Log($"Wrapping Y+: New offset={currentSpaceOffset.y}, Loop offset={loopingOffset.y}");
                }
            }
            else if (currentSpaceOffset.y <= -repeatCount.y)
            {
                needsWrapping = true;
                currentSpaceOffset.y = repeatCount.y - 1;
                loopingOffset.y = GetCubeSize() * (2 * repeatCount.y - 1);
                
                if (showDebugMessages)
                {
                    Debug.Log($"Wrapping Y-: New offset={currentSpaceOffset.y}, Loop offset={loopingOffset.y}");
                }
            }
        }
        
        // and for Z...
        if (repeatCount.z > 0)
        {
            if (currentSpaceOffset.z >= repeatCount.z)
            {
                needsWrapping = true;
                currentSpaceOffset.z = -repeatCount.z + 1;
                loopingOffset.z = -GetCubeSize() * (2 * repeatCount.z - 1);
                
                if (showDebugMessages)
                {
                    Debug.Log($"Wrapping Z+: New offset={currentSpaceOffset.z}, Loop offset={loopingOffset.z}");
                }
            }
            else if (currentSpaceOffset.z <= -repeatCount.z)
            {
                needsWrapping = true;
                currentSpaceOffset.z = repeatCount.z - 1;
                loopingOffset.z = GetCubeSize() * (2 * repeatCount.z - 1);
                
                if (showDebugMessages)
                {
                    Debug.Log($"Wrapping Z-: New offset={currentSpaceOffset.z}, Loop offset={loopingOffset.z}");
                }
            }
        }
        
        
        // Apply looping offset if needed
        if (needsWrapping)
        {
            // Applied after the first move by relativePos, so a wrapping crossing moves the object
            // twice in the same call.
            transform.position += loopingOffset;
            
            if (showDebugMessages)
            {
                Debug.Log($"After wrapping, space offset is now: {currentSpaceOffset}");
            }
        }
    }
    
    private float GetCubeSize()
    {
        if (primarySpace != null)
        {
            return primarySpace.GetCubeSize();
        }
        // A missing primary space yields 0, which makes any wrap a zero-distance move.
        return 0f;
    }
}
