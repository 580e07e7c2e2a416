/*
 * Places a pair of portal objects relative to each other when the scene starts. The exit portal is
 * put at an offset from the entry portal point, measured along that point's own right, up and
 * forward axes. The exit portal point is placed the same way, at an offset from the entry portal
 * object. A held-painting flag is also kept, and UpdateExitPortalPosition repeats the placement on
 * demand.
 */
using NaughtyAttributes;
using UnityEngine;

public class PaintingPickup : MonoBehaviour
{
    [Header("Place Painting Variables")]
    [SerializeField] float placingRange;
    [SerializeField] GameObject placeHoloObject;

    [Header("Entry Portal variables")]
    [SerializeField] GameObject entryPortalObject;
    [SerializeField] GameObject entryPortalPoint;

    [Header("Exit Portal variables")]
    [SerializeField] GameObject exitPortalObject;
    [SerializeField] GameObject exitPortalPoint;

    /// <summary>
    /// These are local offsets. With the default (0, 2, 0), the exit portal sits two units along
    /// the entry point's up axis, wherever that axis points.
    /// </summary>
    [SerializeField] Vector3 exitPortalOffset = new Vector3(0, 2, 0);
    [SerializeField] Vector3 exitPointOffset = new Vector3(0, -2, 0);

    [ReadOnly][SerializeField] bool isHoldingPainting;
    void Start()
    {
        PositionExitPortal();
    }

    public void PickupPaintingAction()
    {
        isHoldingPainting = true;
    }

    void PlacePaintingAction()
    {
        isHoldingPainting = false;
        UpdateExitPortalPosition();
    }


    void Update()
    {

        if (isHoldingPainting)
        {

        }
    }

    void PositionExitPortal()
    {
        // Each half runs only when both of its objects are assigned, so one missing reference
        // skips only that placement.
        if (entryPortalPoint && exitPortalObject)
        {
            // Calculate position relative to entry portal
            Transform entryTransform = entryPortalPoint.transform;
            Vector3 exitPos = entryTransform.position
                + entryTransform.right * exitPortalOffset.x
                + entryTransform.up * exitPortalOffset.y
                + entryTransform.forward * exitPortalOffset.z;

            exitPortalObject.transform.position = exitPos;
        }

        if (entryPortalObject && exitPortalPoint)
        {
            // Calculate position relative to entry portal object
            Transform exitTransform = entryPortalObject.transform;
            Vector3 exitPoint = exitTransform.position
                + exitTransform.right * exitPointOffset.x
                + exitTransform.up * exitPointOffset.y
                + exitTransform.forward * exitPointOffset.z;

            exitPortalPoint.transform.position = exitPoint;
        }
    }

    public void UpdateExitPortalPosition()
    {
        PositionExitPortal();
    }
}
