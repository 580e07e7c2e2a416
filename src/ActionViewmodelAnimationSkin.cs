/*
 * Holds a skin name and forwards it to GrabsiumViewmodelController on request. Action_SetSkin uses
 * whatever name was last stored, and removal goes by viewmodel index.
 */
using UnityEngine;

public class ActionViewmodelAnimationSkin : MonoBehaviour
{
    [SerializeField] string skinNameForAction;
    public void Action_UpdateSkinName(string skinName)
    {
        skinNameForAction = skinName;
    }
    public void Action_SetSkin()
    {
        GrabsiumViewmodelController.Instance.AddAnimationSkin(skinNameForAction);
    }

    public void Action_RemoveSkin(int viewmodelIndex)
    {
        GrabsiumViewmodelController.Instance.RemoveAnimationSkin(viewmodelIndex);
    }


   

    
}
