/*
 * Stores a painting area and writes it to the shared PaintWorldController instance when
 * TriggerAction runs.
 */
using UnityEngine;

public class UpdatePaintWorldControllerAction : MonoBehaviour
{
    [SerializeField] private PaintingType areaToChangeTo;

    /// <summary>
    /// Casts the number to the enum, so events passing an int can set the area.
    /// </summary>
    public void ChangeAreaToUpdateTo(int newArea)
    {
        ChangeAreaToUpdateTo((PaintingType)newArea);
    }
    public void ChangeAreaToUpdateTo(PaintingType newArea)
    {
        areaToChangeTo = newArea;
    }

    public void TriggerAction()
    {
        PaintWorldController.Instance.currentArea = areaToChangeTo;
    }
}
