/*
 * Serializable pair of integer indices: a render object slot and a material slot.
 */
using System;
using UnityEngine;

[Serializable]
public struct RenderObjMaterialSlot
{
    public int RenderObjSlot;
    public int MaterialSlot;
}
