/*
 * Invokes a UnityEvent on a key press, but only while DebugGame.isDebug is true, or through the
 * inspector Trigger button in play mode; InvokeEvent first logs errorString through ErrorLog when
 * it is set.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class DebugKeyEvent : MonoBehaviour
{
    [HideInInspector] [SerializeField] string errorString = "Debug key triggered";
    [HideInInspector] [SerializeField] private KeyCode key;
    [HideInInspector] [SerializeField] private UnityEvent onButtonClick;
    [InfoBox("THIS MAKES IT ACTIVE IN DEVELOPMENT BUILDS, USE ONLY IF U NEED IT IN BUILD")]
    [AllowNesting] [SerializeField] bool alwaysActive;

    private void Awake()
    {
        // Overrides the serialized value at load, so the inspector setting never enables the key
        // outside debug mode.
        alwaysActive = false;
    }

    void Update()
    {
        if (alwaysActive == false && DebugGame.isDebug == false)
            return;

        if (Input.GetKeyDown(key))
        {
            InvokeEvent();
        }
    }

    [Button("Trigger", EButtonEnableMode.Playmode)]
    public void InvokeEvent()
    {
        if (errorString != "")
            ErrorLog.Log(errorString);
        onButtonClick.Invoke();
    }
}
