using UnityEngine;

// Put on a UI grounds force trigger to toggle hover pose, While you're inside it.
public class ForceViewmodelHoverTrigger : MonoBehaviour
{
    /// <summary>
    /// Lets OnDisable release the hover. OnTriggerExit does not fire when the trigger is disabled
    /// with the player inside.
    /// </summary>
    bool isIn;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            GrabsiumViewmodelController.Instance.SetForceHover(true);
            isIn = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            GrabsiumViewmodelController.Instance.SetForceHover(false);
            isIn = false;
        }
    }

    private void OnDisable()
    {
        if (isIn)
        {
            GrabsiumViewmodelController.Instance.SetForceHover(false);
            isIn = false;
        }
    }
}
