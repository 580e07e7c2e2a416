/*
 * Lets the player drag a rigidbody object along the ground while holding interact. StartInteract
 * makes the body non-kinematic, records the object's horizontal offset and distance from the
 * player, and slows the player. While isInteracting is set, FixedUpdate first runs
 * AlignWithGround, which tilts the object toward the averaged ground normal and springs it to a
 * hover height. It then runs ApplyForces, which pulls the object horizontally toward the player's
 * position plus that offset. HoldingInteractUpdate runs the looping sliding sound and cancels the
 * hold when the object drifts too far. EndInteract makes the body kinematic again, restores player
 * speed, plays a small hop and re-enables interaction after a second.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PushableObject : HoldInteractable
{
    [SerializeField] private AudioClip interactSound;
    [SerializeField] private AudioClip slidingSound;
    [SerializeField] private AudioClip notHoldInteractSound;

    /// <summary>
    /// Within this distance of the target point only damping is applied, so the object settles
    /// instead of jittering.
    /// </summary>
    [SerializeField] private float slackDistance = 0.2f;
    /// <summary>
    /// StartInteract pushes the recorded offset out to at least this length when the player starts
    /// too close.
    /// </summary>
    [SerializeField] private float minDistance = 1f;
    /// <summary>
    /// Distance along the averaged ground normal from the averaged hit point to the height the
    /// vertical spring aims for.
    /// </summary>
    [SerializeField] private float hoverDistance = 0.5f;
    [SerializeField] private float rotationSpeed = 5f;

    [SerializeField] private float interactSoundVolume = 1f;
    [SerializeField] private float slidingSoundVolume = 1f;
    [SerializeField] private float notHoldInteractSoundVolume = 1f;

    /// <summary>
    /// Spring and damping gains are shared by the vertical spring in AlignWithGround and the
    /// horizontal spring in ApplyForces. maxForce caps both.
    /// </summary>
    [SerializeField] private float springStrength = 50f;
    [SerializeField] private float dampingStrength = 10f;
    [SerializeField] private float maxForce = 100f;
    [SerializeField] private float playerDraggingSpeed = 0.33f;

    private Rigidbody rb;
    private GameObject slidingSoundObject;

    private bool isSliding;

    private float initialDistance;
    private Vector3 initialPositionOffset;
    private Vector3 initialLookDirection;

    private bool isInteracting;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Kinematic while idle, so the body is not moved by physics until a hold begins.
        rb.useGravity = true;
        rb.isKinematic = true;
    }

    void FixedUpdate()
    {
        if (isInteracting)
        {
            AlignWithGround();
            ApplyForces();
        }
    }

    public override void HoldingInteractUpdate()
    {
        HandleSlidingSound();

        Vector3 playerPos = PlayerData.instace.playerTransform.position;

        Vector3 playerForward = PlayerData.instace.playerCameraTransform.forward;
        // Flattening the camera forward onto the ground plane keeps looking up or down from
        // changing the target point.
        playerForward.y = 0f;
        playerForward.Normalize();

        // Both points are checked by the cancel test below. targetPosition lies initialDistance
        // ahead of the player along the view. referencePoint is where the recorded offset would
        // place the object.
        Vector3 targetPosition = playerForward * initialDistance + playerPos;
        Vector3 referencePoint = initialPositionOffset + playerPos;

        // The hold is cancelled if the object is more than 2 units from the point ahead of the
        // view, if the recorded offset has swung more than 2 units away from that point (the
        // player turned), or if the object sits lower than the player's position.
        if (Vector3.Distance(transform.position, targetPosition) > 2f || Vector3.Distance(referencePoint, targetPosition) > 2f || transform.position.y < playerPos.y)
        {
            InternalCancelInteract();
        }
    }

    /// <summary>
    /// Handles the sliding sound based on the velocity of the object
    /// </summary>
    void HandleSlidingSound()
    {
        // The loop starts once speed exceeds 1 and stops once it falls below 1. Speed of exactly 1
        // leaves the state as it is.
        if (rb.velocity.magnitude > 1f && !isSliding)
        {
            if(slidingSound != null)
            {
                slidingSoundObject = SoundManager.Instance.PlayLoopingAudioOnLocation(slidingSound, transform.position, slidingSoundVolume);
                // Parenting the sound object to the pushed object makes the sound follow it as it
                // moves.
                slidingSoundObject.transform.parent = transform;
            }
            else
            {
                ErrorLog.Log("PushableObject does not have a slidingSound assigned", false);
            }
            isSliding = true;
        }
        else if (rb.velocity.magnitude < 1f && isSliding)
        {
            SoundManager.Instance.RemoveLoopingSound(slidingSoundObject);
            isSliding = false;
        }
    }

    /// <summary>
    /// Aligns the object with the ground
    /// </summary>
    void AlignWithGround()
    {
        // A null result means no collider was found, so no alignment is done this step.
        Vector3[] corners = GetBottomCorners();
        if (corners == null) return;

        List<Vector3> normals = new List<Vector3>();
        List<Vector3> points = new List<Vector3>();

        foreach (var corner in corners)
        {
            // Casts down from each of the four bottom corners. On a miss, the object's own up and
            // position are used, so the averages still draw on four samples.
            if (Physics.Raycast(corner, Vector3.down, out RaycastHit hit))
            {
                normals.Add(hit.normal);
                points.Add(hit.point);
            }
            else
            {
                normals.Add(transform.up);
                points.Add(transform.position);
            }
        }

        if (normals.Count == 0)
        {
            return;
        }

        Vector3 averageNormal = Vector3.zero;
        Vector3 averagePoint = Vector3.zero;

        foreach (var normal in normals)
        {
            averageNormal += normal;
        }
        // Normalising the summed normals gives their average direction.
        averageNormal.Normalize();

        foreach (var point in points)
        {
            averagePoint += point;
        }
        averagePoint /= points.Count;

        // This rotation turns the current up onto the averaged normal on top of the current
        // rotation. Slerp moves only part of the way each step; with a fixed step of 0.02 and
        // rotationSpeed 5 it covers 0.1 of the remaining angle.
        Quaternion targetRotation = Quaternion.FromToRotation(transform.up, averageNormal) * transform.rotation;
        Quaternion smoothedRotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.fixedDeltaTime * rotationSpeed);
        rb.MoveRotation(smoothedRotation);

        Vector3 targetPosition = averagePoint + averageNormal * hoverDistance;
        float distance = targetPosition.y - transform.position.y;
        float velocity = -rb.velocity.y;

        // Vertical spring: the height error times springStrength, minus the vertical velocity
        // times dampingStrength, then clamped. Example: 0.1 below the target and at rest gives
        // 0.1*50 = 5 upward.
        float force = distance * springStrength + velocity * dampingStrength;
        force = Mathf.Clamp(force, -maxForce, maxForce);

        rb.AddForce(Vector3.up * force);
    }

    /// <summary>
    /// Applies a spring force to the object to keep it in the air
    /// </summary>
    void ApplyForces()
    {
        // The target is the player's position, plus the recorded offset, plus a small sideways
        // shift from where the player is looking.
        Vector3 targetPosition = PlayerData.instace.playerTransform.position + initialPositionOffset + ComputeLookOffset();

        if (Vector3.Distance(transform.position, targetPosition) > slackDistance)
        {
            Vector3 displacement = targetPosition - transform.position;
            Vector3 relativeVelocity = -rb.velocity;
            // Only horizontal motion is driven here; height is left to the spring in
            // AlignWithGround.
            displacement.y = 0f;
            relativeVelocity.y = 0f;

            Vector3 force = displacement * springStrength + relativeVelocity * dampingStrength;
            // With the defaults, a 1-unit gap at rest gives 50. A 3-unit gap gives 150, which is
            // clamped to 100.
            force = Vector3.ClampMagnitude(force, maxForce);

            rb.AddForce(force);
        }
        else
        {
            // Inside the slack radius the velocity is damped on all axes, including vertical.
            Vector3 dampingForce = -rb.velocity * dampingStrength;
            rb.AddForce(dampingForce);
        }
    }

    private Vector3 ComputeLookOffset()
    {
        Vector3 currentLookDirection = PlayerData.instace.playerCameraTransform.forward;
        currentLookDirection.y = 0f;
        currentLookDirection.Normalize();

        // Takes the signed yaw between the recorded offset and the current view, clamps it to plus
        // or minus 10 degrees, and rotates the offset by that angle. It returns only the change.
        // Looking 30 degrees to the right therefore turns the offset by just 10 degrees.
        float angle = Vector3.SignedAngle(initialPositionOffset.normalized, currentLookDirection, Vector3.up);
        float maxAngle = 10f;

        Vector3 clampedOffset = Quaternion.AngleAxis(Mathf.Clamp(angle, -maxAngle, maxAngle), Vector3.up) * initialPositionOffset;
        return clampedOffset - initialPositionOffset;
    }

    /// <summary>
    /// Starts interacting with the object. Sets the initial position and rotation of the player and the object.
    /// </summary>
    public override void StartInteract()
    {
        // Interaction stays off for the whole hold. DelayEnableInteract turns it back on after
        // EndInteract.
        CanInteract = false;
        rb.isKinematic = false;

        Vector3 playerPos = PlayerData.instace.playerTransform.position;
        // initialDistance is measured in 3D, including height, while the stored offset is
        // flattened to the ground plane.
        initialDistance = Vector3.Distance(playerPos, transform.position);

        initialPositionOffset = transform.position - playerPos;
        initialPositionOffset.y = 0f;

        // When the player starts too close, the offset keeps its horizontal direction but is
        // lengthened to minDistance, and the distance is recomputed from it.
        if (initialDistance < minDistance)
        {
            initialPositionOffset = initialPositionOffset.normalized * minDistance;
            initialDistance = initialPositionOffset.magnitude;
        }

        initialLookDirection = PlayerData.instace.playerCameraTransform.forward;
        initialLookDirection.y = 0f;
        initialLookDirection.Normalize();

        PlayerData.instace.playerController.ChangeMovespeed(playerDraggingSpeed, 0.25f, 1f);
        isInteracting = true;

        if (interactSound != null)
        {
            SoundManager.Instance.PlayAudioOnLocation(interactSound, transform.position, interactSoundVolume);
        }
        else
        {
            ErrorLog.Log("PushableObject does not have an interactSound assigned", false);
        }
    }

    protected override void EndInteract()
    {
        // The guard makes a second EndInteract call, or one without a hold, do nothing.
        if (isInteracting)
        {
            if (isSliding)
            {
                SoundManager.Instance.RemoveLoopingSound(slidingSoundObject);
                isSliding = false;
            }

            // Going kinematic stops the spring forces from acting, so the hop below can move the
            // transform directly.
            rb.isKinematic = true;
            PlayerData.instace.playerController.ResetToNormalMovespeed();
            isInteracting = false;

            StartCoroutine(FakeJump());

            if (notHoldInteractSound != null)
            {
                SoundManager.Instance.PlayAudioOnLocation(notHoldInteractSound, transform.position, notHoldInteractSoundVolume);
            }
            else
            {
                ErrorLog.Log("PushableObject does not have a notHoldInteractSound assigned", false);
            }

            // CanInteract returns one second after the hold ends.
            StartCoroutine(DelayEnableInteract());
        }
    }

    /// <summary>
    /// Fakes a jump to make the object look like it jumped upon return to normal
    /// </summary>
    private System.Collections.IEnumerator FakeJump()
    {
        float originalY = this.transform.position.y;
        float jumpHeight = 0.07f;
        float jumpDuration = 0.2f;
        float elapsedTime = 0f;

        while (elapsedTime < jumpDuration)
        {
            elapsedTime += Time.deltaTime;
            // Half a sine wave over 0.2 seconds: the offset peaks at 0.07 at 0.1 seconds and
            // returns toward 0.
            float yOffset = Mathf.Sin((elapsedTime / jumpDuration) * Mathf.PI) * jumpHeight;
            Vector3 newPos = this.transform.position;
            newPos.y = originalY + yOffset;
            this.transform.position = newPos;

            yield return null;
        }

        // The last frame can overshoot the duration, so the height is set back to exactly the
        // starting value.
        Vector3 finalPos = this.transform.position;
        finalPos.y = originalY;
        this.transform.position = finalPos;
    }

    /// <summary>
    /// Delays the interactivity of the object to prevent interacting too quickly after the screen fades
    /// </summary>
    private System.Collections.IEnumerator DelayEnableInteract()
    {
        yield return new WaitForSeconds(1f);
        CanInteract = true;
    }

    /// <summary>
    /// Gets the bottom vertices of the object
    /// </summary>
    Vector3[] GetBottomCorners()
    {
        Collider col = GetComponent<Collider>();
        if (col == null) return null;

        // The collider bounds are a world-space axis-aligned box. The four points are the corners
        // of that box's bottom face, not of the rotated object.
        Bounds bounds = col.bounds;
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;

        Vector3[] corners = new Vector3[]
        {
            new Vector3(min.x, min.y, min.z),
            new Vector3(min.x, min.y, max.z),
            new Vector3(max.x, min.y, min.z),
            new Vector3(max.x, min.y, max.z)
        };

        return corners;
    }
}
