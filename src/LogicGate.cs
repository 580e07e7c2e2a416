/*
 * Holds a list of boolean inputs that scene events change by index or by name, and after each
 * change evaluates either a chosen gate or an exact match against validInputs. It fires
 * onValidInputs or onInvalidInputs when that result differs from currentState, or on every
 * evaluation when alwaysTriggerEvents is set. With delayTrigger, valid events go through a
 * coroutine that waits delayTime and checks again, and that coroutine is stopped as soon as the
 * result turns false. inputNames is a parallel list used only for lookups by name and for log
 * text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class LogicGate : MonoBehaviour
{
    public enum GateType { AND, OR, NOT, NAND, NOR, XOR, XNOR }

    [InfoBox("if Use Own Logic Gate is true, it compares 'inputs' with 'validInputs' to determine the outcome ")]
    [SerializeField] private bool useOwnLogicGate;
    [SerializeField] [HideIf("useOwnLogicGate")] private GateType gateType;
    /// <summary>
    /// When true, events fire on every re-evaluation that reaches the event branch, not only when
    /// the result changes.
    /// </summary>
    [SerializeField] private bool alwaysTriggerEvents;
    [SerializeField] private bool delayTrigger;
    [SerializeField] private UnityEvent onValidInputs;
    [SerializeField] private UnityEvent onInvalidInputs;
    [SerializeField] private bool printDebugMessages;
    /// <summary>
    /// Compared element by element with inputs; both lists must have the same length for a match.
    /// </summary>
    [SerializeField] [ShowIf("useOwnLogicGate")] private List<bool> validInputs = new List<bool>();
    [SerializeField] private List<bool> inputs = new List<bool>();
    
    [InfoBox("Optional: Add names to inputs for better editor organization. Names are cosmetic only - leave empty to use default names.")]
    [SerializeField] private List<string> inputNames = new List<string>();
    
    [SerializeField] [ShowIf("delayTrigger")] private float delayTime = 1.0f;

    /// <summary>
    /// Last result that fired events. Start seeds it without firing, so a gate that is already
    /// valid at start raises nothing until it goes invalid and back, unless alwaysTriggerEvents is
    /// set.
    /// </summary>
    private bool currentState;
    /// <summary>
    /// The pending delayed trigger. It is stopped when the result turns false or when a new valid
    /// trigger replaces it.
    /// </summary>
    private Coroutine delayCoroutine;

    private void Start()
    {
        currentState = CheckInputs();
    }

    // Helper method to get input name or provide default name
    private string GetInputDisplayName(int index)
    {
        // Example: index 2 with no name stored gives "Input 3".
        if (index >= 0 && index < inputNames.Count && !string.IsNullOrEmpty(inputNames[index]))
            return inputNames[index];
        else
            return $"Input {index + 1}";
    }

    /// <summary>
    /// Edge cases: AND of no inputs is true, OR and XOR of none are false, and NOT is false unless
    /// there is exactly one input. NAND, NOR and XNOR invert those results, so NOR of no inputs is
    /// true.
    /// </summary>
    private bool CheckInputs()
    {
        if (useOwnLogicGate)
            return CheckCustomLogicGate();

        switch (gateType)
        {
            case GateType.AND: return AndGate();
            case GateType.OR: return OrGate();
            case GateType.NOT: return NotGate();
            case GateType.NAND: return !AndGate();
            case GateType.NOR: return !OrGate();
            case GateType.XOR: return XorGate();
            case GateType.XNOR: return !XorGate();
            default: return false;
        }
    }

    private bool CheckCustomLogicGate()
    {
        // Example: inputs [true,false] match valid [true,false], while [true] against [true,false]
        // fails on length alone.
        if (inputs.Count != validInputs.Count)
        {
            return false;
        }

        for (int i = 0; i < inputs.Count; i++)
        {
            if (inputs[i] != validInputs[i])
            {
                return false;
            }
        }

        return true;
    }

    private bool AndGate()
    {
        foreach (bool input in inputs)
        {
            if (!input)
                return false;
        }
        return true;
    }

    private bool OrGate()
    {
        foreach (bool input in inputs)
        {
            if (input)
                return true;
        }
        return false;
    }

    private bool NotGate()
    {
        if (inputs.Count != 1)
            return false;
        return !inputs[0];
    }

    private bool XorGate()
    {
        // This computes parity: the result is true when an odd number of inputs are true, so
        // [true,true,true] gives true and [true,true] gives false.
        bool output = false;
        foreach (bool input in inputs)
        {
            output ^= input;
        }
        return output;
    }

    private IEnumerator DelayedTrigger()
    {
        // WaitForSeconds uses scaled time, so the delay stretches or halts with Time.timeScale.
        yield return new WaitForSeconds(delayTime);
        
        // The gate is checked again after the wait. If the result had turned false in between,
        // ProcessStateChange would already have stopped this coroutine.
        if (CheckInputs())
        {
            onValidInputs.Invoke();
            if (printDebugMessages)
                Debug.Log("On Valid Inputs called");
            yield return null;
        }

        yield return null;
    }
    
    // --- methods ment for use with Scene Events ---

    // used to flip boolean at index ID
    public void ChangeBool(int ID)
    {
        // Unlike SetBoolTrue and SetBoolFalse, this overload and ChangeBool(int, bool) re-evaluate
        // the gate even when the ID is out of range and nothing changed.
        if (ID >= 0 && ID < inputs.Count)
        {
            inputs[ID] = !inputs[ID];
            if (printDebugMessages)
                Debug.Log($"Changed {GetInputDisplayName(ID)} to {inputs[ID]}");
        }
        else
        {
            Debug.LogError("Invalid ID");
        }
        ProcessStateChange();
    }

    // sets boolean at index ID to true
    public void SetBoolTrue(int ID)
    {
        if (ID >= 0 && ID < inputs.Count)
        {
            inputs[ID] = true;
            if (printDebugMessages)
                Debug.Log($"Set {GetInputDisplayName(ID)} to true");
            ProcessStateChange();
        }
        else
        {
            Debug.LogError("Invalid ID for SetBoolTrue");
        }
    }

    // sets boolean at index ID to false
    public void SetBoolFalse(int ID)
    {
        if (ID >= 0 && ID < inputs.Count)
        {
            inputs[ID] = false;
            if (printDebugMessages)
                Debug.Log($"Set {GetInputDisplayName(ID)} to false");
            ProcessStateChange();
        }
        else
        {
            Debug.LogError("Invalid ID for SetBoolFalse");
        }
    }

    // used to set boolean at index ID
    public void ChangeBool(int ID, bool state)
    {
        if (ID >= 0 && ID < inputs.Count)
        {
            inputs[ID] = state;
            if (printDebugMessages)
                Debug.Log($"Set {GetInputDisplayName(ID)} to {state}");
        }
        else
        {
            Debug.LogError("Invalid ID");
        }
        ProcessStateChange();
    }
    
    // flip boolean by input name
    public void ChangeBool(string inputName)
    {
        // The lookup takes the first matching name. A name whose index is at or past inputs.Count
        // is treated as not found.
        int index = inputNames.FindIndex(name => name == inputName);
        if (index >= 0 && index < inputs.Count)
        {
            inputs[index] = !inputs[index];
            if (printDebugMessages)
                Debug.Log($"Changed {inputName} to {inputs[index]}");
            ProcessStateChange();
        }
        else
        {
            Debug.LogError($"Input with name '{inputName}' not found");
        }
    }

    // used to set boolean by input name
    public void SetBool(string inputName, bool state)
    {
        int index = inputNames.FindIndex(name => name == inputName);
        if (index >= 0 && index < inputs.Count)
        {
            inputs[index] = state;
            if (printDebugMessages)
                Debug.Log($"Set {inputName} to {state}");
            ProcessStateChange();
        }
        else
        {
            Debug.LogError($"Input with name '{inputName}' not found");
        }
    }

    private void ProcessStateChange()
    {
        bool newState = CheckInputs();

        // if state becomes false, stop any pending coroutine
        if (!newState && delayCoroutine != null)
        {
            StopCoroutine(delayCoroutine);
            delayCoroutine = null;
        }

        if (newState)
        {
            // currentState is updated before the delay starts, so a further valid change during
            // the wait does not restart the timer. When alwaysTriggerEvents is set, each valid
            // change restarts it.
            if (newState != currentState || alwaysTriggerEvents)
            {
                currentState = newState;
                if (delayTrigger)
                {
                    if (delayCoroutine != null)
                        StopCoroutine(delayCoroutine);
                    delayCoroutine = StartCoroutine(DelayedTrigger());
                }
                else
                {
                    onValidInputs?.Invoke();
                    if (printDebugMessages)
                        Debug.Log("On Valid Inputs called");
                }
            }
        }
        else
        {
            // Invalid results fire immediately, even when delayTrigger is set.
            if (newState != currentState || alwaysTriggerEvents)
            {
                currentState = newState;
                onInvalidInputs?.Invoke();
                if (printDebugMessages)
                    Debug.Log("On Invalid Inputs called");
            }
        }
    }

    public void SetValidInputs(List<bool> newValidInputs)
    {
        // The list is copied, so later edits to the caller's list do not affect the gate. The new
        // pattern takes effect at once through ProcessStateChange.
        validInputs = new List<bool>(newValidInputs);
        ProcessStateChange();
    }

    public List<bool> GetCurrentInputs()
    {
        // The getters return copies, so changing the returned lists does not touch the gate.
        return new List<bool>(inputs);
    }

    public List<bool> GetValidInputs()
    {
        return new List<bool>(validInputs);
    }
    
    // get all input names
    public List<string> GetInputNames()
    {
        return new List<string>(inputNames);
    }
    
    // set a specific input name
    public void SetInputName(int index, string name)
    {
        // make sure the list is large enough
        while (inputNames.Count <= index)
        {
            inputNames.Add("");
        }
        
        // The names list may grow past inputs.Count with empty entries, but a name is stored only
        // for an index that has an input. A negative index changes nothing.
        if (index >= 0 && index < inputs.Count)
        {
            inputNames[index] = name;
        }
    }

    [Button("Force valid inputs", EButtonEnableMode.Playmode)]
    void EDITOR_ForceValid()
    {
        // This fires the valid event without changing inputs or currentState.
        onValidInputs?.Invoke();
    }
    
    // editor button to sync input names list with inputs list size
    [Button("Sync input names list size", EButtonEnableMode.Always)]
    void EDITOR_SyncNamesList()
    {
        // add empty names if names list is smaller
        while (inputNames.Count < inputs.Count)
        {
            inputNames.Add("");
        }
        
        // remove extra names if names list is larger
        while (inputNames.Count > inputs.Count)
        {
            // Trimming removes entries from the end, so names past the last input are discarded.
            inputNames.RemoveAt(inputNames.Count - 1);
        }
    }
}
