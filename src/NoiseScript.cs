/*
 * A static per-GameObject float table that any code can read and write.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoiseScript
{
    public static Dictionary<GameObject, float> noiseLevels = new Dictionary<GameObject, float>();
}
