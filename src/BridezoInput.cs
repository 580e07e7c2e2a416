/*
 * Builds both action maps entirely in code. The constructor hands each empty map to a nested
 * class, which adds its actions and their default keyboard-and-mouse and gamepad bindings. The
 * outer class then answers the collection interface by walking the maps in a fixed order, Player
 * before UI, and that order decides which map wins a lookup, how binding indices are counted and
 * the order of enumeration. Enable, Disable and Dispose always act on both maps together, so
 * Player and UI actions are live at the same time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

/// <summary>
/// The game's input actions, in the shape of the Input System's generated class: a Player map
/// (movement, looking, interaction, pause and the hand menu) and a UI map (navigation, select,
/// cancel). InputManager owns one instance, enables it and saves its binding overrides.
/// </summary>
public class BridezoInput : IInputActionCollection2, IDisposable
{
    private readonly InputActionMap m_Player = new InputActionMap("Player");
    private readonly InputActionMap m_UI = new InputActionMap("UI");

    /// <summary>
    /// These binding-group names are written on every binding. No InputControlScheme is declared
    /// and controlSchemes is empty, so they serve only as tags that a group-based binding mask can
    /// match.
    /// </summary>
    private const string KeyboardMouse = "Keyboard&Mouse";
    private const string Gamepad = "Gamepad";

    public PlayerActions Player { get; }
    public UIActions UI { get; }

    public BridezoInput()
    {
        // Actions are added here, before Enable can ever run, because the Input System refuses to
        // add actions to a map that is already enabled.
        Player = new PlayerActions(m_Player);
        UI = new UIActions(m_UI);
    }

    public class PlayerActions
    {
        public InputAction Move { get; }
        public InputAction Look { get; }
        public InputAction Jump { get; }
        public InputAction Crouch { get; }
        public InputAction Interact { get; }
        public InputAction Pause { get; }
        public InputAction HandMenu { get; }
        public InputAction HandMenuNavigation { get; }
        public InputAction CancelHandMenu { get; }

        public PlayerActions(InputActionMap map)
        {
            // From the keys, Move comes from a 2DVector composite in its default normalized mode,
            // so W alone gives (0, 1) and W with D gives about (0.71, 0.71). The gamepad left
            // stick gives its raw position.
            Move = map.AddAction("Move", InputActionType.Value, expectedControlType: "Vector2");
            Look = map.AddAction("Look", InputActionType.Value, expectedControlType: "Vector2");
            Jump = map.AddAction("Jump", InputActionType.Button);
            Crouch = map.AddAction("Crouch", InputActionType.Button);
            Interact = map.AddAction("Interact", InputActionType.Button);
            Pause = map.AddAction("Pause", InputActionType.Button);
            HandMenu = map.AddAction("HandMenu", InputActionType.Button);
            // HandMenuNavigation uses the same mouse delta and right stick as Look, so while both
            // are enabled they report the same motion.
            HandMenuNavigation = map.AddAction("HandMenuNavigation", InputActionType.Value, expectedControlType: "Vector2");
            CancelHandMenu = map.AddAction("CancelHandMenu", InputActionType.Button);

            // Keyboard and mouse keys are OptionsData's defaults (W, S, A, D, left Ctrl, left and
            // right mouse button, Space); the hand menu is held on the interact button and
            // cancelled with the right button (ViewmodelInput.rightClick).
            Move.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w", KeyboardMouse).With("Down", "<Keyboard>/s", KeyboardMouse)
                .With("Left", "<Keyboard>/a", KeyboardMouse).With("Right", "<Keyboard>/d", KeyboardMouse);
            Move.AddBinding("<Gamepad>/leftStick", groups: Gamepad);
            Look.AddBinding("<Mouse>/delta", groups: KeyboardMouse);
            Look.AddBinding("<Gamepad>/rightStick", groups: Gamepad);
            Jump.AddBinding("<Keyboard>/space", groups: KeyboardMouse);
            Jump.AddBinding("<Gamepad>/buttonSouth", groups: Gamepad);
            Crouch.AddBinding("<Keyboard>/leftCtrl", groups: KeyboardMouse);
            Crouch.AddBinding("<Gamepad>/buttonEast", groups: Gamepad);
            Interact.AddBinding("<Mouse>/leftButton", groups: KeyboardMouse);
            Interact.AddBinding("<Gamepad>/buttonWest", groups: Gamepad);
            // Escape is also UI Cancel, so with both maps enabled one press triggers Pause and
            // Cancel together.
            Pause.AddBinding("<Keyboard>/escape", groups: KeyboardMouse);
            Pause.AddBinding("<Gamepad>/start", groups: Gamepad);
            // The left mouse button drives both Interact and HandMenu. The gamepad's east button
            // drives Crouch, CancelHandMenu and UI Cancel, so one press triggers every one of
            // these that is enabled.
            HandMenu.AddBinding("<Mouse>/leftButton", groups: KeyboardMouse);
            HandMenu.AddBinding("<Gamepad>/leftShoulder", groups: Gamepad);
            HandMenuNavigation.AddBinding("<Mouse>/delta", groups: KeyboardMouse);
            HandMenuNavigation.AddBinding("<Gamepad>/rightStick", groups: Gamepad);
            CancelHandMenu.AddBinding("<Mouse>/rightButton", groups: KeyboardMouse);
            CancelHandMenu.AddBinding("<Gamepad>/buttonEast", groups: Gamepad);
        }
    }

    public class UIActions
    {
        public InputAction Navigation { get; }
        public InputAction Select { get; }
        public InputAction Cancel { get; }

        public UIActions(InputActionMap map)
        {
            Navigation = map.AddAction("Navigation", InputActionType.Value, expectedControlType: "Vector2");
            Select = map.AddAction("Select", InputActionType.Button);
            Cancel = map.AddAction("Cancel", InputActionType.Button);

            Navigation.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/upArrow", KeyboardMouse).With("Down", "<Keyboard>/downArrow", KeyboardMouse)
                .With("Left", "<Keyboard>/leftArrow", KeyboardMouse).With("Right", "<Keyboard>/rightArrow", KeyboardMouse);
            Navigation.AddBinding("<Gamepad>/leftStick", groups: Gamepad);
            Select.AddBinding("<Keyboard>/enter", groups: KeyboardMouse);
            Select.AddBinding("<Gamepad>/buttonSouth", groups: Gamepad);
            Cancel.AddBinding("<Keyboard>/escape", groups: KeyboardMouse);
            Cancel.AddBinding("<Gamepad>/buttonEast", groups: Gamepad);
        }
    }

    /// <summary>
    /// A new array is built on each access, and its order, Player then UI, is the order every
    /// lookup below walks.
    /// </summary>
    private IEnumerable<InputActionMap> Maps => new[] { m_Player, m_UI };

    public InputBinding? bindingMask { get; set; }
    public ReadOnlyArray<InputDevice>? devices { get; set; }
    public ReadOnlyArray<InputControlScheme> controlSchemes => new InputControlScheme[0];
    /// <summary>
    /// The maps' bindings are concatenated in Maps order. The Player map's 22 entries come before
    /// the UI map's 10, where each composite counts as one binding plus one per part.
    /// </summary>
    public IEnumerable<InputBinding> bindings => Maps.SelectMany(m => m.bindings);

    public bool Contains(InputAction action) => Maps.Any(m => m.Contains(action));

    public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
    {
        // The Player map's match is returned if there is one, else the UI map's, else null; the
        // method throws only when asked to.
        InputAction action = Maps.Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(a => a != null);
        if (action == null && throwIfNotFound)
            throw new ArgumentException($"No action '{actionNameOrId}' in BridezoInput", nameof(actionNameOrId));
        return action;
    }

    public int FindBinding(InputBinding mask, out InputAction action)
    {
        // The returned index counts into the combined bindings sequence, not into one map. A mask
        // that first matches UI Select's Enter binding (index 6 in the UI map) gives 22 + 6 = 28,
        // with action set to Select.
        int offset = 0;
        foreach (InputActionMap map in Maps)
        {
            int index = map.FindBinding(mask, out action);
            if (index >= 0)
                return offset + index;
            offset += map.bindings.Count();
        }
        action = null;
        return -1;
    }

    public void Enable()
    {
        m_Player.Enable();
        m_UI.Enable();
    }

    public void Disable()
    {
        m_Player.Disable();
        m_UI.Disable();
    }

    public void Dispose()
    {
        m_Player.Dispose();
        m_UI.Dispose();
    }

    /// <summary>
    /// Every action is enumerated, Player's first in the order they were added, then UI's.
    /// </summary>
    public IEnumerator<InputAction> GetEnumerator() => Maps.SelectMany(m => m.actions).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
