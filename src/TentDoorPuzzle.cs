/*
 * Slides two doors vertically in opposite directions by a slider's value. As the value goes from 0
 * to 1, door 1 rises by yOffset from its start, while door 2 descends from yOffset above its start
 * back down to it.
 */
using UnityEngine;

public class TentDoorPuzzle : MonoBehaviour
{ 
    [SerializeField] private GameObject door1;
    [SerializeField] private GameObject door2;
    [SerializeField] private float yOffset;
    [SerializeField] SliderHoldInteractable slider;

    private Vector3 door1OriginalPos;
    private Vector3 door2OriginalPos;

    void Start()
    {
        InitializeDoorPositions();
    }

    void Update()
    {
        UpdateDoorPositions();
    }

    private void InitializeDoorPositions()
    {
        // Start positions are captured once, so the doors' positions at Start are the reference
        // for every later frame.
        door1OriginalPos = door1.transform.position;
        door2OriginalPos = door2.transform.position;
    }

    private void UpdateDoorPositions()
    {

        // Example: yOffset 2 and slider 0.25 put door 1 0.5 above its start and door 2 1.5 above
        // its start; Vector3.Lerp clamps the value to 0..1, so the doors stay between their end
        // points.
        door1.transform.position = Vector3.Lerp(door1OriginalPos, new Vector3(door1OriginalPos.x, door1OriginalPos.y + yOffset, door1OriginalPos.z), slider.sliderValueUsingVelocity);
        door2.transform.position = Vector3.Lerp(new Vector3(door2OriginalPos.x, door2OriginalPos.y + yOffset, door2OriginalPos.z), door2OriginalPos, slider.sliderValueUsingVelocity);
    }
}
