/*
 * Keeps one scene-wide abacus controller that slides bead objects sideways along local x. A bead
 * passes its list index to MoveBeads, which flips that bead and every earlier bead on the same
 * side to the opposite side. Each bead's isOnLeftSide flag is updated as it moves.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbacusController : MonoBehaviour
{
    public static AbacusController Instance;
    [SerializeField] List<GameObject> beads;

    [SerializeField] private float beadMoveDistance;
    /// <summary>
    /// The first instance becomes Instance; any later one logs an error and destroys its whole
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogError("This singleton already exists in scene, destroying : " + gameObject.name);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Example: beads 0 to 2 are on the left and bead 3 is on the right. MoveBeads(3) reads
    /// "right", so only bead 3 moves left. MoveBeads(2) instead moves beads 0, 1 and 2 right. An
    /// index outside the list throws.
    /// </summary>
    public void MoveBeads(int beadInlist)
    {
        bool isOnLeftSide = beads[beadInlist].GetComponent<AbacusBeadInteractable>().isOnLeftSide;

        //go through beads and check whether it should move. from the start of the list to the index [beadInlist]
        for (int i = 0; i <= beadInlist; i++)
        {
            if(beads[i].GetComponent<AbacusBeadInteractable>().isOnLeftSide == isOnLeftSide && i <= beadInlist)
            {
                if (isOnLeftSide) MoveBeadRight(beads[i]);
                else MoveBeadLeft(beads[i]);
            }
        }
    }

    private void CheckBeadsOnLeftSide()
    {
        
    }
    
    private void MoveBeadLeft(GameObject beadToMove)
    {
        beadToMove.transform.localPosition -= Vector3.right * beadMoveDistance;
        beadToMove.GetComponent<AbacusBeadInteractable>().isOnLeftSide = true;
    }

    private void MoveBeadRight(GameObject beadToMove)
    {
        beadToMove.transform.localPosition += Vector3.right * beadMoveDistance;
        beadToMove.GetComponent<AbacusBeadInteractable>().isOnLeftSide = false;
    }
}
