/*
 * Adds trees that enter this trigger to the sway list, recording their current rotation as the
 * base, and removes them when they leave.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class TreeEffectArea : MonoBehaviour
{
    [SerializeField] private TreeSwayScript swayScript;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Tree"))
        {
            swayScript?.trees.Add(new TreeData(other.transform, other.transform.eulerAngles));
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Tree"))
        {
            // Single throws if the leaving tree has no entry or more than one, such as after
            // entering twice.
            swayScript?.trees.Remove(swayScript.trees.Single(e => e.transform == other.transform));
        }
    }
}
