/*
 * Blends this object's transform between a recorded start pose and a stored goal pose using a
 * value from 0 to 1. Awake records the start pose twice. StoreTemp can later replace the working
 * start pose, while the cached copy stays for ResetToStart. SetGoal captures the current pose as
 * the goal and then snaps back to the working start, so the expected order is: pose the object,
 * call SetGoal, then drive UpdateProperty.
 */
using NaughtyAttributes;
using UnityEngine;

public class BlendTransform : MonoBehaviour, IAdjustable
{
    public AnimationCurve profile = AnimationCurve.Linear(0, 0, 1, 1);

    //cache
    [ShowNonSerializedField]
    private Vector3 cachedStartLocalPosition;

    [ShowNonSerializedField]
    private Quaternion cachedStartRotation;

    [ShowNonSerializedField]
    private Vector3 cachedStartLocalScale;


    public Quaternion gRotation;
    public Vector3 gScale;
    
    /// <summary>
    /// The goal position is kept as an offset from the working start, so a later StoreTemp moves
    /// the goal along with the new start.
    /// </summary>
    public Vector3 positionalOffset;

    private Vector3 startLocalPosition;
    private Quaternion startRotation;
    private Vector3 startLocalScale;

    private bool tempStored = false;

    /// <summary>
    /// Start values are stored twice. StoreTemp can overwrite the start* values, but the cached* values
    /// stay for ResetToStart.
    /// </summary>
    void Awake()
    {
        startLocalPosition = transform.localPosition;
        startRotation = transform.rotation;
        startLocalScale = transform.localScale;
        
        cachedStartLocalPosition = startLocalPosition;
        cachedStartRotation = startRotation;
        cachedStartLocalScale = startLocalScale;
        
    }

    [Button("store temporary")]
    public void StoreTemp()
    {
        startLocalPosition = transform.localPosition;
        startRotation = transform.rotation;
        startLocalScale = transform.localScale;
    }

    [Button("Set Goal")]
    public void SetGoal()
    {
        //assign
        positionalOffset = transform.localPosition - startLocalPosition;
        gRotation = transform.rotation;
        gScale = transform.localScale;
        
        ReturnToTemp();
    }

    public void ReturnToTemp()
    {
        transform.localPosition = startLocalPosition;
        transform.rotation = startRotation;
        transform.localScale = startLocalScale;
    }


    // Add this function to allow scripts to set the current value directly
    public void UpdateProperty(float val)
    {
        // The input is reshaped by profile first; with the default linear curve, 0.3 stays 0.3.
        // Curve values outside 0 to 1 extrapolate, because the blend below is unclamped.
        val = profile.Evaluate(val);

        // Exactly 1 or 0 snaps position, rotation and scale to the goal or start pose. Values in
        // between blend only position and rotation, so scale keeps whatever it last held.
        if (val == 1)
        {
            transform.localPosition = startLocalPosition + positionalOffset;
            transform.rotation = gRotation;
            transform.localScale = gScale;
        }
        else if (val == 0)
        {
            transform.localPosition = startLocalPosition;
            transform.rotation = startRotation;
            transform.localScale = startLocalScale;
        }
        else
        {
            // Instead of multiplying by a vector, add the vector using LerpUnclamped.
            transform.localPosition = Vector3.LerpUnclamped(
                startLocalPosition,
                startLocalPosition + positionalOffset, // The target position is the sum of startLocalPosition and positionalOffset.
                val
            );

            transform.rotation = Quaternion.LerpUnclamped(startRotation, gRotation, val);
        }
    }

    
  
    /// <summary>
    /// Restores the pose recorded in Awake and ignores any StoreTemp.
    /// </summary>
    public void ResetToStart()
    {
        transform.localPosition = cachedStartLocalPosition;
        transform.rotation = cachedStartRotation;
        transform.localScale = cachedStartLocalScale;
    }

    private void OnDrawGizmos()
    {
    }
}
