using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Switches a camera between showing layer 22 and layer 23 by setting one bit of its culling mask
/// and clearing the other.
/// </summary>
public class CameraCullingMaskChangeAction : MonoBehaviour
{
    [ShowNonSerializedField]
    private int stigmataLayer = 22;

    [ShowNonSerializedField]
    private int ignoreStigmataLayer = 23;

    [SerializeField]
    private Camera cameraToChange;


    public void AddStigmata()
    {
        // The order of these two steps doesn't matter, since the two bits differ.
        cameraToChange.cullingMask |= 1 << stigmataLayer;
        cameraToChange.cullingMask &= ~(1 << ignoreStigmataLayer);
    }
    
    public void RemoveStigmata()
    {
        cameraToChange.cullingMask |= 1 << ignoreStigmataLayer;
        cameraToChange.cullingMask &= ~(1 << stigmataLayer);
    }
}
