/*
 * Gives the player one long-lasting light. Triggers without removeLight add it on enter or stay,
 * and triggers with removeLight take it back on stay or exit. The static hasLongtermLight flag is
 * shared by every instance, so across all such triggers at most one light is held at a time. Every
 * event is ignored while darkness is inactive.
 */
using UnityEngine;

public class AddLightTriggerLongterm : MonoBehaviour
{
    [SerializeField] private bool removeLight;
    
    private static bool hasLongtermLight = false;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player") || !DarknessController.Instance.DarknessActive) return;

        if (!removeLight && !hasLongtermLight)
        {
            hasLongtermLight = true;
            DarknessController.Instance.AddLight();
        }
    }
    
    private void OnTriggerStay(Collider other)
    {
        if (!other.CompareTag("Player") || !DarknessController.Instance.DarknessActive) return;

        if (!removeLight && !hasLongtermLight)
        {
            hasLongtermLight = true;
            DarknessController.Instance.AddLight();
        }
        else if(removeLight && hasLongtermLight)
        {
            hasLongtermLight = false;
            DarknessController.Instance.RemoveLight();
        }
            
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player") || !DarknessController.Instance.DarknessActive) return;

        if (removeLight && hasLongtermLight)
        {
            hasLongtermLight = false;
            DarknessController.Instance.RemoveLight();
        }
    }
}
