/*
 * Serializable pairing of a GaugeController with a float change amount.
 */
using System;
using UnityEngine;


[Serializable]
public struct GaugeData
{
    public GaugeController gaugeController;
    public float gaugeChangeAmount;
}
