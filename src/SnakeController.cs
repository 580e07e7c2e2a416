/*
 * Moves a snake made of separate objects along the first spline of a SplineContainer. Each
 * LateUpdate, while alive, it pins the spline's last knot to headTransform, spaces the body and
 * head objects along the spline shifted by splineOffset, and sways the head toward the player
 * camera. The entrance coroutine slides splineOffset from -1 to 0 to draw the body out, and
 * attacks stay blocked while isEntering holds. A player trigger stay or a SnakeAttack call raises
 * shouldAttack, and LateUpdate then runs the attack coroutine, which lunges at the camera and ends
 * in the snake's death, the player-kill event or a return to rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.Splines;
using UnityEngine.VFX;


public class SnakeController : MonoBehaviour
{
    [SerializeField, Header("Snake Game Objects")]
    private List<GameObject> snakeSegmentObjects = new List<GameObject>();
    /// <summary>
    /// With this set and at least two objects, the last entry becomes the head and the rest the
    /// body; otherwise snakeHeadObject serves as head when assigned.
    /// </summary>
    [SerializeField] private bool useLastObjectAsHead = true;

    [SerializeField, Header("Head Animation")]
    private float oscillationSpeed = 1.0f;
    [SerializeField] private float oscillationAmplitude = 0.5f;
    [SerializeField] private float lookAtSpeed = 2.0f;

    [SerializeField, Header("Attack Animation")]
    [InfoBox("Calls 'snakeAttack' cross scene action when the snake attacks", EInfoBoxType.Normal)]
    private bool canAttack = true;

    [SerializeField, Header("Screenshake")] public PerlinShake.Params entranceShakeParam;
    [SerializeField] public PerlinShake.Params attackShakeParam;
    [SerializeField] private AnimationCurve attackCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    [SerializeField] private float attackDuration = 1.0f;
    [SerializeField] private float returnDuration = 1.5f;
    /// <summary>
    /// Both thresholds are measured from the head to the moving lunge target: the mouth opens at
    /// the larger one, and the kill outcome fires at the smaller.
    /// </summary>
    [SerializeField] private float killDistanceThreshold = 7.0f;
    [SerializeField] private float mouthOpenDistanceThreshold = 12f;
    /// <summary>
    /// During the lunge the target is the camera plus (0, 1, -0.25) times this value, so 2 means 2
    /// up and 0.5 along -z; after the lunge the head snaps to this height straight above the
    /// camera.
    /// </summary>
    [SerializeField] private float verticalOffset = 2.0f; // Positioning snake head above player
    [SerializeField] private GenericForceLookAction forceLookAction;
    [SerializeField] private UnityEvent onAttack = new UnityEvent();
    private const string SNAKE_ATTACK_ACTIONNAME = "snakeAttack";

    [SerializeField, Header("Entrance Animation")]
    private float entranceDuration = 2.0f;
    [SerializeField] private AnimationCurve entranceCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [SerializeField] private GenericAssignViewmodel genericAssignViewmodel;
    [SerializeField] private SplineContainer splineContainer;
    /// <summary>
    /// The animated driver that bobbing and attacks move; the spline's last knot is pinned to it,
    /// and the segment pass then places cubeHead at the spline's end.
    /// </summary>
    [SerializeField] private Transform headTransform;
    [SerializeField] private GameObject snakeHeadObject;
    [SerializeField] private GameObject snakeSkullPrefab;
    [SerializeField] private Animator snakeAnimator;
    /// <summary>
    /// While false, LateUpdate no longer updates the knot, the segments or the head sway.
    /// </summary>
    [SerializeField] private bool snakeIsAlive = true;
    [SerializeField] private UnityEvent onSnakeKillsPlayer;
    [SerializeField] private UnityEvent onSnakeKilled;
    [SerializeField] private bool snakeCanBeKilled;

    /// <summary>
    /// Body transforms in list order; index 0 sits nearest the spline start.
    /// </summary>
    private Transform[] sphereSegments;
    private Transform cubeHead;
    /// <summary>
    /// Rest point the head sways around and returns to after an attack; it is set at Start and
    /// again when the entrance ends.
    /// </summary>
    private Vector3 originalHeadPosition;

    /// <summary>
    /// Added to every segment's spline position before clamping to 0..1: -1 piles all segments at
    /// the spline start, and 0 spreads them over the whole spline.
    /// </summary>
    private float splineOffset = -1f;

    private bool isAttacking = false;
    public bool IsAttacking => isAttacking;

    private bool isEntering = true;
    /// <summary>
    /// isEntering starts true, so the snake cannot attack until EntranceSequence finishes or
    /// StopEntranceAnimation stops a running entrance.
    /// </summary>
    public bool IsEntering => isEntering;

    private Coroutine attackCoroutine;
    private Coroutine entranceCoroutine;

    /// <summary>
    /// Raised by SnakeAttack and read in LateUpdate; it stays set during the attack and is cleared
    /// at the end of the return phase or while entering.
    /// </summary>
    private bool shouldAttack;

    private bool isInKillRangeOfPlayer;

    private bool inInOpenMouthRangeOfPlayer;

    void Start()
    {
        if (splineContainer == null)
        {
            splineContainer = GetComponent<SplineContainer>();
        }

        SetupSnakeSegments();

        // Store the original head position for attack animation reference
        if (headTransform != null)
        {
            originalHeadPosition = headTransform.position;
        }
    }

    void LateUpdate()
    {
        if (snakeIsAlive)
        {
            // The knot is moved before the segments are placed, so the spline's end already
            // follows headTransform for this frame's layout.
            UpdateHeadPos();
            UpdateSnakeSegments();
        }

        // Handle head animation
        if (!isAttacking && snakeIsAlive)
        {
            AnimateSnakeHead();
        }

        // Check for attacks
        if (isEntering) shouldAttack = false;

        if (shouldAttack && !isEntering && !IsAttacking && canAttack)
        {
            // If player's camera transform is null, return
            if (PlayerData.instace?.playerCameraTransform == null)
            {
                // Returning here leaves shouldAttack set, so the attack starts on the first frame
                // a camera exists.
                return;
            }

            // Cancel any existing attack
            if (attackCoroutine != null)
            {
                StopCoroutine(attackCoroutine);
            }

            // Start new attack
            attackCoroutine = StartCoroutine(AttackSequence());
        }
    }

    /// <summary>
    /// Splits the inspector list into body transforms and one head transform; with 5 objects and
    /// useLastObjectAsHead, indices 0 to 3 become body and 4 the head.
    /// </summary>
    private void SetupSnakeSegments()
    {
        if (snakeSegmentObjects == null || snakeSegmentObjects.Count == 0)
        {
            Debug.LogWarning("No snake segment objects assigned! Please assign game objects to the snakeSegmentObjects list.");
            return;
        }

        List<GameObject> bodySegments = new List<GameObject>();
        GameObject headSegment = null;

        // If using last object as head
        if (useLastObjectAsHead && snakeSegmentObjects.Count > 1)
        {
            // All objects except the last one are body segments
            for (int i = 0; i < snakeSegmentObjects.Count - 1; i++)
            {
                bodySegments.Add(snakeSegmentObjects[i]);
            }

            headSegment = snakeSegmentObjects[snakeSegmentObjects.Count - 1];
        }
        else if (snakeHeadObject != null)
        {
            bodySegments.AddRange(snakeSegmentObjects);
            headSegment = snakeHeadObject;
        }
        else
        {
            // No head found, use all segments as body
            bodySegments.AddRange(snakeSegmentObjects);
        }


        // A null entry keeps its slot as a null transform, which UpdateSnakeSegments skips, so it
        // still counts toward the spacing.
        sphereSegments = new Transform[bodySegments.Count];
        for (int i = 0; i < bodySegments.Count; i++)
        {
            if (bodySegments[i] != null)
            {
                sphereSegments[i] = bodySegments[i].transform;
            }
            else
            {
                Debug.LogWarning($"Snake segment object at index {i} is null!");
            }
        }

        // Set up cube head transform
        if (headSegment != null)
        {
            cubeHead = headSegment.transform;
        }
        else
        {
            Debug.LogWarning("No head object assigned or available!");
        }
    }

    public void SetSnakeCanAttack(bool snakeCanAttack)
    {
        canAttack = snakeCanAttack;
    }

    public void SetSnakeCanBeKilled(bool canBeKilled)
    {
        snakeCanBeKilled = canBeKilled;
    }

    public void SnakeDeathSetup()
    {
        // Only clears the alive flag; spline, segment and sway updates stop from the next
        // LateUpdate.
        snakeIsAlive = false;
    }

    private void UpdateSnakeSegments()
    {
        if (splineContainer == null || splineContainer.Splines.Count == 0)
        {
            return;
        }

        if (sphereSegments == null || sphereSegments.Length == 0)
        {
            return;
        }

        // Get the first spline from the container
        var spline = splineContainer.Splines[0];

        if (spline.Count == 0)
        {
            return;
        }

        // Update each sphere segment to follow along the spline
        for (int i = 0; i < sphereSegments.Length; i++)
        {
            if (sphereSegments[i] == null) continue;

            // Calculate normalized position along spline using splineOffset
            // Use for attack when player enters trigger zone of spline 
            // (for a cutscene that comes right before the attack)
            float splineProgress = (float)i / (sphereSegments.Length - 1);
            // Segments are spaced evenly from 0 to 1 and then shifted: with 5 segments and
            // splineOffset -0.5, segment 2 lands at 0, segment 4 at 0.5, and segments 0 and 1
            // clamp to the start.
            float normalizedPosition = Mathf.Clamp01(splineProgress + splineOffset);

            // Get position and tangent (forward direction) at this point on the spline
            Vector3 splinePosition = spline.EvaluatePosition(normalizedPosition);
            // Evaluated values are in the container's local space, hence the TransformPoint and
            // TransformDirection below.
            Vector3 splineForward = spline.EvaluateTangent(normalizedPosition);

            // Transform to world space
            Vector3 worldPosition = splineContainer.transform.TransformPoint(splinePosition);
            Vector3 worldForward = splineContainer.transform.TransformDirection(splineForward);

            // Update sphere position and rotation to follow spline
            sphereSegments[i].position = worldPosition;

            // Point sphere in the direction of travel along the spline
            if (worldForward != Vector3.zero)
            {
                // LookRotation needs a non-zero direction, so a zero tangent keeps the previous
                // rotation.
                sphereSegments[i].rotation = Quaternion.LookRotation(worldForward);
            }
        }

        // Update cube head position and rotation
        if (cubeHead != null)
        {
            // Position cube at the end of the spline with offset applied
            float cubeNormalizedPosition = Mathf.Clamp01(1.0f + splineOffset);
            // The head uses the 1.0 end shifted the same way, so it shares the spot of the last
            // body segment, whose progress is also 1.
            Vector3 cubeSplinePosition = spline.EvaluatePosition(cubeNormalizedPosition);
            Vector3 cubeSplineForward = spline.EvaluateTangent(cubeNormalizedPosition);

            // Transform to world space
            Vector3 cubeWorldPosition = splineContainer.transform.TransformPoint(cubeSplinePosition);
            Vector3 cubeWorldForward = splineContainer.transform.TransformDirection(cubeSplineForward);

            // Update cube position and rotation
            cubeHead.position = cubeWorldPosition;

            // Point cube forward
            if (cubeWorldForward != Vector3.zero)
            {
                cubeHead.rotation = Quaternion.LookRotation(cubeWorldForward);
            }
        }
    }

    private void UpdateHeadPos()
    {
        if (splineContainer == null || headTransform == null)
        {
            return;
        }

        if (splineContainer.Splines.Count == 0)
        {
            return;
        }

        var spline = splineContainer.Splines[0];

        // Align transform + last spline's knot
        if (spline.Count == 0)
        {
            return;
        }

        int lastIndex = spline.Count - 1;

        // The knot is a struct copy, so it is edited and written back, with position and rotation
        // converted into the container's local space where knots are stored.
        var lastKnot = spline[lastIndex];

        lastKnot.Position = splineContainer.transform.InverseTransformPoint(headTransform.position);
        lastKnot.Rotation = Quaternion.Inverse(splineContainer.transform.rotation) * headTransform.rotation;

        spline[lastIndex] = lastKnot;
    }

    private void AnimateSnakeHead()
    {
        if (headTransform == null)
        {
            return;
        }
        if (PlayerData.instace?.playerCameraTransform == null)
        {
            return;
        }
        // Look up logic
        float time = Time.time * oscillationSpeed;
        float offsetX = (Mathf.Sin(time) * oscillationAmplitude);
        // The vertical sway runs at 0.7 times the sideways rate and half the amplitude; with
        // amplitude 0.5 the head drifts up to 0.5 sideways and 0.25 up or down.
        float offsetY = (Mathf.Sin(time * 0.7f) * oscillationAmplitude * 0.5f);

        Vector3 oscillationOffset = headTransform.right * offsetX + headTransform.up * offsetY;

        Vector3 targetPosition = originalHeadPosition + oscillationOffset;

        // Lerp by deltaTime times lookAtSpeed eases toward the target; at speed 2 and 60 fps it
        // closes about 3% of the gap per frame.
        headTransform.position = Vector3.Lerp(headTransform.position, targetPosition, Time.deltaTime * lookAtSpeed);

        Vector3 directionToPlayer = (PlayerData.instace.playerCameraTransform.position - headTransform.position);

        if (directionToPlayer != Vector3.zero)
        {
            Quaternion lookRotation = Quaternion.LookRotation(directionToPlayer, Vector3.up);

            headTransform.rotation = Quaternion.Slerp(headTransform.rotation, lookRotation, Time.deltaTime * lookAtSpeed);
        }
    }

    public void SnakeAttack()
    {
        // Only raises the request; LateUpdate starts the attack only outside the entrance, with
        // canAttack set and a camera present.
        if (isAttacking || shouldAttack)
        {
            return;
        }

        shouldAttack = true;
    }

    private IEnumerator AttackSequence()
    {
        // Runs in two phases: a lunge over attackDuration toward a point that tracks the camera,
        // then, if the snake survives, a snap above the camera and an ease back to
        // originalHeadPosition over returnDuration.
        isAttacking = true;
        onAttack?.Invoke_Safe();

        Vector3 startPosition = headTransform.position;

        CameraShaker.Shake(new PerlinShake(attackShakeParam, 30, headTransform.position, false));

        float elapsedTime = 0f;

        isInKillRangeOfPlayer = false;
        inInOpenMouthRangeOfPlayer = false;

        forceLookAction?.InvokeAction(headTransform.gameObject);

        while (elapsedTime < attackDuration)
        {
            elapsedTime += Time.deltaTime;

            float t = elapsedTime / attackDuration;

            // The target is recomputed every frame, so the lunge follows a moving player.
            Vector3 verticalTargetPosition = (PlayerData.instace.playerCameraTransform.position) + new Vector3(0, 1, -0.25f) * verticalOffset;

            // Apply attack curve for smoother animation
            float curveValue = attackCurve.Evaluate(t);
            headTransform.position = Vector3.Lerp(startPosition, verticalTargetPosition, curveValue);

            Vector3 directionToPlayer = (verticalTargetPosition - headTransform.position);

            float distanceToPlayer = directionToPlayer.magnitude;

            if (directionToPlayer != Vector3.zero)
            {
                Quaternion lookRotation = Quaternion.LookRotation(directionToPlayer, Vector3.up);

                headTransform.rotation = Quaternion.Slerp(headTransform.rotation, lookRotation, Time.deltaTime * lookAtSpeed * 2);
            }

            // The range flags, reset above, let the animator trigger and the kill outcome each
            // fire once per attack.
            if (!inInOpenMouthRangeOfPlayer && distanceToPlayer <= mouthOpenDistanceThreshold)
            {
                inInOpenMouthRangeOfPlayer = true;

                if (snakeAnimator != null)
                {
                    snakeAnimator.SetTrigger("Attack");
                }
            }

            if (!isInKillRangeOfPlayer && distanceToPlayer <= killDistanceThreshold)
            {
                isInKillRangeOfPlayer = true;

                // snakeCanBeKilled picks the outcome: the snake dies here, or the player-kill
                // event fires.
                if (snakeCanBeKilled)
                {

                    snakeAnimator.enabled = false;

                    snakeIsAlive = false;

                    FadeController.Instance.ChangeFadeImageColor(Color.white);

                    FadeController.Instance.Fadeout(.15f);
                    // The 0.15 s white fade-out is held for 0.3 s before the viewmodel is removed
                    // and the fade reverses.
                    yield return new WaitForSeconds(.3f);

                    genericAssignViewmodel.RemoveViewmodelWithForce(true);

                    FadeController.Instance.FadeIn(.15f);

                    FadeController.Instance.ResetFadeImageColor();

                    // The skull is parented to the snake, its local scale is reset, and it is then
                    // placed at the world pose of snakeHeadObject.
                    GameObject skull = Instantiate(snakeSkullPrefab, gameObject.transform);
                    skull.transform.localScale = new Vector3(1, 1, 1);
                    skull.transform.position = snakeHeadObject.transform.position;
                    skull.transform.rotation = snakeHeadObject.transform.rotation;

                    onSnakeKilled.Invoke();

                    forceLookAction?.StopForce();
                    // snakeIsAlive is now false, so the check after the loop ends the coroutine
                    // without a return phase, leaving isAttacking and shouldAttack set.
                    break;
                }
                else
                {

                    forceLookAction?.StopForce();
                    onSnakeKillsPlayer?.Invoke_Safe();
                    // snakeIsAlive stays true on this path, so the return phase still runs after
                    // the player-kill event.
                    break;
                }
            }

            yield return null;
        }

        if (!snakeIsAlive)
        {
            yield break;
        }

        // The head snaps above the camera before easing home, so the return starts from the same
        // place however the lunge ended.
        Vector3 constantPosition = PlayerData.instace.playerCameraTransform.position + Vector3.up * verticalOffset;

        headTransform.position = constantPosition;

        // Return

        Vector3 returnStartPosition = headTransform.position;

        elapsedTime = 0f;

        while (elapsedTime < returnDuration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / returnDuration;

            // Slightly different ease-out curve for return
            float easeOutVal = 1f - Mathf.Pow(1f - t, 3);
            // Cubic ease-out: at t = 0.5 the head has covered 1 - 0.125 = 87.5% of the way.
            headTransform.position = Vector3.Lerp(returnStartPosition, originalHeadPosition, easeOutVal);

            yield return null;
        }

        // The last frame's t can pass 1, which pushes the cubic past 1, so this snap lands exactly
        // on the rest point.
        headTransform.position = originalHeadPosition;
        originalHeadPosition = headTransform.position;

        // Clearing these along with attackCoroutine lets the next request start a new attack.
        isAttacking = false;
        shouldAttack = false;
        attackCoroutine = null;
    }

    private IEnumerator MakePlayerLookAtSnake()
    {
        _ = (MainCameraMover.instance.transform.position - headTransform.position).normalized;
        yield return null;
    }

    /// <summary>
    /// Halts the lunge or return where it is and does not clear shouldAttack, so LateUpdate starts
    /// a new attack next frame while the other conditions hold.
    /// </summary>
    public void StopAttack()
    {
        if (attackCoroutine != null)
        {
            StopCoroutine(attackCoroutine);
            attackCoroutine = null;
            isAttacking = false;
        }
    }

    public void StartEntranceAnimation()
    {
        if (entranceCoroutine != null)
        {
            StopCoroutine(entranceCoroutine);
        }
        // A restart sets splineOffset back to -1, so the body jumps back to the spline start.
        entranceCoroutine = StartCoroutine(EntranceSequence());
    }

    private IEnumerator EntranceSequence()
    {
        isEntering = true;
        splineOffset = -1f;

        float elapsedTime = 0f;

        CameraShaker.Shake(new PerlinShake(entranceShakeParam, 10, transform.position, false));

        while (elapsedTime < entranceDuration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / entranceDuration;

            float curveValue = entranceCurve.Evaluate(t);
            // With the default ease-in-out curve, halfway through entranceDuration the offset is
            // -0.5, putting the head and last segment at the spline's midpoint.
            splineOffset = Mathf.Lerp(-1f, 0f, curveValue);

            yield return null;
        }

        splineOffset = 0f;
        isEntering = false;
        entranceCoroutine = null;

        if (headTransform != null)
        {
            // The resting place is taken once the body is out, so sway and the attack return use
            // it instead of the Start position.
            originalHeadPosition = headTransform.position;
        }
    }

    /// <summary>
    /// Jumps the body to its final layout and allows attacks again; this does nothing if no
    /// entrance is running.
    /// </summary>
    public void StopEntranceAnimation()
    {
        if (entranceCoroutine != null)
        {
            StopCoroutine(entranceCoroutine);
            entranceCoroutine = null;
            splineOffset = 0f;
            isEntering = false;
        }
    }

    [ContextMenu("Reverse Snake Segment Order")]
    private void ReverseSnakeSegmentOrder()
    {
        if (snakeSegmentObjects != null && snakeSegmentObjects.Count > 1)
        {
            // Reversing changes which end becomes the head when useLastObjectAsHead is set, and
            // the transform arrays are rebuilt at once.
            snakeSegmentObjects.Reverse();
            SetupSnakeSegments();
            Debug.Log("Snake segment order reversed! New order from head to tail.");
        }
        else
        {
            Debug.LogWarning("Cannot reverse snake segments: List is null or has fewer than 2 elements.");
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Fires every physics step while the player stays inside, and SnakeAttack ignores repeats
        // while an attack is pending or running.
        if (other.gameObject.CompareTag("Player"))
        {
            SnakeAttack();
        }
    }
}
