/*
 * Holds a lightmap group asset reference, an active flag and an optional per-instance resolution
 * override that defaults to 256. It has no logic.
 */
using UnityEngine;

public class BakeryLightmapGroupSelector : MonoBehaviour
{
    public Object lmgroupAsset;
    public bool instanceResolutionOverride = false;
    public bool active = true;
    public int instanceResolution = 256;
}
