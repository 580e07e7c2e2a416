/*
 * Invokes a UnityEvent each frame a key, named as text, is first pressed.
 */
using UnityEngine;
using UnityEngine.Events;

public class TempDebugInput : MonoBehaviour
{
    public string inputKey;
    public UnityEvent onKeyPress;

    private KeyCode keyCode;

    private void Start()
    {
        // Parsing ignores case, so "space" maps to KeyCode.Space; an unknown name makes Enum.Parse
        // throw, and keyCode stays KeyCode.None.
        keyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode), inputKey, true);
    }
    void Update()
    {
        if (Input.GetKeyDown(keyCode))
        {
            onKeyPress.Invoke();
        }
    }
}
