/*
 * Draws an on-screen debug view of the hand menu's radial layout with immediate-mode GUI. Each
 * OnGUI pass reads the controller's private enabled flag, cursor position, selected option and
 * option list by reflection. It maps their normalized offsets into a box on screen through
 * ScalePosition, then draws a marker and label for each enabled option and one for the cursor. The
 * selected option is found by matching option type, so every option sharing that type is
 * highlighted.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(HandMenuController))]
public class HandMenuVisualizer : MonoBehaviour
{
    private HandMenuController handMenuController;

    [Header("Visualization Settings")]
    [SerializeField] private bool showDebugVisuals = true;
    [SerializeField] private Vector2 visualPosition = new Vector2(20, 20);
    [SerializeField] private Vector2 visualSize = new Vector2(200, 200);
    [SerializeField] private float optionRadius = 10f;
    [SerializeField] private float mouseRadius = 5f;

    [Header("Colors")]
    [SerializeField] private Color backgroundColor = new Color(0, 0, 0, 0.5f);
    [SerializeField] private Color optionColor = Color.white;
    [SerializeField] private Color selectedOptionColor = Color.yellow;
    [SerializeField] private Color mousePositionColor = Color.red;

    private void Awake()
    {
        handMenuController = GetComponent<HandMenuController>();
        if (handMenuController == null)
        {
            Debug.LogError("HandMenuVisualizer requires a HandMenuController component");
            enabled = false;
        }
    }

    /// <summary>
    /// Reads the fields fresh each GUI event, so the view follows the controller's live state
    /// without the controller exposing it.
    /// </summary>
    private void OnGUI()
    {
        if (!showDebugVisuals) return;

        // Get private fields using reflection
        bool isHolding = (bool)GetPrivateField(handMenuController, "isMenuEnabled");
        Vector2 mousePos = (Vector2)GetPrivateField(handMenuController, "mousePos");
        HandMenuOption selectedOption = (HandMenuOption)GetPrivateField(handMenuController, "currentSelectedOption");
        List<HandMenuOption> menuOptions = (List<HandMenuOption>)GetPrivateField(handMenuController, "menuOptions");

        // Outside the editor the view is shown only while the menu is enabled; in the editor it
        // stays visible even while the menu is closed.
        if (!isHolding && !Application.isEditor) return;

        // Draw background
        GUI.color = backgroundColor;
        GUI.Box(new Rect(visualPosition.x, visualPosition.y, visualSize.x, visualSize.y), "");

        // Calculate center position
        Vector2 center = new Vector2(
            visualPosition.x + visualSize.x / 2,
            visualPosition.y + visualSize.y / 2
        );

        // Draw menu options
        if (menuOptions != null)
        {
            foreach (var option in menuOptions)
            {
                if (!option.enabled) continue;

                Vector2 optionPos = ScalePosition(option.positionOffset, center);
                // Highlighting compares option types rather than references, so two options of the
                // same type are both drawn as selected.
                Color color = option.optionType == selectedOption.optionType ? selectedOptionColor : optionColor;
                DrawCircle(optionPos, optionRadius, color);

                // Draw option label
                GUI.color = color;
                string label = option.optionType.ToString();
                Vector2 labelSize = GUI.skin.label.CalcSize(new GUIContent(label));
                GUI.Label(new Rect(
                    optionPos.x - labelSize.x / 2,
                    optionPos.y - labelSize.y / 2,
                    labelSize.x,
                    labelSize.y
                ), label);
            }
        }

        // Draw mouse/joystick position
        Vector2 mousePixelPos = ScalePosition(mousePos, center);
        DrawCircle(mousePixelPos, mouseRadius, mousePositionColor);

        // Reset GUI color
        GUI.color = Color.white;

        // Draw some debug info
        string debugInfo = string.Format(
            "Mouse: {0}\nSelected: {1}",
            mousePos,
            selectedOption.optionType
        );
        GUI.Label(new Rect(visualPosition.x + 5, visualPosition.y + 5, 190, 40), debugInfo);
    }

    /// <summary>
    /// Maps a normalized offset to GUI pixels using 40% of the box width as one unit. With the
    /// defaults the center is (120, 120) and the scale is 80, so an offset of (1, 0.5) lands at
    /// (200, 80). Y is subtracted because GUI rows grow downward.
    /// </summary>
    private Vector2 ScalePosition(Vector2 position, Vector2 center)
    {
        // Scale normalized position to visual space
        float scale = visualSize.x * 0.4f; // 40% of visual width
        return new Vector2(
            center.x + position.x * scale,
            center.y - position.y * scale // Invert Y for GUI coordinates
        );
    }

    /// <summary>
    /// Stretches a fresh 1x1 texture of the given color over a square of side 2 * radius centered
    /// on the position.
    /// </summary>
    private void DrawCircle(Vector2 position, float radius, Color color)
    {
        // Create texture on demand since GUI.color alone won't create a filled circle
        Texture2D tex = new Texture2D(1, 1);
        tex.SetPixel(0, 0, color);
        tex.Apply();

        // Draw using both methods for better visibility
        GUI.color = color;
        GUI.DrawTexture(
            new Rect(
                position.x - radius,
                position.y - radius,
                radius * 2,
                radius * 2
            ),
            tex,
            ScaleMode.StretchToFill,
            true, // Alpha blend
            0,
            color,
            0,
            0
        );
        // The texture is created and destroyed within each call, so nothing persists between GUI
        // events.
        Destroy(tex);
    }

    /// <summary>
    /// Looks up only non-public instance fields on the runtime type and returns null when no field
    /// has that name.
    /// </summary>
    private object GetPrivateField(object instance, string fieldName)
    {
        System.Reflection.FieldInfo field = instance.GetType()
            .GetField(fieldName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        if (field != null)
        {
            return field.GetValue(instance);
        }
        return null;
    }
}
