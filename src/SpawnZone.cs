/*
 * Spawn points named as scene prefix, underscore, then point, and marked SceneBasedEnum. None
 * comes first, so it is zero and the default. Values follow declaration order, so inserting a
 * member shifts every later value.
 */
using NaughtyAttributes;

[SceneBasedEnum]
public enum SpawnZone
{
    None,

    Main_lowerMine,
    Main_upperMine,
    Main_graveyard,
    Main_lowerdeck,
    Main_bigSleepRoom,
    Main_wellRoom,
    Main_shoreline,
    Main_startCabin,
    Main_startTowerCliff,
    Main_pipePuzzle,

    ProjectorMain_ProjectorRoom,
    ProjectorMain_Garden,
    ProjectorMain_Barn,
    ProjectorMain_Tent,

    MeldaraTestScene2_TestOne,
    MeldaraTestScene2_TestTwo,

    CabinToHills_TowerReveal,

    ChasmToQuarry_ForestExit,
    ChasmToQuarry_ForestEntrance,
    ChasmToQuarry_UpperCavern,

    LowerCavernsProduction_LowerCavernEntrance
}
