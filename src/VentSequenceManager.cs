/*
 * Reroutes portals in the vent area. SwitchPortals swaps the world positions of two portal
 * objects. The left and right methods instead point a Portal's pairPortal at an end object.
 */
using NaughtyAttributes;
using UnityEngine;

public class VentSequenceManager : MonoBehaviour
{
    /// <summary>
    /// Only shows or hides inspector fields; no method checks it, so callers choose which switch to
    /// use.
    /// </summary>
    [SerializeField] private bool useNewWay = false;
    [SerializeField] [HideIf("useNewWay")] private GameObject portalToFall;
    [SerializeField] [HideIf("useNewWay")] private GameObject portalToInfinite;

    [SerializeField] [ShowIf("useNewWay")] private GameObject leftPortalPairObjectToEnd;
    [SerializeField] [ShowIf("useNewWay")] private GameObject rightPortalPairObjectToEnd;

    [SerializeField] [ShowIf("useNewWay")] private Portal leftPortal;
    [SerializeField] [ShowIf("useNewWay")] private Portal rightPortal;


    public void SwitchPortals()
    {
        // Holds portalToFall's position so the swap doesn't lose it.
        Vector3 currentValue = portalToFall.transform.position;
        portalToFall.transform.position = portalToInfinite.transform.position;
        portalToInfinite.transform.position = currentValue;
    }

    public void SwitchLeftPortal()
    {
        leftPortal.pairPortal = leftPortalPairObjectToEnd;
    }

    public void SwitchRightPortal()
    {
        rightPortal.pairPortal = rightPortalPairObjectToEnd;
    }
}
