/*
 * Singleton that turns UI input from InputManager into selection moves over a graph of
 * NavigationNode entries, each pointing to its neighbours by array index. Update reads Cancel
 * first, then checks whether a gamepad is active; without one it deselects the current node once
 * and handles nothing else. With a gamepad, input goes either raw to the focused object or through
 * cooldown and deadzone filtering, which moves the selection with OnSelect and OnDeselect.
 * Selecting an object that wants focus hands it the input until back is pressed.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Central navigation manager for controller-based settings menu navigation.
/// Uses a simple node-based graph where each element has up/down/left/right connections.
/// </summary>
public class SettingsNavigation : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance to wake; any later instance logs an error and leaves it unchanged.
    /// </summary>
    public static SettingsNavigation Instance { get; private set; }
    
    [Header("Navigation Settings")]
    public NavigationNode[] navigationNodes;
    public UnityEvent onPressedBack;
    
    [Header("Input Settings")]
    public float inputDeadzone = 0.5f;
    /// <summary>
    /// Compared against unscaled time so navigation keeps working when Time.timeScale is 0.
    /// </summary>
    public float inputCooldown = 0.2f;
    
    [Header("Debug")]
    public bool drawDebug = false;
    
    private int currentIndex = 0;
    private float lastInputTime;
    private Vector2 lastInput;
    private bool isFocused = false;
    private SettingsNavigationObject focusedObject;
    private bool stoppedUsingGamepad;
    
    private static Material lineMaterial;
    
    private enum NavigationDirection
    {
        Up,
        Down,
        Left,
        Right
    }
    
    private void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("MORE THAN ONE SETTINGSNAVIGATION IN SCENE");
            return;
        }
        
        Instance = this;
        
        // Initialize to first node if we have nodes
        if (navigationNodes.Length > 0)
        {
            // currentIndex is already 0 here, so node 0 gets OnDeselect and then OnSelect.
            SetSelected(0);
        }
    }
    
    private void Update()
    {
        HandleInput();
    }
    
    private void HandleInput()
    {
        // Checked before the mouse test so back works whichever device is active.
        if (InputManager.Instance.Input.UI.Cancel.WasPressedThisFrame())
        {
            HandleBackInput();
            return;
        }

        if (IsUsingMouse())
        {
            return;
        }
        
        Vector2 navigationInput = InputManager.Instance.Input.UI.Navigation.ReadValue<Vector2>();
        bool selectPressed = InputManager.Instance.Input.UI.Select.WasPressedThisFrame();
        
        // When focused on an object, let it handle the input
        if (isFocused && focusedObject != null)
        {
            // The focused object skips the cooldown and deadzone and sees the raw vector every
            // frame.
            focusedObject.HandleFocusedInput(navigationInput, selectPressed);
            return;
        }
        
        // Normal navigation input handling
        if (Time.unscaledTime - lastInputTime < inputCooldown)
            return;
            
        if (navigationInput.magnitude < inputDeadzone)
        {
            // Clearing the last direction lets the same direction fire again after the stick
            // returns to rest. Select is only accepted while the stick is at rest.
            lastInput = Vector2.zero;
            if (selectPressed)
            {
                SelectCurrent();
            }
            return;
        }
        
        // Only process input if it's different from last input
        if (navigationInput.normalized == lastInput.normalized)
            return;
            
        // A stick held in one direction therefore moves only once, while any change of direction,
        // even a slight one, counts as new input once the cooldown has passed.
        lastInput = navigationInput.normalized;
        // Vertical is tested before horizontal, so with deadzone 0.5 a diagonal of (0.7, 0.7)
        // moves Up. An input like (0.4, 0.4) passes the magnitude check but moves nowhere, though
        // it still starts the cooldown.
        lastInputTime = Time.unscaledTime;
        
        // Determine direction based on input
        if (navigationInput.y > inputDeadzone)
        {
            Navigate(NavigationDirection.Up);
        }
        else if (navigationInput.y < -inputDeadzone)
        {
            Navigate(NavigationDirection.Down);
        }
        else if (navigationInput.x < -inputDeadzone)
        {
            Navigate(NavigationDirection.Left);
        }
        else if (navigationInput.x > inputDeadzone)
        {
            Navigate(NavigationDirection.Right);
        }
    }
    
    private void HandleBackInput()
    {
        if (isFocused && focusedObject != null)
        {
            // Back while focused only leaves focus; the onPressedBack listeners run only when
            // nothing is focused.
            ExitFocusMode();
        }
        else
        {
            onPressedBack?.Invoke_Safe();
        }
    }
    
    /// <summary>
    /// Returns true while no gamepad is active and acts only when the device changes. Losing the
    /// gamepad sends OnBack to the focused object and deselects the current node; regaining it
    /// reselects that node.
    /// </summary>
    private bool IsUsingMouse()
    {
        bool isUsingGamepad = InputManager.Instance.IsGamepad;

        if (isUsingGamepad)
        {
            if (stoppedUsingGamepad)
            {
                if (IsValidIndex(currentIndex))
                {
                    navigationNodes[currentIndex].navigationObject.OnSelect();
                }

                stoppedUsingGamepad = false;
            }

            return false;
        }
        else
        {
            if (!stoppedUsingGamepad)
            {
                if (isFocused)
                {
                    focusedObject?.OnBack();
                }

                if (IsValidIndex(currentIndex))
                {
                    navigationNodes[currentIndex].navigationObject.OnDeselect();
                }

                stoppedUsingGamepad = true;
            }

            return true;
        }
    }

    private void Navigate(NavigationDirection direction)
    {
        int targetIndex = GetNavigationTarget(currentIndex, direction);
        
        if (targetIndex != -1)
        {
            SetSelected(targetIndex);
        }
    }
    
    private int GetNavigationTarget(int fromIndex, NavigationDirection direction)
    {
        if (fromIndex < 0 || fromIndex >= navigationNodes.Length)
            return -1;
        
        NavigationNode fromNode = navigationNodes[fromIndex];
        
        return direction switch
        {
            NavigationDirection.Up => fromNode.upIndex,
            NavigationDirection.Down => fromNode.downIndex,
            NavigationDirection.Left => fromNode.leftIndex,
            NavigationDirection.Right => fromNode.rightIndex,
            _ => -1
        };
    }
    
    private bool IsValidIndex(int index)
    {
        return index >= 0 && index < navigationNodes.Length;
    }

    private void SelectCurrent()
    {
        if (currentIndex < 0 || currentIndex >= navigationNodes.Length)
            return;
        
        SettingsNavigationObject currentObj = navigationNodes[currentIndex].navigationObject;
        // An object that wants focus goes straight into focus mode, and its OnConfirm is not
        // called here.
        if (currentObj.WantsFocus())
        {
            EnterFocusMode(currentObj);
        }
        else
        {
            currentObj.OnConfirm();
        }
    }
    
    private void SetSelected(int newIndex)
    {
        // An invalid target is ignored and the current selection stays highlighted.
        if (!IsValidIndex(newIndex))
            return;
        
        // Deselect current
        if (IsValidIndex(currentIndex))
        {
            navigationNodes[currentIndex].navigationObject.OnDeselect();
        }
        
        currentIndex = newIndex;
        
        // Select new
        navigationNodes[currentIndex].navigationObject.OnSelect();
    }
    
    public void EnterFocusMode(SettingsNavigationObject targetObject)
    {
        // A second call while already focused is ignored, so the first focused object keeps the
        // input.
        if (isFocused)
            return;
            
        isFocused = true;
        focusedObject = targetObject;
        focusedObject.OnEnterFocus();
    }
    
    public void ExitFocusMode()
    {
        if (!isFocused || focusedObject == null)
            return;
            
        focusedObject.OnExitFocus();
        focusedObject = null;
        isFocused = false;
    }
    
    public bool IsFocused()
    {
        return isFocused;
    }
    
    public SettingsNavigationObject GetFocusedObject()
    {
        return focusedObject;
    }
    
    /// <summary>
    /// Manually set which element is selected (for initialization or external control)
    /// </summary>
    public void SetSelectedIndex(int index)
    {
        SetSelected(index);
    }
    
    public int GetCurrentIndex()
    {
        return currentIndex;
    }
    
    public SettingsNavigationObject GetCurrentObject()
    {
        // Returns null when currentIndex is out of range, for example when navigationNodes is
        // empty.
        if (!IsValidIndex(currentIndex))
            return null;
        return navigationNodes[currentIndex].navigationObject;
    }
}
