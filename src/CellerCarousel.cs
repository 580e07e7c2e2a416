using UnityEngine;
using UnityEngine.Splines;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Meats sit evenly around a spline loop at t values in [0,1). Each step grinds any meat within
/// grindThreshold of the grinder, then advances every meat by one slot. Grinding the meat tagged
/// ActivationCube invokes onPuzzleSolved and stops the conveyor.
/// </summary>
public class CellerCarousel : MonoBehaviour
{
    [Header("Spline Settings")]
    public SplineContainer splineContainer;
    public float offset;
    public AnimationCurve animCurve;

    [Header("Meat Settings")]
    public GameObject[] meatObjects; // Array for all meat objects
    public float moveSpeed = 1f;
    public float grindThreshold = 0.1f; // Distance threshold to determine if near the meat grinder

    [Header("Meat Grinder")]
    [SerializeField] private Animator bladesAnimator;
    [SerializeField] private Animator spawnAnimator;
    [SerializeField] private RespawnTrigger grinderDeathTrigger;
    [SerializeField] GenericInteractable leverInteractable;
    [SerializeField] private GameObject fakeMeatCube;
    [SerializeField] private AudioSource conveyorBeltSound;
    [SerializeField] private AudioClip grindSound;
    [SerializeField] private Transform grindTransform;
    public Transform meatGrinderTransform; // Position of the meat grinder

    [Header("Meat Spawner")]
    [SerializeField] private GameObject prefabToSpawn; // The prefab to spawn
    [SerializeField] private Transform spawnPos; // Position to spawn the prefab
    [SerializeField] private AudioClip meatSloshSound;
    [SerializeField] private Transform meatSloshSoundTransform;

    public bool conveyorActive = true;
    [SerializeField] private MeshRenderer conveyorRenderer;
    [SerializeField] private float conveyorTargetSpeed;
    [SerializeField] private GenericRotate[] conveyorWheels;
    private Material conveyorMaterial;
    private float currentConveyorOffset;
    private float conveyorSpeed;

    // Spline variables
    private List<Meat> meats = new List<Meat>();
    private bool isMoving = false;
    private float splineLength;
    [SerializeField] private GameObject TEMPKEYSPAWN;
    public UnityEvent onPuzzleSolved;

    private class Meat
    {
        public GameObject gameObject;
        public float t;
        public bool isSpecial;
        public GameObject actualMeat;
    }
    private void Start()
    {
        if (conveyorRenderer != null)
        {
            // Renderer.material returns this renderer's own material instance, so offset changes
            // affect only this belt.
            conveyorMaterial = conveyorRenderer.material;
        }

        // Initialize spline length
        splineLength = splineContainer.CalculateLength();

        // Initialize meats
        int numMeats = meatObjects.Length;
        for (int i = 0; i < numMeats; i++)
        {
            GameObject meatObj = meatObjects[i];

            // Each meat object needs a direct child named "meat".
            Meat meat = new Meat
            {
                gameObject = meatObj,
                isSpecial = meatObj.CompareTag("ActivationCube"), // Tag-based detection
                actualMeat = meatObj.transform.Find("meat").gameObject
            };

            // Initially set the meat's t-value based on its position in the spline
            meat.t = (float)i / numMeats + offset;
            // With 4 meats and offset 0.3, t is 0.3, 0.55, 0.8 and 1.05, which wraps to 0.05.
            meat.t %= 1f; // Ensure t stays between 0 and 1

            meats.Add(meat);
        }

        // Set initial positions of the meats
        UpdateMeatPositions();
    }

    private void SetWheelRotation(bool isSpinning)
    {
        foreach (var item in conveyorWheels)
        {
            if (isSpinning)
            {
                item.EnableRotate();
            }    
            else
            {
                item.DisableRotate();
            }    
        }
    }

    void Update()
    {
        // When stopped, the belt texture slows down at 0.125 per second each second instead of
        // halting. A speed of 0.5 takes 4 seconds to reach zero.
        if (!conveyorActive || conveyorRenderer == null || conveyorMaterial == null)
        {
            if (conveyorSpeed != 0 && conveyorMaterial != null)
            {
                conveyorSpeed = Mathf.MoveTowards(conveyorSpeed, 0, Time.deltaTime * 0.125f);
                currentConveyorOffset += conveyorSpeed * Time.deltaTime;
                // Wraps the offset so it does not grow without bound.
                currentConveyorOffset %= 1;
                conveyorMaterial.SetVector("_Offset", new Vector4(currentConveyorOffset, 0, 0, 0));
            }

            return;
        }

        if (conveyorSpeed != conveyorTargetSpeed)
        {
            conveyorSpeed = Mathf.MoveTowards(conveyorSpeed, conveyorTargetSpeed, Time.deltaTime * 0.125f);
        }

        currentConveyorOffset += conveyorSpeed * Time.deltaTime;
        currentConveyorOffset %= 1;
        conveyorMaterial.SetVector("_Offset", new Vector4(currentConveyorOffset, 0, 0, 0));
    }

    /// <summary>
    /// Only grinds. Movement starts from GrindMeat after grinding ends, so if no meat is near the
    /// grinder nothing moves. Ignored while meats are moving.
    /// </summary>
    public void MoveStep()
    {
        if (!isMoving)
        {
            GrindMeatsAtGrinder();
        }
    }

    private IEnumerator MoveMeats()
    {
        isMoving = true;

        int numMeats = meats.Count;
        // With 5 meats, each step is 0.2 of the loop. With moveSpeed 1 it takes 0.2 seconds.
        float incrementAmount = 1f / numMeats; // How much to increment the t-value by (evenly spaced)
        float movementDuration = incrementAmount / moveSpeed; // Time taken for one meat to move one increment
        float elapsedTime = 0f;

        Dictionary<Meat, float> initialTValues = new Dictionary<Meat, float>();
        Dictionary<Meat, float> targetTValues = new Dictionary<Meat, float>();

        // Store initial and target t-values for each meat
        foreach (var meat in meats)
        {
            initialTValues[meat] = meat.t;
            float targetT = meat.t + incrementAmount;
            // A meat passing the end of the loop continues from the start: 0.9 + 0.2 becomes 0.1.
            if (targetT > 1f)
            {
                targetT -= 1f;
            }

            targetTValues[meat] = targetT; // Set the target t-value
        }

        // Move the meats over the duration using a smooth lerp based on the size of an increment
        while (elapsedTime < movementDuration)
        {
            elapsedTime += Time.deltaTime;
            float progress = elapsedTime / movementDuration; // Normalized progress from 0 to 1

            // Update the spline position of each meat using its own initial and target t-values
            foreach (var meat in meats)
            {
                // A meat whose target wrapped jumps straight to the target instead of lerping
                // backwards across the whole spline.
                if (initialTValues[meat] > targetTValues[meat])
                {
                    meat.t = targetTValues[meat];
                }
                else
                {
                    // Smoothly lerp between the initial and target t-values for each meat
                    meat.t = Mathf.Lerp(initialTValues[meat], targetTValues[meat], animCurve.Evaluate(progress));
                    meat.t %= 1f;
                }


                Vector3 newPosition = (Vector3)splineContainer.EvaluatePosition(meat.t);
                meat.gameObject.transform.position = newPosition;

                // Meat hidden after grinding shows again once its t is below 0.2, meaning it has
                // passed the start of the loop.
                if (meat.t < .2)
                {
                    meat.actualMeat.SetActive(true);
                }
            }

            yield return null;
        }

        // Snap meats to the exact final t-values after movement completes to ensure accuracy
        foreach (var meat in meats)
        {
            // The last frame's curve value may not land exactly on the target, so every meat is
            // snapped.
            meat.t = targetTValues[meat];
            meat.t %= 1f; // Ensure t wraps correctly

            Vector3 finalPosition = (Vector3)splineContainer.EvaluatePosition(meat.t);
            meat.gameObject.transform.position = finalPosition;
        }

        isMoving = false;
    }

    // This method updates the positions of all meats based on their t-values
    private void UpdateMeatPositions()
    {
        foreach (var meat in meats)
        {
            Vector3 newPosition = (Vector3)splineContainer.EvaluatePosition(meat.t);
            meat.gameObject.transform.position = newPosition;
        }
    }

    private void GrindMeatsAtGrinder()
    {
        var list = meats.ToArray();
        
        // Every meat within the threshold gets its own GrindMeat coroutine, and each one ends by
        // starting MoveMeats.
        foreach (var meat in list)
        {
            float distanceToGrinder =
                Vector3.Distance(meat.gameObject.transform.position, meatGrinderTransform.position);
            if (distanceToGrinder < grindThreshold)
            {
                isMoving = true;
                StartCoroutine(GrindMeat(meat));
            }
        }
    }

    private IEnumerator GrindMeat(Meat meat)
    {
        float dropTime = 0.5f;        // Time to drop down
        float slowLowerTime = 4f;     // Time for grinding/shaking
        float lowerAmount = -2f;      // Distance to drop down
        float shakeAmount = 0.2f;     // Maximum horizontal shake amount
        float shakeSpeed = 40f;       // Speed of the shake (how fast it oscillates)

        // Store original position of the meat object
        Vector3 originalMeatPos = meat.actualMeat.transform.position;

        // Wait for 2 seconds before starting the drop
        yield return new WaitForSeconds(2f);

        // Calculate the drop position (move it down by lowerAmount)
        Vector3 dropPosition = originalMeatPos + new Vector3(0, lowerAmount / 2, 0);

        // 1. First move the actualMeat down faster
        yield return StartCoroutine(MoveObject(meat.actualMeat.transform, originalMeatPos, dropPosition, dropTime));

        // 2. Slow lowering (as though being ground), with a slight shake on the x-axis
        float elapsedTime = 0f;
        Vector3 startPosition = dropPosition;
        // Together with the fast drop, the meat ends lowerAmount (2 units) below where it started:
        // half in 0.5 seconds, half over the 4-second grind.
        Vector3 endPosition = dropPosition + new Vector3(0, lowerAmount / 2, 0); // Lower by an additional amount

        SoundManager.Instance.PlayAudioOnLocation(grindSound, grindTransform.transform.position);
        // The death trigger is active only during the slow grind phase.
        grinderDeathTrigger.isActive = true;
        bladesAnimator.SetTrigger("Trigger");
        spawnAnimator.SetTrigger("Trigger");

        while (elapsedTime < slowLowerTime)
        {

            // Lower the meat slowly over time (simulate grinder)
            float currentY = Mathf.Lerp(startPosition.y, endPosition.y, elapsedTime / slowLowerTime);

            // Add short horizontal shake on X-axis (continuously oscillating left and right)
            float xShake = Mathf.Sin(elapsedTime * shakeSpeed) * shakeAmount; // Continuous shake on X-axis

            // Apply the new position with shake on the X-axis
            Vector3 newPosition = new Vector3(startPosition.x + xShake, currentY, startPosition.z);
            meat.actualMeat.transform.position = newPosition;

            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        bladesAnimator.SetTrigger("Stop");
        grinderDeathTrigger.isActive = false;

        // Waits, with no time limit, until fakeMeatCube is inactive before playing the slosh.
        StartCoroutine(PlayMeatSloshSound());

        // **Deactivate the meat after grinding**
        meat.actualMeat.SetActive(false);
        // Restored while hidden and before MoveMeats starts, so the meat keeps its rest offset
        // from its parent when the carousel moves on.
        meat.actualMeat.transform.position = originalMeatPos;

        // Check if the meat is special
        if (meat.isSpecial)
        {
            Debug.Log("Special meat has been grinded and removed from the carousel.");
            onPuzzleSolved.Invoke();
            StartCoroutine(BreakConveyor());
        }
        else
        {
            Debug.Log("Regular meat has been grinded.");
        }

        // **Resume meat movement after the grinding process is complete**
        StartCoroutine(MoveMeats());
    }

    // Coroutine to smoothly move an object over time
    private IEnumerator MoveObject(Transform objTransform, Vector3 startPos, Vector3 endPos, float duration)
    {
        float timer = 0f;

        // Progress can pass 1 on the last frame, so the final position is set after the loop.
        while (timer < duration)
        {
            timer += Time.deltaTime;
            float progress = timer / duration;

            // Lerp between the start and end positions smoothly
            objTransform.position = Vector3.Lerp(startPos, endPos, animCurve.Evaluate(progress));

            yield return null;
        }

        // Ensure it reaches the exact target position at the end of the duration
        objTransform.position = endPos;
    }

    private IEnumerator BreakConveyor()
    {
        // Once conveyorActive is false, Update eases the belt speed to zero instead of stopping it
        // outright.
        yield return new WaitForSeconds(2.25f);
        
        conveyorActive = false;
        SetWheelRotation(false);
        conveyorBeltSound.Stop();
    }

    private IEnumerator PlayMeatSloshSound()
    {
        yield return new WaitUntil(() => fakeMeatCube.activeSelf == false);
        SoundManager.Instance.PlayAudioOnLocation(meatSloshSound, meatSloshSoundTransform.transform.position);
    }
}
