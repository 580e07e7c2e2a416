/*
 * Serializable link between an OldViewmodel, a hand flag and an animator controller.
 */
using UnityEngine;

[System.Serializable]
public struct ViewmodelController
{
    public OldViewmodel viewmodel;
    public bool rightHand;
    public RuntimeAnimatorController controller;
}
