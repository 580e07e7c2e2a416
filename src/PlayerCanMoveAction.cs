/*
 * Sets the movement flag and the input-disable flag on PlayerData, each independently of the
 * other.
 */
using UnityEngine;

public class PlayerCanMoveAction : MonoBehaviour
{
    public void SetCanMove(bool canMove)
    {
        PlayerData.instace.canMove = canMove;
    }

    public void SetDisablePlayerInputs(bool disableMoveInputs)
    {
        PlayerData.instace.disableMoveInputs = disableMoveInputs;
    }
}
