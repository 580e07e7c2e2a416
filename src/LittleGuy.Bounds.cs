using UnityEngine;

/// <summary>
/// The other half of LittleGuy: the body's world-space bounds, taken from its renderer.
/// </summary>
public partial class LittleGuy
{
    Bounds GetBounds()
    {
        return GetComponent<Renderer>().bounds;
    }
}
