/*
 * Viewmodel categories with None pinned to minus one, so RightHandViewmodel is zero and
 * RibViewmodel is nineteen. Because the default is zero, an unset field reads as
 * RightHandViewmodel, not None.
 */
using UnityEngine;

public enum ViewmodelCategory
{
    None = -1,
    RightHandViewmodel,
    AnimationViewmodel,
    RandomAnimationViewmodel,
    HoldInteractViewmodel,
    ClickInteractViewmodel,
    UsableItemInteractViewmodel,
    ReusableItemInteractViewmodel,
    FreeUseItemViewmodel,
    FreeUseItemHoldViewmodel,
    SwimViewmodel,
    AxeViewmodel,
    DyanmicClickInteractViewmodel,
    HandMenuViewmodel,
    LadderViewmodel,
    PickupableObjectViewmodel,
    StigmataViewmodel,
    FireHandViewmodel,
    ActionAnimationViewmodel,
    LoopingClickInteractViewmodel,
    RibViewmodel,
}
