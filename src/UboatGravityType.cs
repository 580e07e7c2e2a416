/*
 * Four gravity types; middle is zero and the default value.
 */
using UnityEngine;

public enum UboatGravityType
{
    middle,
    left,
    right,
    upsidedown,
}
