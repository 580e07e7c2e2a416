/*
 * Serializable slide: its GameObject, whether it can activate, and an order index.
 */
using System;
using UnityEngine;

[System.Serializable]
public struct Slide
{
    public GameObject slideObject;
    public bool canActivate;

    public int indexOrder;
}
