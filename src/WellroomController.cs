/*
 * Scene singleton that runs the well room. The first time the player enters its trigger, it waits
 * a second and then slides two screen-room doors along world x with sound and shaking. After the
 * slide plus two seconds, it lights the listed screens one at a time in random order at a
 * shrinking interval. It also moves a set of DroppingStair steps in a staggered wave, ignoring
 * calls while a drop is running. Door and stair moves each reverse direction on every accepted
 * call. The 1 key flips whether the player may move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WellroomController : MonoBehaviour
{
    public static WellroomController Instance;

    [SerializeField] private List<GameObject> screensToTurnOn;
    [SerializeField] private ScreenPuzzleInteractable screenPuzzleInteractable;

    [SerializeField] public AudioClip turnOnSound;

    [SerializeField] private List<DroppingStair> listOfStairs;

    private bool hasLockedPlayerInScreenRoom;
    private bool hasTurnedOnScreenRoomSequence = false;
    private bool stairsCurrentlyMoving = false;

    private bool stairsShouldDrop = true;

    private float repeatTime = 2f;
    private float intervalMultiplier = 0.85f;
    private float minInterval = 0.05f;

    [SerializeField] private AudioClip openDoorSound;
    [SerializeField] private Transform openDoorLocation;
    [SerializeField] private float timeToOpenDoors = 8f;
    [SerializeField] private float doorLeftChange;
    [SerializeField] private float doorRightChange;
    [SerializeField] private GameObject doorLeft;
    [SerializeField] private GameObject doorRight;

    private bool doorShouldOpen = true;
    private bool doorsCurrentlyMoving = false;


    private void Awake()
    {
        // A second instance logs an error and destroys its whole GameObject, so the first stays as
        // Instance.
        if (Instance == null)
            Instance = this;
        else
        {
            Debug.LogError("There already exists a " + gameObject.name + " in this scene, deleting this one");
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // The screens start hidden so the sequence can reveal them.
        ScreenRoomStart();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            PlayerData.instace.canMove = !PlayerData.instace.canMove;
        }
    }

    private void TurnOnScreenRoomObjects()
    {
        if (!hasTurnedOnScreenRoomSequence)
        {
            hasTurnedOnScreenRoomSequence = true;
            StartCoroutine(ScreenRoomTurnOnSequence());
        }
    }

    public void TurnOnScreenPuzzleObjects()
    {
        screenPuzzleInteractable.StartScreenRevealSequence();
    }

    IEnumerator ScreenRoomTurnOnSequence()
    {
        yield return new WaitForSeconds(1f);

        ToggleScreenRoomDoors();
        hasLockedPlayerInScreenRoom = true;
        // Waits for the door slide plus 2 s; the first screen then lights 2 s after that.
        yield return new WaitForSeconds(timeToOpenDoors + 2f);

        InvokeRepeating("TurnOnRandomScreen", 2, 1);

        yield return null;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            TurnOnScreenRoomObjects();
        }
    }

    private void TurnOnRandomScreen()
    {
        // Once every screen has been lit, the repeating call is cancelled.
        if (screensToTurnOn.Count == 0)
        {
            CancelInvoke();
            return;
        }

        // Each call multiplies the interval by 0.85 and reschedules itself with the new value: 2 s
        // becomes 1.7, then 1.445, and so on, never below 0.05.
        repeatTime *= intervalMultiplier;

        if (repeatTime < minInterval)
        {
            repeatTime = minInterval;
        }
        CancelInvoke();
        InvokeRepeating("TurnOnRandomScreen", repeatTime, repeatTime);

        int index = Random.Range(0, screensToTurnOn.Count);
        screensToTurnOn[index].SetActive(true);
        SoundManager.Instance.PlayRandomPitchedAudioOnLocation(turnOnSound, screensToTurnOn[index].transform.position, 1, 0.95f, 1.05f, 500, 1, AudioRolloffMode.Logarithmic);

        // Removing the lit screen keeps it from being picked again.
        screensToTurnOn.RemoveAt(index);
    }

    void ScreenRoomStart()
    {
        foreach (GameObject screens in screensToTurnOn)
        {
            screens.SetActive(false);
        }
    }

    public void DropAllStairs()
    {
        if (stairsCurrentlyMoving)
        {
            return;
        }

        // The cooldown coroutine reads the first stair's timeToDescend before the loop below
        // changes it, so on later calls the guard lasts 0.5 s.
        StartCoroutine(StairDropCooldown());

        Debug.Log("Dropping stairs");
        int i = 0;
        int j = 0;
        // Stair k (counting from 1) gets timeToDescend k / 2 and index k for TakeAStepDown; for
        // example, the third stair gets 1.5 and 3. The sign of stepChangeAmountUsed flips on every
        // accepted call.
        foreach (DroppingStair stair in listOfStairs)
        {
            j++;
            if (stairsShouldDrop)
            {
                stair.stepChangeAmountUsed = stair.stepChangeAmount;
            }
            if (!stairsShouldDrop)
            {
                stair.stepChangeAmountUsed = -stair.stepChangeAmount;
            }
            i++;
            stair.timeToDescend = j / 2f;
            stair.TakeAStepDown(i);
        }

        stairsShouldDrop = !stairsShouldDrop;
    }

    IEnumerator StairDropCooldown()
    {
        stairsCurrentlyMoving = true;
        yield return new WaitForSeconds(listOfStairs[0].timeToDescend);
        stairsCurrentlyMoving = false;
    }


    public void ToggleScreenRoomDoors()
    {
        // Calls during a slide are ignored. Both door coroutines share doorsCurrentlyMoving, and
        // whichever finishes first clears it.
        if (doorsCurrentlyMoving)
        {
            return;
        }

        StartCoroutine(ScreenDoorScreenShake());
        SoundManager.Instance.PlayAudioOnLocation(openDoorSound,openDoorLocation.position, 0.4f);

        Debug.Log("time to open doors : " + timeToOpenDoors.ToString());
        // This shake spans the slide plus 2 s, and ScreenDoorScreenShake adds a short, stronger
        // jolt when the slide ends.
        ScreenShake.Instance.Shake(timeToOpenDoors+2, 0.05f, ScreenShake.ShakeCurveType.ShakeCurve);

        if (doorShouldOpen)
        {
            StartCoroutine(OpenScreenDoors(doorRight, doorRightChange, true));
            StartCoroutine(OpenScreenDoors(doorLeft, doorLeftChange, true));
        }

        if (!doorShouldOpen)
        {
            StartCoroutine(OpenScreenDoors(doorRight, doorRightChange, false));
            StartCoroutine(OpenScreenDoors(doorLeft, doorLeftChange, false));
        }
        doorShouldOpen = !doorShouldOpen;
    }

    IEnumerator ScreenDoorScreenShake()
    {
        yield return new WaitForSeconds(timeToOpenDoors);
        ScreenShake.Instance.Shake(0.5f, 0.2f, ScreenShake.ShakeCurveType.ShakeCurve);
    }

    IEnumerator OpenScreenDoors(GameObject objectToSlide, float positionChange, bool doorShouldOpen)
    {
        doorsCurrentlyMoving = true;

        // Closing reuses the same offset negated, so the door moves back along world x.
        if (!doorShouldOpen)
            positionChange = -positionChange;

        Vector3 initialPosition = objectToSlide.transform.position;
        Vector3 targetPosition = initialPosition + new Vector3(positionChange, 0, 0);

        float elapsedTime = 0f;
        while (elapsedTime < timeToOpenDoors)
        {
            elapsedTime += Time.deltaTime;

            // Interpolates from the position captured at the start of the call. For example, with
            // timeToOpenDoors 8, at 4 s t is 0.5 and the door has moved half the offset.
            float t = Mathf.Clamp01(elapsedTime / timeToOpenDoors);

            // Interpolate between the initial and target position
            objectToSlide.transform.position = Vector3.Lerp(initialPosition, targetPosition, t);

            yield return null;
        }
        // Sets the door exactly on its target once the loop ends.
        objectToSlide.transform.position = targetPosition;

        doorsCurrentlyMoving = false;
        yield return null;
    }
}
