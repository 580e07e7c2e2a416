/*
 * Forwards EndTransition to the TransitionController on its parent, which is cached in Start, and
 * teleports the player instantly to teleportPos.
 */
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

public class TransitionLogic : MonoBehaviour
{
    GameObject parent;

    public Vector3 teleportPos;

    void Start()
    {
        parent = transform.parent.gameObject;
    }

    void Update()
    {

    }
    
    public void EndTransition()
    {
        parent.GetComponent<TransitionController>().EndTransition();
    }
    
    public void TeleportPlayer()
    {
        PlayerData.instace.playerController.TeleportToPointInstant(teleportPos);
    }
}
