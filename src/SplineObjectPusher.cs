/*
 * Requires a collider on its object, holds a push strength setting, switches itself off as soon as
 * it wakes, and does nothing when something enters its trigger.
 */
using UnityEngine;
using NaughtyAttributes;

[RequireComponent(typeof(Collider))]
public class SplineObjectPusher : MonoBehaviour {
    SplineMover splineMover;
    
    [InfoBox("THIS SCRIPT HAS BEEN DISABLED BEACUSE OF LACK OF TIME FOR CR DEMO -Meldara", NaughtyAttributes.EInfoBoxType.Error)]

    [Tooltip("How hard to shove the player off the track")]
    public float pushStrength = 25f;

    void Awake()
    {
        this.enabled = false;
    }    
    
    
    void OnTriggerEnter(Collider other) {
    }
}
