/*
 * Flags zones: None is zero, and each other zone has one bit, so Mine | Docks is 24.
 */
using System;
using UnityEngine;

[Flags]
public enum LoadZone
{
    None = 0,
    Hospital = 1 << 0,
    Overworld = 1 << 1,
    Campsite = 1 << 2,
    Mine = 1 << 3,
    Docks = 1 << 4,
    Lowerdecks = 1 << 5,
    Tower = 1 << 6
}
