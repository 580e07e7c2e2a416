/*
 * Serializable pair of parent and child GameObjects, with a Vector3 offset.
 */
using System;
using UnityEngine;

[Serializable]
public struct FakeParentParameter
{
    public GameObject parent;
    public GameObject child;
    public Vector3 offset;
}
