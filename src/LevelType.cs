/*
 * Flags enum with ten single-bit members; All ORs them into 1023. Flags combine, so Audio | Lights
 * is 8 + 32 = 40. No member is zero.
 */
using System;
using UnityEngine;

[Flags]
public enum LevelType
{
    BeautyPass = 1 << 0,
    Blockout = 1 << 1,
    Gameplay = 1 << 2,
    Audio = 1 << 3,
    Decorations = 1 << 4,
    Lights = 1 << 5,
    Speeds = 1 << 6,
    Particles = 1 << 7,
    Blockers = 1 << 8,
    AdditionalScenes = 1 << 9,

    All = BeautyPass | Blockout | Gameplay | Audio | Decorations | Lights | Speeds | Particles | Blockers | AdditionalScenes
}
