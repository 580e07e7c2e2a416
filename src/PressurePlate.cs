/*
 * Counts the objects standing on the trigger. The first counted object presses the plate, and it
 * is released only when the last one leaves. Each change recolors the renderer's material and
 * raises onPressedDown or onReleased.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PressurePlate : MonoBehaviour
{
    public UnityEvent onPressedDown, onReleased;

    private bool isPressedDown;
    MeshRenderer meshRenderer;

    private List<GameObject> objectsTriggeredPlate = new List<GameObject>();

    private void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // A solid collider always counts, while a trigger collider counts only if it is tagged
        // Player. The Contains checks keep one GameObject from being counted twice.
        if ((!other.isTrigger && !objectsTriggeredPlate.Contains(other.gameObject)) || (other.CompareTag("Player") && !objectsTriggeredPlate.Contains(other.gameObject)))
        {
            objectsTriggeredPlate.Add(other.gameObject);
            if (!isPressedDown)
            {
                PressedDown();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (objectsTriggeredPlate.Contains(other.gameObject))
        {
            objectsTriggeredPlate.Remove(other.gameObject);

            // isPressedDown makes sure onReleased fires only once for each press.
            if (objectsTriggeredPlate.Count == 0 && isPressedDown)
            {
                Released();
            }
        }
    }

    private void PressedDown()
    {
        meshRenderer.material.color = Color.green;
        isPressedDown = true;
        onPressedDown.Invoke();
    }

    private void Released()
    {
        meshRenderer.material.color = Color.red;
        isPressedDown = false;
        onReleased.Invoke();
    }
}
