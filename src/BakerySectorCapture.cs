/*
 * An empty ScriptableObject type that defines an asset type with no data.
 */
using UnityEngine;

public class BakerySectorCapture : ScriptableObject 
{
}
