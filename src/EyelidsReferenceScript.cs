using UnityEngine;

/// <summary>
/// Marks the eyelids object under the viewmodel controller, whose Animator plays the "wakeUp"
/// trigger; StartSeqeunceController finds it with GetComponentInChildren.
/// </summary>
public class EyelidsReferenceScript : MonoBehaviour
{
}
