/*
 * Draws editor gizmos for a spotlight cast using the attached Light, rayNum rays and the default
 * all-zero Color.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class TestSpotlightCast : MonoBehaviour
{
    public Light spotLight;
    public int rayNum;
    public LayerMask mask = Physics.DefaultRaycastLayers;
    private List<RaycastHit> hitList = new List<RaycastHit>();
    private string debug = "";

    void Start()
    {
        // Replaces any inspector assignment with the attached Light once play starts; before that,
        // the gizmos use the inspector value.
        spotLight = GetComponent<Light>();
    }

    void OnDrawGizmos()
    {
        ExtraCast.VisualizeSpotlightCast(spotLight, rayNum, new Color());
    }
}
