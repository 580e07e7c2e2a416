using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Blends between a stored start pose and a goal pose from a 0..1 input shaped by profile.
/// </summary>
public class BlendTransform : MonoBehaviour, IAdjustable
{
    public AnimationCurve profile = AnimationCurve.Linear(0, 0, 1, 1);

    //cache
    [ShowNonSerializedField]
    private Vector3 cachedSPosition;

    [ShowNonSerializedField]
    private Quaternion cachedSRotation;

    [ShowNonSerializedField]
    private Vector3 cachedSScale;


    /// <summary>
    /// The goal rotation is a world rotation and the goal scale is a local scale. The goal position
    /// is kept as an offset from the start, so it moves with a new StoreTemp.
    /// </summary>
    public Quaternion gRotation;
    public Vector3 gScale;
    
    public Vector3 positionalOffset;

    private Vector3 sPosition;
    private Quaternion sRotation;
    private Vector3 sScale;

    private bool tempStored = false;

    /// <summary>
    /// Start values are stored twice. StoreTemp can overwrite the s* values, but the cached* values
    /// stay for ResetToStart.
    /// </summary>
    void Awake()
    {
        sPosition = transform.localPosition;
        sRotation = transform.rotation;
        sScale = transform.localScale;
        
        cachedSPosition = sPosition;
        cachedSRotation = sRotation;
        cachedSScale = sScale;
        
    }

    [Button("store temporary")]
    public void StoreTemp()
    {
        sPosition = transform.localPosition;
        sRotation = transform.rotation;
        sScale = transform.localScale;
    }

    /// <summary>
    /// Pose the object at the goal, then press this. It records the goal and snaps back to the
    /// start, so call StoreTemp first if the start has changed.
    /// </summary>
    [Button("Set Goal")]
    public void SetGoal()
    {
        //assign
        positionalOffset = transform.localPosition - sPosition;
        gRotation = transform.rotation;
        gScale = transform.localScale;
        
        ReturnToTemp();
    }

    public void ReturnToTemp()
    {
        transform.localPosition = sPosition;
        transform.rotation = sRotation;
        transform.localScale = sScale;
    }


    // Add this function to allow scripts to set the current value directly
    public void UpdateProperty(float val)
    {
        val = profile.Evaluate(val);

        // Exact float comparisons. Only these end cases apply scale; for in-between values, scale
        // stays as it was.
        if (val == 1)
        {
            transform.localPosition = sPosition + positionalOffset;
            transform.rotation = gRotation;
            transform.localScale = gScale;
        }
        else if (val == 0)
        {
            transform.localPosition = sPosition;
            transform.rotation = sRotation;
            transform.localScale = sScale;
        }
        else
        {
            // Instead of multiplying by a vector, add the vector using LerpUnclamped.
            transform.localPosition = Vector3.LerpUnclamped(
                sPosition,
                sPosition + positionalOffset, // The target position is the sum of sPosition and positionalOffset.
                val
            );

            // LerpUnclamped lets the curve overshoot. A curve value of 1.2 goes 20% past the goal
            // offset and rotation.
            transform.rotation = Quaternion.LerpUnclamped(sRotation, gRotation, val);
        }
    }

    
  
    public void ResetToStart()
    {
        transform.localPosition = cachedSPosition;
        transform.rotation = cachedSRotation;
        transform.localScale = cachedSScale;
    }

    private void OnDrawGizmos()
    {
    }
}
