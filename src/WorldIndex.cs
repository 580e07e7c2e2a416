/*
 * ScriptableObject that holds the array of World assets.
 */
using UnityEngine;

public class WorldIndex : ScriptableObject
{
    public World[] worlds;
}
