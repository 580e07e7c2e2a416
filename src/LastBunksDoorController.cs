/*
 * Opens a door once two light beams are received. ActivateLeft and ActivateRight each turn one
 * light green and recolor its catcher. When both are set, Update re-toggles the electrical switch
 * once, starts a looping sound and greens the middle light. OpenDoor turns everything blue, stops
 * the loop, and raises the door 6.2 units over 8 seconds while the screen shakes.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class LastBunksDoorController : MonoBehaviour
{
    [SerializeField] private GameObject door; // Reference to your door GameObject
    [SerializeField] private Light lightLeft;
    [SerializeField] private Light lightRight;
    [SerializeField] private Light middleLight;
    [SerializeField] private GameObject leftLightCatcher;
    [SerializeField] private GameObject rightLightCatcher;
    [SerializeField] private ElectricalSwitchInteractable eleSwitch;
    [SerializeField] private AudioClip doorSFX;
    [SerializeField] private float doorVolume = 1;
    [SerializeField] private AudioClip loopingActiveSound;


    private bool leftActive;
    private bool rightActive;
    /// <summary>
    /// The two side flags are never cleared, so this flag is what keeps the Update branch from
    /// repeating every frame.
    /// </summary>
    private bool hasActivated = false; // New boolean to track if the door has already been activated

    [SerializeField] private Color redMatColor;
    [SerializeField] private Color greenMatColor;
    [SerializeField] private Color blueMatColor;

    private void Start()
    {
        // Paired with the toggle in Update; any extra ToggleCanInteract call elsewhere would
        // invert the switch's state after activation.
        eleSwitch.ToggleCanInteract();
    }
    private void Update()
    {
        if (leftActive && rightActive && !hasActivated)
        {
            hasActivated = true; // Set the boolean to true to indicate that the door has been activated
            eleSwitch.ToggleCanInteract();
            SoundManager.Instance.PlayLoopingAudioOnLocation(loopingActiveSound, transform.position);
            middleLight.color = Color.green;
        }
    }
    public void ActivateLeft() 
    {  
        leftActive = true;
        lightLeft.color = Color.green;
        // Reading .material gives this renderer its own material instance, so only this catcher is
        // recolored.
        leftLightCatcher.GetComponent<MeshRenderer>().material.color = greenMatColor;
    }

    public void ActivateRight()
    {
        rightActive = true;
        lightRight.color = Color.green;
        rightLightCatcher.GetComponent<MeshRenderer>().material.color = greenMatColor;
    }

    public void OpenDoor()
    {

        lightLeft.color = Color.blue;
        lightRight.color = Color.blue;
        middleLight.color = Color.blue;
        leftLightCatcher.GetComponent<MeshRenderer>().material.color = blueMatColor;
        rightLightCatcher.GetComponent<MeshRenderer>().material.color = blueMatColor;


        StartCoroutine(AnimateDoorUp());
    }

    private IEnumerator AnimateDoorUp()
    {
        // Offset is added to the door's starting world y, not used as an absolute height.
        float targetHeight = 6.2f; // The desired height to move the door
        float duration = 8f; // Duration of the door movement animation
        float initialHeight = door.transform.position.y;
        float elapsedTime = 0f;

        SoundManager.Instance.RemoveLoopingSound(loopingActiveSound);
        SoundManager.Instance.PlayAudioOnLocation(doorSFX, door.transform.position, doorVolume);
        // Shake lasts 6 s of the 8 s rise.
        ScreenShake.Instance.Shake(duration - 2);
        while (elapsedTime < duration)
        {
            // At 4 s of 8 the door has risen 3.1 units; the loop stops before t reaches 1, so the
            // line after it places the door exactly.
            float newHeight = Mathf.Lerp(initialHeight, initialHeight + targetHeight, elapsedTime / duration);
            door.transform.position = new Vector3(door.transform.position.x, newHeight, door.transform.position.z);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Ensure the door reaches the exact target position
        door.transform.position = new Vector3(door.transform.position.x, initialHeight + targetHeight, door.transform.position.z);
    }
}
