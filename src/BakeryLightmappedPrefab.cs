/*
 * An empty marker component, allowed only once per GameObject.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class BakeryLightmappedPrefab : MonoBehaviour
{
}
