/*
 * Keeps a single registry of gravity shifters and can tell every registered shifter except one to
 * release the player. defaultGravity is a shared static value of -30 on y.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomGravityController : MonoBehaviour {
    public static CustomGravityController instance;

    public static Vector3 defaultGravity = new Vector3(0f, -30, 0f);

    private List<IGravityShifter> shifters;


    /// <summary>
    /// A duplicate destroys only this component, not its GameObject.
    /// </summary>
    private void Awake() {
        if (instance != null) {
            Debug.Log("There was already a customgravitycontroller in scene", this);
            GameObject.Destroy(this);
            return;
        }
        instance = this;
    }

    public void AddGravityShifter(IGravityShifter shifter) {
        // The list is created on first use, so adding or releasing before any registration does
        // not hit a null list.
        if (shifters == null)
            shifters = new List<IGravityShifter>();

        shifters.Add(shifter);
    }

    public void RemovePlayerFromShifters(IGravityShifter exception) {
        if (shifters == null)
            shifters = new List<IGravityShifter>();

        for (int i = 0; i < shifters.Count; i++) {
            if (shifters[i] != null && !shifters[i].Equals(exception)) {
                shifters[i].ForceRemovePlayer();
            }
        }
    }

    /// <summary>
    /// The casts select the interface overloads. Without them, these calls would resolve to
    /// themselves and recurse.
    /// </summary>
    public void AddGravityShifter(GravityShifterFromPoints shifter) => AddGravityShifter((IGravityShifter)shifter);
    public void RemovePlayerFromShifters(GravityShifterFromPoints exception) => RemovePlayerFromShifters((IGravityShifter)exception);
}
