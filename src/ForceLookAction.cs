/*
 * Takes the ForceLook on a given object and hands it to the scene's ForceLookHandler singleton to
 * make it active, or asks the handler to turn off the current one.
 */
using UnityEngine;

public class ForceLookAction : MonoBehaviour
{
    public void SetActiveForceLook(GameObject gameObjectWithForceLookScript)
    {
        ForceLook forcelook = gameObjectWithForceLookScript.GetComponent<ForceLook>();
        if(ForceLookHandler.instace != null)
        {
            ForceLookHandler.instace.SetCurrentActiveForceLook(forcelook);
        }
        else
        {
            Debug.LogError("ForceLookhandler doesn't exist in the scene" + this);
        }
    }
    public void DeactivateCurrentForceLook() => ForceLookHandler.instace.DeactivateCurrentForceLook();
    
}
