/*
 * Hospital variations whose explicit values are not in declaration order but cover zero through
 * twenty once each; None is zero, so it is the default.
 */
using UnityEngine;

public enum HospitalVariation
{
    None = 0,
    FirstForest = 1,
    Chasm = 6,
    UpperLowerMines = 2,
    MaggotMines = 18,
    Planetarium = 19,
    DarkExit = 20,
    Village = 5,
    EyeCave = 4,
    PigChurchExterior = 7,
    PigChurchInteriror = 8,
    PigChurchUnderGround = 9,
    LookoutTower = 10,
    Submarine = 11,
    Nuke = 12,
    Beach = 13,
    TentacleDoor = 14,
    RecursiveMoon = 15,
    Throne = 3,
    PaintWorld = 16,
    SnakeSword = 17
}
