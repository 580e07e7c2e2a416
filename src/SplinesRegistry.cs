/*
 * One static set of objects currently riding a spline, shared by every SplineMover.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SplinesRegistry {
    public static HashSet<GameObject> ActiveOnSplines { get; } = new HashSet<GameObject>();
}
