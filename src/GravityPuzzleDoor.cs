/*
 * Shows a door's state by colour, green when open and red when closed, and fires onWalkThroughDoor
 * when a Player-tagged collider enters while it is open. Sliding doors toggle on each
 * OnGravityShift of the first GravityPuzzleController found. Input doors change only through
 * InputOpenDoor and InputCloseDoor.
 */
using UnityEngine;
using UnityEngine.Events;

public class GravityPuzzleDoor : MonoBehaviour
{
    [SerializeField] private bool isSlidingDoor;
    [SerializeField] private bool isInputDoor;
    [SerializeField] private bool isOpen = true;
    public UnityEvent onWalkThroughDoor;
   
    private MeshRenderer meshRenderer;
   

    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        ChangeDoorColor();

        if (isSlidingDoor)
        {
            // Only one controller is subscribed to; with none in the scene, the door never toggles
            // on a shift.
            if (FindObjectOfType<GravityPuzzleController>() is GravityPuzzleController gP)
            {
                gP.OnGravityShift.AddListener(ToggleOpenClose);

            }
        }

    }

    private void ChangeDoorColor()
    {
        Color desiredColor = isOpen ? Color.green : Color.red;
        // Renderer.material gives this renderer its own material instance, so the colour change
        // does not spread to other doors that share the asset.
        meshRenderer.material.color = desiredColor;
    }

    public void InputOpenDoor()
    {
        isOpen = true;
        ChangeDoorColor();
    }

    public void InputCloseDoor()
    {
        isOpen = false;
        ChangeDoorColor();
    }

    public void ToggleOpenClose()
    {
        isOpen = !isOpen;
        ChangeDoorColor();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && isOpen == true)
        {
            onWalkThroughDoor.Invoke();
            Debug.Log("walked through door");
        }
    }
}
