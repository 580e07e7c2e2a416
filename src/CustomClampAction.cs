/*
 * Forwards camera clamp changes to the main camera mover and does nothing when no mover exists. A
 * negative clamp is passed on as its magnitude.
 */
using Unity.VisualScripting;
using UnityEngine;

public class CustomClampAction : MonoBehaviour
{
    public void SetCustomClamp(float newClamp)
    {
        if (MainCameraMover.instance == null)
            return;

        MainCameraMover.instance.SetNewClamp(Mathf.Abs(newClamp));
    }

    public void ResetClamp()
    {
        if (MainCameraMover.instance == null)
            return;

        MainCameraMover.instance.ResetClamp();
    }
}
