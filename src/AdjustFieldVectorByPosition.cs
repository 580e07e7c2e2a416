/*
 * Passes this object's world position to the inherited SetValue once per frame, in Update when
 * useLateUpdate is false and in LateUpdate when it is true, never both.
 */
using NaughtyAttributes;
using UnityEngine;

public class AdjustFieldVectorByPosition : AdjustField<Vector3>
{
    [InfoBox("Sets this objects transform.position to a vector3 field in update or lateupdate")]
    public bool useLateUpdate;

    void Update()
    {
        if (useLateUpdate)
        {
            return;
        }

        SetValue(transform.position);
    }

    void LateUpdate()
    {
        if (!useLateUpdate)
        {
            return;
        }
            
        SetValue(transform.position);
    }
}
