/*
 * Serializable bundle of viewmodel input and player state: movement, interaction and status flags,
 * mouse velocity, a ViewmodelCollection, keycode, current Interactable, ladder hand data,
 * hand-menu choice and action-animation loop flags. As a struct it is copied on assignment, so
 * editing a copy leaves the source unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public struct ViewmodelInput
{
    public bool interact;
    public bool interactClick;
    public bool forward;
    public bool backward;
    public bool left;
    public bool right;
    public bool crouch;
    public bool jump;
    public bool isHovering;
    public bool isFalling;
    public bool isGrounded;
    public bool isSwimming;
    public bool forceHover;
    public bool rightClick;
    public Vector2 mouseVelocity;
    public ViewmodelCollection viewmodel;
    public int keycode;
    public Interactable currentInteractable;

    public Vector2 ladderHand;
    public bool ladderHandLeftAttached;
    public bool ladderHandRightAttached;
    public bool isAttachedToLadder;

    public bool triggeringHandMenu;
    public HandMenuOptionType handMenuOptionType;

    public bool actionAnimLoopLeft;
    public bool actionAnimLoopRight;
    public bool triggerLoopingCIV;
}
