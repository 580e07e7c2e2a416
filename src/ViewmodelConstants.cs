/*
 * Pairs a Viewmodel constant with an int index marked by the Viewmodel attribute.
 */
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public struct ViewmodelConstants
{
    public Viewmodel constant;
    [Viewmodel]
    public int viewmodelIndex;
}
