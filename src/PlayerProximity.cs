/*
 * Measures how close the player is to an anchor point within a radius, using only the selected
 * axes. Start decides whether the player begins inside or outside. It disables the component when
 * no persistent listeners are set or the radius is 0. Update fires OnEnter or OnExit when the
 * player crosses the radius and sends a 0 to 1 closeness value to OnUpdateValue. In OnlyIncrease
 * mode, values are only sent when the player is no farther away than ever before, and the
 * component stops at 1.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class PlayerProximity : MonoBehaviour
{
    [Flags]
    public enum Axis {X = 1, Y = 2, Z = 4}
    private enum States {outside, inside}
    public enum BlendMode {OnlyIncrease, CanDecrease}

    private Transform player;

    /// <summary>
    /// Axes left out of RelevantAxis are zeroed here and in AnchorPosition, so they drop out of
    /// Distance; with only X and Z set, height is ignored.
    /// </summary>
    private Vector3 PlayerPosition
    { 
        get 
        {
            Vector3 pos = player.transform.position;
            return new Vector3(
                RelevantAxis.HasFlag(Axis.X) ? pos.x : 0,
                RelevantAxis.HasFlag(Axis.Y) ? pos.y : 0,
                RelevantAxis.HasFlag(Axis.Z) ? pos.z : 0
            );
        }
    }

    [SerializeField] private Vector3 anchor;
    public bool anchor_is_start_position;
    private float InnerRadius
    { 
        get {return radius * centerToleranceFactor;}
    }
    private float Distance
    { 
        get {return Vector3.Distance(AnchorPosition, PlayerPosition);}
    }
    private Vector3 AnchorPosition
    {
        get 
        {
            Vector3 pos = anchor;
            return new Vector3(
                RelevantAxis.HasFlag(Axis.X) ? pos.x : 0,
                RelevantAxis.HasFlag(Axis.Y) ? pos.y : 0,
                RelevantAxis.HasFlag(Axis.Z) ? pos.z : 0
            );
        }
    }
    public float radius;
    [Range(0,1)]public float centerToleranceFactor;

    /// <summary>
    /// Gives 1 inside the inner radius and 0 at or beyond radius, with a linear blend between. For
    /// example, radius 10 and factor 0.2 give an inner radius of 2, so a distance of 6 gives 1 - (6
    /// - 2) / 8 = 0.5.
    /// </summary>
    private float Percentage {
        get {return (1 - Mathf.Clamp01((Distance - InnerRadius) / (radius - InnerRadius)));}
    }
    public Axis RelevantAxis = Axis.X | Axis.Y | Axis.Z;
    
    private bool debug;
    public BlendMode blendMode;
    private float smallestDistance; //use this one for storing distance

    [HideIf("anchor_is_start_position")]
    [Button("set anchor")]
    public void SetAnchor() 
    {
        anchor = transform.position;
    }
    [Button("toggle debug")]
    public void ToggleDebug() 
    {
        debug = !debug;
    }
    [Button("return to anchor")]
    public void ReturnToAnchor() 
    {
        this.transform.position = anchor;
    }

    void Start()
    {
        if (anchor_is_start_position) 
        {
            SetAnchor();
        }
        player = PlayerController.Instance.transform;
        // Seeds the closest distance with the starting distance, so in OnlyIncrease mode the first
        // value is sent once the player is no farther away than at start.
        smallestDistance = Distance;

        // Only listeners assigned in the inspector are counted; listeners added from code do not
        // keep the component enabled.
        if (OnUpdateValue == null || OnUpdateValue.GetPersistentEventCount() == 0) 
        {
            Debug.LogWarning("no listeners set for: " + name + " disabling functionality");
            enabled = false;
        }
        if (radius == 0) 
        {
            Debug.LogWarning("radius set to 0 for " + name + " disabling funcitonality");
            enabled = false;
        }

        if (Distance > radius)
        {
            currentState = States.outside;
        }
        else 
        {
            currentState = States.inside;
        }
    }

    void Update()
    {
        debugPercentage = Percentage;

        // Both comparisons are strict, so a distance exactly equal to the radius changes neither
        // state.
        if (Distance < radius && currentState == States.outside) 
        {
            currentState = States.inside;
            OnEnter?.Invoke();
        } 
        else if (Distance > radius && currentState == States.inside) 
        {
            currentState = States.outside;
            OnExit?.Invoke();
        }

        // In OnlyIncrease mode, moving away sends nothing, so the last reported value holds.
        if (blendMode == BlendMode.OnlyIncrease && Distance > smallestDistance) { return; }
        
        smallestDistance = Distance;
        OnUpdateValue.Invoke(Percentage);
        // Reaching full closeness ends OnlyIncrease tracking for good, and no further enter or
        // exit events fire.
        if (Percentage == 1 && blendMode == BlendMode.OnlyIncrease) 
        {
            enabled = false;
        }
    }
    

    public float debugPercentage;
    public UnityEvent<float> OnUpdateValue;
    public UnityEvent OnEnter;
    public UnityEvent OnExit;
    private States currentState;

    void OnDrawGizmos()
    {
        if (!debug) { return; }
        // When the anchor is the start position, it is only copied in Start, so the gizmo uses the
        // current position instead.
        Vector3 pos = anchor;
        if (anchor_is_start_position) 
        {
            pos = transform.position;
        }
        //anchor
        if (transform.position != pos)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(pos, 0.1f);
            Gizmos.DrawLine(pos, transform.position);
        }
        //the sphere
        Gizmos.color = new Color(0.2f,0.2f,1,0.4f);
        Gizmos.DrawSphere(pos, radius);
        if (centerToleranceFactor != 0)
        {
            Gizmos.DrawSphere(pos, InnerRadius);
        }
    }
}
