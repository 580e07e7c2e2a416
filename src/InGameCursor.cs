/*
 * Replaces the system cursor with this object: the cursor is hidden every frame and the object
 * follows the mouse.
 */
using UnityEngine;

/// <summary>
/// - hides cursor
/// </summary>
public class InGameCursor : MonoBehaviour
{
    Camera cam;

    Vector3 MousePosition => Input.mousePosition;
    /// <summary>
    /// Adding z = 1 projects the mouse point one unit in front of the camera.
    /// </summary>
    Vector3 ZAdjsutedMousePosition => MousePosition + Vector3.forward;

    void Awake()
    {
        cam = Camera.main;
        Cursor.lockState = CursorLockMode.None;
    }

    void LateUpdate()
    {
        Cursor.visible = false;
        transform.position = cam.ScreenToWorldPoint(ZAdjsutedMousePosition);
    }
}
