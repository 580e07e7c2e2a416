using UnityEngine;
using System;
using FMODUnity;
using NaughtyAttributes;
using Unity.Mathematics;
using FMOD.Studio;

/// <summary>
/// Singleton holding the six rebindable key bindings for movement, jump and interact.
/// </summary>
public class PlayerControlsManager : MonoBehaviour
{
    #region Default controls

    [SerializeField] private KeyCode forward = KeyCode.W;
    [SerializeField] private KeyCode left = KeyCode.A;
    [SerializeField] private KeyCode right = KeyCode.D;
    [SerializeField] private KeyCode backward = KeyCode.S;
    [SerializeField] private KeyCode jump = KeyCode.Space;
    [SerializeField] private KeyCode interact = KeyCode.Mouse0; //Mouse0 is the left mouse button

    #endregion

    #region Singleton

    public static PlayerControlsManager Instance;

    /// <summary>
    /// The first instance wins. A later one destroys its whole GameObject, not just this component.
    /// </summary>
    private void Awake()
    {
        //if there already exists an Instance of this class then show a message and destroy this object
        if (Instance != null)
        {
            Debug.Log($"there already exists a{gameObject.name} in this scene, destroying");
            Destroy(gameObject);
            return;
        }
        //set Instance to this instance
        Instance = this;
    }

    #endregion
    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        //Check if the buttons you are trying to rebind are getting used
        foreach (var i in Enum.GetValues(typeof(KeyCode)))
        {
            Input.GetKey((KeyCode)i);
        }
    }

    /// <summary>
    /// Change the assigned player controls
    /// </summary>
    /// <param name="actionToChange"> what you are trying to rebind</param>
    /// <param name="newInput"> to what you want to change the input to</param>
    public void ChangePlayerControls(KeyCode actionToChange, KeyCode newInput)
    {
        // Matches on the currently bound key, not on an action name. If two actions share a key,
        // only the first in the order forward, left, right, backward, jump, interact is rebound. A
        // key bound to no action changes nothing.
        if (actionToChange == forward)
        {
            forward = newInput;
        }
        else if (actionToChange == left)
        {
            left = newInput;
        }
        else if (actionToChange == right)
        {
            right = newInput;
        }
        else if (actionToChange == backward)
        {
            backward = newInput;
        }
        else if (actionToChange == jump)
        {
            jump = newInput;
        }
        else if (actionToChange == interact)
        {
            interact = newInput;
        }
    }

    /// <summary>
    /// Names are matched exactly and are case-sensitive. An unknown name logs a warning and returns
    /// KeyCode.None.
    /// </summary>
    public KeyCode GetPlayerControls(string actionName)
    {
        switch (actionName)
        {
            case "forward":
                return forward;
            case "left":
                return left;
            case "right":
                return right;
            case "backward":
                return backward;
            case "jump":
                return jump;
            case "interact":
                return interact;
            default:
                Debug.LogWarning("Could not return KeyCode, check that the right actionName was used.");
                return KeyCode.None;
        }
    }
}
