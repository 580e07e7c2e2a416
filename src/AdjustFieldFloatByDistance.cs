/*
 * Each frame sets the adjusted float from the distance to the player: closeValue at or inside
 * range.x, farValue beyond range.y, and linear in between.
 */
using NaughtyAttributes;
using UnityEngine;

public class AdjustFieldFloatByDistance : AdjustField<float>
{
    [MinMaxSlider(0.1f, 500f)] public Vector2 range;
    
    public float closeValue;
    public float farValue;

    private void Update()
    {
        float distance = Vector3.Distance(transform.position, PlayerController.Instance.transform.position);

        // If outside the max range, use farValue
        if (distance > range.y)
        {
            SetValue(farValue);
            return;
        }
        
        // Normalize the distance within the range
        float t = Mathf.InverseLerp(range.x, range.y, distance);

        float lerpedValue = Mathf.Lerp(closeValue, farValue, t);
        
        SetValue(lerpedValue);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, range.y);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, range.x);
    }
}
