/*
 * Twenty-eight areas with implicit values zero to twenty-seven in declaration order; ThroneRoom is
 * zero and the default. Inserting a member mid-list renumbers every later one.
 */
using System;
using UnityEngine;

public enum ToneVerbArea
{
    ThroneRoom,
    WaitingRoom,
    OperationRoom,
    HospitalHallway,
    CabinHillsToQuarry,
    LargeCavern,
    SmallCavern,
    Planetarium,
    DarkForest,
    WitchVillage,
    CoastToPigExterior,
    DrySeabedToWhale,
    PigChurchInterior,
    PigChurchUndeground,
    UBoat,
    HopliteNightmare,
    BoatShoreToRide,
    TentacleShore,
    EmptyHospital,
    Maze4D,
    Moon,
    TowerExterior,
    PaintWorld,
    InvertedChurch,
    Void,
    Moria,
    CavernTension,
    ThroneTension
}
