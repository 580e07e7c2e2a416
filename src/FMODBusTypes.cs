/*
 * Four audio bus names; Master is zero and the default value.
 */
using UnityEngine;

public enum FMODBusTypes
{
    Master,
    Music,
    Sfx,
    Ambience
}
