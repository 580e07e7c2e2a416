/*
 * Runs a map-pointer puzzle on a screen plus an on-screen reveal sequence. Start locks this
 * interactable and the stairs button and begins an endless pointer blink;
 * StartScreenRevealSequence lights the maps and six lines at a quickening pace and only then
 * allows interaction. Interacting while unsolved stops player movement and lets the axes move the
 * pointer within the map plane each frame. Click or Space exits, and the pointer's distance to the
 * target then decides between a success that unlocks the stairs button and a wrong-colour blink
 * with a fail sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenPuzzleInteractable : Interactable
{
    [SerializeField] private RoundButtonInteractable dropStairsButton;
    /// <summary>
    /// Shown in the Inspector; updated every frame while the screen is in use, and again with z
    /// ignored when the player leaves it.
    /// </summary>
    [SerializeField] private float distanceBetweenPointerAndPoint;
    /// <summary>
    /// Pointer-to-target distance below which leaving the screen counts as solved.
    /// </summary>
    [SerializeField] private float solvePuzzleDistace = .2f;
    /// <summary>
    /// Fraction of the map plane's half-size that the pointer may travel from its centre.
    /// </summary>
    [SerializeField] private float rangeFactor = .5f;
    [SerializeField] private float moveSpeed = 5f;
    private bool hasSolvedPuzzle;
    [SerializeField] private bool isUsingPc;
    [SerializeField] private GameObject mapPlane;
    [SerializeField] private GameObject mapPointerObject;
    [SerializeField] private GameObject blink1Object;
    [SerializeField] private GameObject blink2Object;
    [SerializeField] private GameObject solvePuzzlePointObject;
    [SerializeField] private float timeBetweenBlinks = 1f;
    [SerializeField] private AudioClip normalFailSound;
    [SerializeField] private AudioClip rareFailSound;
    [SerializeField] private AudioClip openDoorSound;
    [SerializeField] private AudioClip successSound;
    [SerializeField] private AudioClip screenOnSound;
    [SerializeField] private AudioClip screenOffSound;
    [SerializeField] private AudioClip movingPointerOnScreenSound;
    [SerializeField] private bool currentlyInputting;
    /// <summary>
    /// True once the looping pointer sound has started for the current run of held keys.
    /// </summary>
    private bool hasPlayedInputtingSound;
    [SerializeField] private GameObject answerLightOuterObject;
    /// <summary>
    /// Per-renderer material instance taken in Start, so colour changes touch only this object.
    /// </summary>
    private Material answerLightOuterObjectMat;
    [SerializeField] private Light answerLight;
    private Color neutralOuterColor;
    [SerializeField] private Color neutralColor;
    [SerializeField] private Color wrongLightColor;
    [SerializeField] private Color correctLightColor;

    private float horizontalInput;
    private float verticalInput;

    [SerializeField] private Vector3 initialDoorPosition;
    [SerializeField] private Vector3 doorMoveDirection;
    [SerializeField] private AudioClip pcSound;


    private int numberOfActivations;
    private bool hasStarted;

    [SerializeField] private GameObject point1;
    [SerializeField] private GameObject point2;
    [SerializeField] private GameObject point3;
    [SerializeField] private GameObject point4;
    [SerializeField] private GameObject pointFinal;

    [SerializeField] private GameObject line1;
    [SerializeField] private GameObject line2;
    [SerializeField] private GameObject line3;
    [SerializeField] private GameObject line4;
    [SerializeField] private GameObject line5;
    [SerializeField] private GameObject line6;
    [Header("BigScreenVariables")]
    [SerializeField] private float waitTimeFinal = 1f;
    [SerializeField] private float pcVolume = .5f;
    [SerializeField] private float minPitch = .9f;
    [SerializeField] private float maxPitch = 1.1f;
    [SerializeField] private float pitch = 1.2f;

    [SerializeField] private GameObject bigMap;
    [SerializeField] private GameObject smallMap;
    private AudioSource audioSource;

    [SerializeField] private float beepWaitTime = 1f;
    [SerializeField] private float beepVolume = 1f;
    [SerializeField] private AudioClip beepSound;


    [SerializeField] private GameObject pcLocation;

    void Start()
    {
        // Both stay locked until later events open them: the reveal sequence enables this object,
        // and a correct answer enables the stairs button.
        dropStairsButton.CanInteract = false;
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = pcSound;
        answerLight.color = neutralColor;
        StartCoroutine(BlinkMapPointer());
        answerLightOuterObjectMat = answerLightOuterObject.GetComponent<MeshRenderer>().material;
        neutralOuterColor = answerLightOuterObjectMat.color;
        CanInteract = false;
    }

    private void Update()
    {
        if (isUsingPc)
        {
            // Exiting is checked first; after EndInterface isUsingPc is false, so the movement
            // block below skips this frame.
            if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Space))
            {
                EndInterface();
            }
        }

        if (isUsingPc)
        {
            CheckForMovement();
            HandleMapMovement();
            DebugPuzzleSolveDistance();
        }
    }

    public override void Interact()
    {
        base.Interact();
        if (!hasSolvedPuzzle)
        {
            StartInterface();
        }
    }

    private void StartInterface()
    {
        isUsingPc = true;
        CanInteract = false;
        PlayerData.instace.canMove = false;
        SoundManager.Instance.PlayAudio(screenOnSound, 1);
    }

    /// <summary>
    /// The answer is judged here, on leaving the screen, not while the pointer moves; the looping
    /// movement sound is also stopped in case a key is still held.
    /// </summary>
    private void EndInterface()
    {
        isUsingPc = false;
        CanInteract = true;
        PlayerData.instace.canMove = true;
        SoundManager.Instance.PlayAudio(screenOffSound, 1f);
        StartCoroutine(CheckIfPuzzleSolved());
        StopInputtingSound();
    }

    public void StartScreenRevealSequence()
    {
        if (!hasStarted)
        {
            hasStarted = true;
            StartCoroutine(ScreenRevealSequence());
        }
    }

    /// <summary>
    /// Loops with no exit: the final point is on for beepWaitTime and off for half of that, then a
    /// fresh coroutine repeats it, so with 1 s the cycle is 1.5 s until this object's coroutines
    /// are stopped.
    /// </summary>
    private IEnumerator Beep()
    {
        pointFinal.SetActive(true);
        yield return new WaitForSeconds(beepWaitTime);
        pointFinal.SetActive(false);
        yield return new WaitForSeconds(beepWaitTime / 2f);
        StartCoroutine(Beep());
    }

    private IEnumerator ScreenRevealSequence()
    {
        // The first two waits use the serialized waitTimeFinal; after that each
        // AccelerateFinalSequence call sets it to 2/n. The line gaps therefore run 2, 1, 0.67, 0.5
        // and 0.4 s, and tick pitch falls from the default 1.2 by 0.085 per line, ending at 0.775
        // on line6.
        yield return new WaitForSeconds(1f);
        bigMap.SetActive(true);
        SoundManager.Instance.PlayRandomPitchedAudioOnLocation(WellroomController.Instance.turnOnSound, transform.position, 1f, .95f, 1.05f, 500f);
        yield return new WaitForSeconds(waitTimeFinal);
        smallMap.SetActive(true);
        SoundManager.Instance.PlayRandomPitchedAudioOnLocation(WellroomController.Instance.turnOnSound, transform.position, 1f, .95f, 1.05f, 500f);
        yield return new WaitForSeconds(waitTimeFinal);
        line1.SetActive(true);
        RevealSequenceAudio();
        AccelerateFinalSequence();
        yield return new WaitForSeconds(waitTimeFinal);
        line2.SetActive(true);
        RevealSequenceAudio();
        AccelerateFinalSequence();
        yield return new WaitForSeconds(waitTimeFinal);
        line3.SetActive(true);
        RevealSequenceAudio();
        AccelerateFinalSequence();
        yield return new WaitForSeconds(waitTimeFinal);
        line4.SetActive(true);
        RevealSequenceAudio();
        AccelerateFinalSequence();
        yield return new WaitForSeconds(waitTimeFinal);
        line5.SetActive(true);
        RevealSequenceAudio();
        AccelerateFinalSequence();
        yield return new WaitForSeconds(waitTimeFinal);
        line6.SetActive(true);
        RevealSequenceAudio();
        // There is no acceleration after line6, so the final point waits the same 0.4 s and plays
        // at the same pitch as line6.
        yield return new WaitForSeconds(waitTimeFinal);
        pointFinal.SetActive(true);
        RevealSequenceAudio();
        AccelerateFinalSequence();
        // Interaction opens only once the final point appears, and Beep then keeps that point
        // blinking.
        CanInteract = true;
        StartCoroutine(Beep());
    }

    private void RevealSequenceAudio()
    {
        audioSource.pitch = pitch;
        audioSource.Play();
    }

    private void HandleMapMovement()
    {
        // Horizontal is negated, so a positive axis moves the pointer toward world -x; movement is
        // scaled by moveSpeed and frame time.
        horizontalInput = -Input.GetAxis("Horizontal");
        verticalInput = Input.GetAxis("Vertical");

        Vector3 newPosition = mapPointerObject.transform.position + new Vector3(horizontalInput, verticalInput, 0) * moveSpeed * Time.deltaTime;

        // Clamps to a rectangle around the plane's position with half-extent localScale / 2 ×
        // rangeFactor; for example, localScale.x 4 with rangeFactor 0.5 allows ±1 on x.
        newPosition.x = Mathf.Clamp(newPosition.x, mapPlane.transform.position.x - mapPlane.transform.localScale.x / 2f * rangeFactor, mapPlane.transform.position.x + mapPlane.transform.localScale.x / 2f * rangeFactor);
        newPosition.y = Mathf.Clamp(newPosition.y, mapPlane.transform.position.y - mapPlane.transform.localScale.y / 2f * rangeFactor, mapPlane.transform.position.y + mapPlane.transform.localScale.y / 2f * rangeFactor);

        mapPointerObject.transform.position = newPosition;
    }

    private void DebugPuzzleSolveDistance()
    {
        distanceBetweenPointerAndPoint = Vector3.Distance(mapPointerObject.transform.position, solvePuzzlePointObject.transform.position);
    }

    private IEnumerator CheckIfPuzzleSolved()
    {
        // Measured once before the wait, using only x and y, so the pointer position at the moment
        // of exit is what counts.
        distanceBetweenPointerAndPoint = Vector3.Distance(new Vector3(mapPointerObject.transform.position.x, mapPointerObject.transform.position.y, 0), new Vector3(solvePuzzlePointObject.transform.position.x, solvePuzzlePointObject.transform.position.y, 0));
        Debug.Log(distanceBetweenPointerAndPoint);
        yield return new WaitForSeconds(.5f);
        if (distanceBetweenPointerAndPoint < solvePuzzleDistace)
        {
            dropStairsButton.CanInteract = true;
            // StartCoroutine runs SolvedPuzzleThingies up to its first yield at once, so
            // hasSolvedPuzzle is already true when checked below and no fail feedback plays.
            StartCoroutine(SolvedPuzzleThingies());
        }

        if (!hasSolvedPuzzle)
        {
            StartCoroutine(BlinkIncorrectLightColor());

            // Random.Range with ints excludes the top value, giving 1 to 100, so the rare sound
            // plays about once in 100 failures.
            if (Random.Range(1, 101) == 3)
            {
                SoundManager.Instance.PlayAudio(rareFailSound, .5f);
            }
            else
            {
                SoundManager.Instance.PlayAudio(normalFailSound, .5f);
            }
        }
        yield return null;
    }
    /// <summary>
    /// Shows the wrong colour on the light and the outer material for one second, then returns the
    /// light to neutralColor and the outer object to the colour stored in Start.
    /// </summary>
    private IEnumerator BlinkIncorrectLightColor()
    {
        answerLight.color = wrongLightColor;
        answerLightOuterObjectMat.color = wrongLightColor;
        yield return new WaitForSeconds(1f);
        answerLight.color = neutralColor;
        answerLightOuterObjectMat.color = neutralOuterColor;
        yield return null;
    }

    private IEnumerator SolvedPuzzleThingies()
    {
        hasSolvedPuzzle = true;
        answerLight.color = correctLightColor;
        answerLightOuterObjectMat.color = correctLightColor;
        SoundManager.Instance.PlayAudio(successSound, 1f);
        yield return null;
    }

    /// <summary>
    /// Endless four-step cycle with timeBetweenBlinks per step: blink1 on, blink2 on, blink2 off,
    /// blink1 off; with the default 1 s a full cycle takes 4 s.
    /// </summary>
    private IEnumerator BlinkMapPointer()
    {
        blink1Object.SetActive(true);
        yield return new WaitForSeconds(timeBetweenBlinks);
        blink2Object.SetActive(true);
        yield return new WaitForSeconds(timeBetweenBlinks);
        blink2Object.SetActive(false);
        yield return new WaitForSeconds(timeBetweenBlinks);
        blink1Object.SetActive(false);
        yield return new WaitForSeconds(timeBetweenBlinks);
        StartCoroutine(BlinkMapPointer());
    }

    private void CheckForMovement()
    {
        currentlyInputting = false;

        // Only W, A, S and D count here, not the axes that move the pointer; the else-if chain
        // just tests whether any of them is held.
        if (Input.GetKey(KeyCode.W))
        {
            currentlyInputting = true;
        }
        else if (Input.GetKey(KeyCode.A))
        {
            currentlyInputting = true;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            currentlyInputting = true;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            currentlyInputting = true;
        }

        // The loop sound starts once per run of held keys, and each idle frame stops it and clears
        // the flag, so the next press starts it again.
        if (currentlyInputting)
        {
            if (!hasPlayedInputtingSound)
            {
                hasPlayedInputtingSound = true;
                StartInputtingSound();
            }
        }
        else
        {
            currentlyInputting = false;
            StopInputtingSound();
        }

        Debug.Log("currently using input : " + currentlyInputting);
    }

    private void StartInputtingSound()
    {
        SoundManager.Instance.PlayGlobalLoopingSound(movingPointerOnScreenSound, 1f);
    }

    private void StopInputtingSound()
    {
        SoundManager.Instance.RemoveLoopingSound(movingPointerOnScreenSound);
        hasPlayedInputtingSound = false;
    }

    /// <summary>
    /// Raises the call count n and sets the next wait to 2/n seconds, since Pow with exponent 1 is
    /// just n, giving 2, 1, 0.67, 0.5 and so on; pitch drops 0.085 per call.
    /// </summary>
    private void AccelerateFinalSequence()
    {
        numberOfActivations++;
        waitTimeFinal = 2f / Mathf.Pow(numberOfActivations, 1f);
        pitch -= 0.085f;
    }

    private IEnumerator FloppyDiskPcSound()
    {
        yield return new WaitForSeconds(.1f);
        SoundManager.Instance.PlayAudio(pcSound, 1f);
    }
}
