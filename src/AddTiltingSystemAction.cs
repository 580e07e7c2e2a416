/*
 * Forwards add and remove requests to the scene's AddTiltingSystemController singleton.
 */
using UnityEngine;

public class AddTiltingSystemAction : MonoBehaviour
{
    public void ActionAddTiltingSystem()
    {
        AddTiltingSystemController.instance.ActionAddTiltingSystem();
    }

    public void ActionRemoveTiltingSystem()
    {
        AddTiltingSystemController.instance.ActionRemoveTiltingSystem();
    }
}
