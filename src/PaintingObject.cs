/*
 * A carryable painting that fires per-area UnityEvent combos. Each of its five areas has a
 * PaintingAction whose enable and disable events are guarded by isEnabled and isLocked. Start
 * subscribes to the controller's move and type events, registers its named actions and routes
 * pickup and place through the controller. A broadcast about this painting enables the combo for
 * its new area. A broadcast about another painting disables the combo matching that painting's
 * type, unless that type equals this painting's own area.
 */
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class PaintingObject : PickupableInteractable
{
    
    #region variables
    [Header("Painting Object")]
    [HorizontalLine]
    [SerializeField]
    PaintingType paintingType;
    public PaintingType area;
    /// <summary>
    /// isEnabled keeps each event firing once per state change, while isLocked freezes the combo in
    /// whatever state it holds.
    /// </summary>
    [Serializable]
    class PaintingAction
    {
        [AllowNesting, ReadOnly] public bool isEnabled;
        public bool isLocked;
        public UnityEvent onEnableCombo = new();
        public UnityEvent onDisableCombo = new();

        public void EnableCombo()
        {
            if (isLocked)
                return;

            if (isEnabled)
                return;

            onEnableCombo.Invoke();
            isEnabled = true;
        }

        /// <summary>
        /// forceDisable bypasses both guards, so onDisableCombo fires even when the combo is locked
        /// or already off.
        /// </summary>
        public void DisableCombo(bool forceDisable = false)
        {
            if (isLocked && forceDisable == false)
                return;

            if (isEnabled == false && forceDisable == false)
                return;

            onDisableCombo.Invoke();
            isEnabled = false;
        }

        public void SetIsLocked(bool lockState)
        {
            isLocked = lockState;
        }
    }

    [BoxGroup("Area Triggers")]
    [SerializeField, FoldoutHeader("{name} Area")]
    PaintingAction meadow;
    [BoxGroup("Area Triggers")]
    [SerializeField, FoldoutHeader("{name} Area")]
    PaintingAction bridge;
    [BoxGroup("Area Triggers")]
    [SerializeField, FoldoutHeader("{name} Area")]
    PaintingAction cottage;
    [BoxGroup("Area Triggers")]
    [SerializeField, FoldoutHeader("{name} Area")]
    PaintingAction winter;
    [BoxGroup("Area Triggers")]
    [SerializeField, FoldoutHeader("{name} Area")]
    PaintingAction warmWinter;

    [BoxGroup("Named Actions")]
    [SerializeField] List<NamedAction> namedActions;

    public UnityEvent OnPickUpPainting;
    [SerializeField] private Portal portal;
    #endregion

    // Call to trigger interact. It invokes the OnPickUpPainting unity event too.
    public override void Interact()
    {
        OnPickUpPainting?.Invoke();
        base.Interact();
    }

    private IEnumerator Start()
    {
        // Subscriptions happen before the yield; the broadcast comes after it.
        PaintWorldController.Instance.onPaintingMoved += UpdatePainting;
        PaintWorldController.Instance.onPaintingSwitchedType += TypeUpdated;
        foreach (var action in namedActions)
        {
            PaintWorldController.Instance.AddNamedAction(action);
        }

        onPickup = () => PaintWorldController.Instance.PickUpPainting(this);
        onPlace = () => PaintWorldController.Instance.PutdownCurrentPainting();
        // Waiting to the end of the frame lets other paintings started in the same frame subscribe
        // before this painting's SetPainting broadcast reaches them.
        yield return new WaitForEndOfFrame();
        // A forced disable runs every area's disable events once, even though isEnabled starts
        // false.
        DisableAll(true);
        PaintWorldController.Instance.SetPainting(this, area);
    }

    public void SetDown()
    {
        PaintWorldController.Instance.PutdownCurrentPainting();
    }

    /// <summary>
    /// On pickup, newArea is None, so nothing is enabled here; PickUpPainting has already disabled
    /// everything. For example, if painting A of type Bridge moves while this painting sits in
    /// Cottage, Bridge differs from Cottage, so this painting's bridge combo is disabled.
    /// </summary>
    void UpdatePainting(PaintingObject otherPainting, PaintingType newArea)
    {
        if (otherPainting == null)
            return;

        if (otherPainting == this)
        {
            otherPainting.EnableSpecific(newArea);
        }
        else
        {
            if (otherPainting.paintingType != area)
            {
                DisableCombo(otherPainting.paintingType);
            }
        }
    }

    /// <summary>
    /// Locking does not disable a running combo. The SetPainting re-broadcast re-evaluates the
    /// current area, so unlocking Meadow while area is Meadow lets its enable events fire now.
    /// </summary>
    public void ChangeLockState(bool lockstate, PaintingType lockedArea)
    {
        switch (lockedArea)
        {
            case PaintingType.Meadow:
                meadow.SetIsLocked(lockstate);
                break;
            case PaintingType.Bridge:
                bridge.SetIsLocked(lockstate);
                break;
            case PaintingType.Cottage:
                cottage.SetIsLocked(lockstate);
                break;
            case PaintingType.Winter:
                winter.SetIsLocked(lockstate);
                break;
            case PaintingType.Warm_Winter:
                warmWinter.SetIsLocked(lockstate);
                break;
            case PaintingType.None:
                break;
        }
        PaintWorldController.Instance.SetPainting(this, area);
    }

    public void UpdatePaintingType(int newType)
    {
        // The int is cast without a check; values outside the enum match no case in the switches
        // below.
        UpdatePaintingType((PaintingType)newType);
    }
    public void UpdatePaintingType(PaintingType newType)
    {
        PaintWorldController.Instance.UpdatePaintingType(paintingType, newType);
    }

    /// <summary>
    /// Example: Meadow is retyped to Winter. The painting of type Meadow becomes type Winter but
    /// leaves its own combos alone. Every other painting disables its meadow combo, and those whose
    /// area was Meadow enable winter and move their area to Winter.
    /// </summary>
    void TypeUpdated(PaintingType oldType, PaintingType newType)
    {
        if (paintingType == oldType)
        {
            paintingType = newType;
        }
        else
        {
            DisableCombo(oldType);

            if (area == oldType)
            {
                EnableSpecific(newType);
                area = newType;
            }
        }
    }

    public void DisableAll(bool forceDisable = false)
    {
        meadow.DisableCombo(forceDisable);
        bridge.DisableCombo(forceDisable);
        cottage.DisableCombo(forceDisable);
        winter.DisableCombo(forceDisable);
        warmWinter.DisableCombo(forceDisable);
    }

    public void EnableSpecific(PaintingType enablePainting)
    {
        switch (enablePainting)
        {
            case PaintingType.Meadow:
                meadow.EnableCombo();
                break;
            case PaintingType.Bridge:
                bridge.EnableCombo();
                break;
            case PaintingType.Cottage:
                cottage.EnableCombo();
                break;
            case PaintingType.Winter:
                winter.EnableCombo();
                break;
            case PaintingType.Warm_Winter:
                warmWinter.EnableCombo();
                break;
            case PaintingType.None:
                break;
        }
    }

    void DisableCombo(PaintingType type)
    {
        switch (type)
        {
            case PaintingType.Meadow:
                meadow.DisableCombo();
                break;
            case PaintingType.Bridge:
                bridge.DisableCombo();
                break;
            case PaintingType.Cottage:
                cottage.DisableCombo();
                break;
            case PaintingType.Winter:
                winter.DisableCombo();
                break;
            case PaintingType.Warm_Winter:
                warmWinter.DisableCombo();
                break;
            case PaintingType.None:
                break;
        }
    }

    /// <summary>
    /// Pickup and Place are play-mode inspector buttons for testing.
    /// </summary>
    [Button("Pickup", EButtonEnableMode.Playmode)]
    void DebugPickup()
    {
        PaintWorldController.Instance.PickUpPainting(this);
    }

    /// <summary>
    /// This goes through PutdownPainting, so currentlyCarrying stays set.
    /// </summary>
    [Button("Place", EButtonEnableMode.Playmode)]
    void DebugPlace()
    {
        PaintWorldController.Instance.PutdownPainting(this);
    }




    // While the player is picking up this painting, the portal teleport is disabled
    public override void OnStartPickingUp()
    {
        SetPortalState(true);
    }

    // When picking up stops, the portal teleport is enabled again
    public override void OnStopPickingUp()
    {
        SetPortalState(false);
    }

    /// <summary>
    /// isOff true sets disableTeleport, blocking the portal.
    /// </summary>
    private void SetPortalState(bool isOff)
    {
        portal.disableTeleport = isOff;
    }

}
