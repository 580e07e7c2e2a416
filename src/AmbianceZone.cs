/*
 * Ambiance zones named as scene prefix, underscore, then area, and marked SceneBasedEnum. Values
 * follow declaration order, so Main_Overworld is zero and the default.
 */
using NaughtyAttributes;

[SceneBasedEnum]
public enum AmbianceZone
{
    Main_Overworld,
    Main_Mine,
    Main_Graveyard,
    Main_Docks,
    Main_Boat,
    Main_Lowerdecks,
    Main_Butchery,
    Main_Babyroom,
    Main_Warehouse,
    Main_Wellroom,
    Main_Towerbridge,
    Main_EndHospital,
    Main_EndingRoom,
    Main_Underwater,
    Main_Bunks,

    ProjectorMain_ProjectorRoom,
    ProjectorMain_Wheatfield,
    ProjectorMain_Garden,
    ProjectorMain_Tent,
    ProjectorMain_Cellar,
    ProjectorMain_Eclipse
}
