/*
 * Abacus bead whose interaction asks the shared AbacusController to move beads up to its
 * configured index.
 */
using UnityEngine;

public class AbacusBeadInteractable : Interactable
{
    [SerializeField] int beadInRow;
    bool shouldMove;
    [SerializeField] private float moveSpeed = 5f;

    public bool isOnLeftSide = true;

    public override void Interact()
    {
        base.Interact();
        AbacusController.Instance.MoveBeads(beadInRow);
    }
    
    
}
