/*
 * Shows or hides the system mouse cursor by setting Cursor.visible to the passed state.
 */
using UnityEngine;

public class ChangeCursorVisibilityAction : MonoBehaviour
{
    public void SetCursorCursorVisibility(bool state)
    {
        Cursor.visible = state;
    }
}
