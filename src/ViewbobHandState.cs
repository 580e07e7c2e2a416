/*
 * Seven hand states; Default is zero, while None is three.
 */
using UnityEngine;

public enum ViewbobHandState
{
    Default,
    IgnoreY,
    Locked,
    None,
    BigStep,
    IgnoreX,
    IgnoreXInverted
}
