/*
 * Every frame, writes this object's position and forward axis into two material lists as a plane.
 * The second list gets the negated normal, so both lists share one plane facing opposite ways.
 */
using System.Collections.Generic;
using UnityEngine;

public class TEMPSymmetryTransfer : MonoBehaviour
{
    public List<Material> material1;
    public List<Material> material2;
    void Start()
    {
        
    }

    void Update()
    {

        foreach (var mat in material1)
        {
            mat.SetVector("_PlaneNormal", transform.forward);
            mat.SetVector("_PlanePosition", transform.position);
        }
        foreach (var mat in material2)
        {
            mat.SetVector("_PlaneNormal", -transform.forward);
            mat.SetVector("_PlanePosition", transform.position);
        }
    }
}
