/*
 * Keeps one handler for the whole scene, which lets only one ForceLook be active at a time. A
 * second handler removes its own component in Awake.
 */
using UnityEngine;

public class ForceLookHandler : MonoBehaviour
{
    [NaughtyAttributes.ReadOnly]
    [SerializeField] private ForceLook currentForceLook;
    public static ForceLookHandler instace;

    private void Awake()
    {
        if (instace != null)
        {
            Destroy(this);
            return;
        }
        instace = this;
    }

    public void SetCurrentActiveForceLook(ForceLook forceLook)
    {
        if (currentForceLook == null)
        {
            currentForceLook = forceLook;
        }
        else
        {
            // The old ForceLook is switched off before the new one is switched on. Passing the
            // current one again turns it off and then back on.
            currentForceLook.SetActive(false);
        }

        currentForceLook = forceLook;
        currentForceLook.SetActive(true);
    }
    public void DeactivateCurrentForceLook()
    {
        if(currentForceLook != null)
        {
            currentForceLook.SetActive(false);
            currentForceLook = null;
        }
    }
}
