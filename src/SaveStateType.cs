/*
 * Save states whose members carry explicit large integer values rather than declaration positions,
 * so reordering or inserting members leaves each existing value unchanged. No member is zero, so
 * the default value matches no named state.
 */
using UnityEngine;

public enum SaveStateType
{
    FirstForest_Start_of_game = 2009072241,
    Quarry = 111752098,
    UpperMines = 1473883822,
    LowerMines = 69377319,
    MaggotMines1 = 286512350,
    Planetarium = 1136824394,
    DarkExit = 1393106438,
    Village_Beginning = 889331330,
    EyeCave = 1144345304,
    Burning_Witch = 515874996,
    Pig_Church_Exterior = 374206037,
    Pig_Church_Interior = 1256899263,
    Pig_Church_Underground = 939593684,
    Pig_Church_Interior_After_Underground = 1899550682,
    Burning_Pig_Church_Inverted = 1823360638,
    Lookout_Tower = 2072832700,
    Submarine = 1992176344,
    Nuke = 1880656321,
    Beach = 1957873737,
    Tentacle_Door = 1314478214,
    Recursive_Moon = 323201649,
    Throne_Room = 169980023,
    Paint_World = 703716880,
    Halo = 1337900448
}
