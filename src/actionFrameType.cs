/*
 * Five action frame kinds; none is zero and the default value.
 */
using UnityEngine;

public enum actionFrameType
{
    none,
    interact,
    unInteract,
    lockedInteract,
    ability
}
