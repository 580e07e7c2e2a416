/*
 * Sixteen viewmodel names, numbered zero to fifteen in order; ViewmodelController stores one
 * together with a hand flag and an animator.
 */
using UnityEngine;

public enum OldViewmodel
{
    HandR,
    PointR,
    LighterR,
    HandL,
    KeyL,
    AxeL,
    TorchL,
    ValveL,
    CannisterL,
    FloppydiskL,
    CandleL,
    CandleNoRemoveL,
    HeartL,
    HeartNoRemoveL,
    TeddyBearL,
    HandRBothPush,
}
