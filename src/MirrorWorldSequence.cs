/*
 * Moves one geometry transform to the pose of a chosen target over time, shaped by an animation
 * curve; requests that arrive during a transition are queued and played in order. PlaySequence
 * checks a 1-based index and either queues it or passes it to PlaySequenceInternal, which starts
 * TransitionSequenceCoroutine. When that coroutine finishes, it dequeues the next index and starts
 * it one frame later. Every pose goes through ApplyGeometryTransform. If the geometry is the
 * mirror object, the pose goes to the ClippedMirrorController; otherwise the transform is set
 * directly and the same pose is fed to a PhysicsMover through a nested IMoverController. Camera
 * physics rotation on PlayerData is off while a transition runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KinematicCharacterController;

public class MirrorWorldSequence : MonoBehaviour
{
    /// <summary>
    /// One inspector-editable step: the target pose, how long the move lasts and how the curve
    /// shapes progress over that time.
    /// </summary>
    [System.Serializable]
    public class SequenceData
    {
        [Header("Geometry")]
        [Tooltip("Target transform for the geometry")]
        public Transform geometryTarget;
        
        [Header("Timing")]
        [Tooltip("Duration of the transition in seconds")]
        public float duration = 1f;
        
        /// <summary>
        /// The curve output goes unclamped into both interpolations, so curve values outside 0–1
        /// overshoot or undershoot the target pose mid-move.
        /// </summary>
        [Tooltip("Animation curve for the transition (0-1)")]
        public AnimationCurve animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        
        /// <summary>
        /// When true, the geometry does not end at the target's position. Its starting offset from
        /// the target is turned by the rotation change and added back, as traced in
        /// TransitionSequenceCoroutine.
        /// </summary>
        [Tooltip("If true, geometry rotates around the geometryTarget position as pivot")]
        public bool useGeometryPivotRotation = true;
    }
    
    [Header("Objects to Move")]
    [SerializeField] private Transform geometry;
    
    [Header("Integration")]
    [Tooltip("If true, automatically finds ClippedMirrorController component")]
    [SerializeField] private bool autoFindMirrorController = true;
    [SerializeField] private ClippedMirrorController mirrorController;
    
    [Header("Sequences")]
    [SerializeField] private List<SequenceData> sequences = new List<SequenceData>();
    
    [Header("Queue Settings")]
    [Tooltip("If true, shows debug info about the sequence queue")]
    [SerializeField] private bool showQueueDebugLogs = false;

    [Header("Debug")]
    [SerializeField] private bool showDebugLogs = true;
    
    /// <summary>
    /// Holds 1-based indices, checked by PlaySequence when they were added, that wait for the
    /// running transition to end.
    /// </summary>
    private Queue<int> sequenceQueue = new Queue<int>();
    private PhysicsMover geometryPhysicsMover;
    private SequencePhysicsController geometryMoverController;
    /// <summary>
    /// Handle of the running transition, or null when idle, so StopCoroutine is only called on a
    /// live coroutine.
    /// </summary>
    private Coroutine currentSequenceCoroutine;
    /// <summary>
    /// True from the first frame of a transition until its final pose is applied or it is stopped;
    /// while set, PlaySequence queues instead of starting.
    /// </summary>
    private bool isTransitioning = false;
    /// <summary>
    /// Set between dequeuing an index and starting it a frame later, so ProcessNextQueuedSequence
    /// does not dequeue a second index in that gap.
    /// </summary>
    private bool isProcessingQueue = false;
    
    private void Awake()
    {
        // Searches the scene only when no controller was assigned in the inspector; the first
        // ClippedMirrorController found is used.
        if (autoFindMirrorController && mirrorController == null)
        {
            mirrorController = FindObjectOfType<ClippedMirrorController>();
            if (mirrorController != null && showDebugLogs)
            {
                Debug.Log($"Auto-found ClippedMirrorController: {mirrorController.name}", this);
            }
        }
        
        SetupMoversForPlayerFollow();
    }
    
    /// <summary>
    /// Reuses or adds a PhysicsMover on the geometry and gives it a SequencePhysicsController, so
    /// the mover's goal pose follows whatever ApplyGeometryTransform sets. When geometry is
    /// unassigned, nothing is set up and geometryMoverController stays null.
    /// </summary>
    private void SetupMoversForPlayerFollow()
    {
        if (geometry != null)
        {
            geometryPhysicsMover = geometry.GetComponent<PhysicsMover>();
            if (geometryPhysicsMover == null)
            {
                geometryPhysicsMover = geometry.gameObject.AddComponent<PhysicsMover>();
                if (showDebugLogs)
                {
                    Debug.Log($"Added PhysicsMover to {geometry.name}", this);
                }
            }
            geometryPhysicsMover.MoveWithPhysics = false;
            
            geometryMoverController = new SequencePhysicsController();
            geometryMoverController.Initialize(geometry);
            // Once assigned, the mover asks this controller's UpdateMovement for its goal pose.
            geometryPhysicsMover.MoverController = geometryMoverController;
            
            if (showDebugLogs)
            {
                Debug.Log($"Setup SequencePhysicsController for geometry: {geometry.name}. MoveWithPhysics: {geometryPhysicsMover.MoveWithPhysics}", this);
            }
        }
    }
    
    /// <summary>
    /// Play a sequence by 1-based index
    /// </summary>
    public void PlaySequence(int index)
    {
        // Indices are 1-based: index 1 reads sequences[0], and 0 or anything above Count is
        // rejected with an error.
        int sequenceIndex = index - 1;
        
        if (sequenceIndex < 0 || sequenceIndex >= sequences.Count)
        {
            Debug.LogError($"Invalid sequence index: {index}. Valid range is 1 to {sequences.Count}", this);
            return;
        }
        
        if (geometry == null)
        {
            Debug.LogError("Geometry transform is not assigned!", this);
            return;
        }
        
        if (sequences[sequenceIndex].geometryTarget == null)
        {
            Debug.LogError($"Sequence {index} is missing geometry target transform!", this);
            return;
        }
        
        // If currently transitioning, add to queue
        if (isTransitioning)
        {
            // The queue stores the 1-based index; PlaySequenceInternal subtracts one again when it
            // is dequeued.
            sequenceQueue.Enqueue(index);
            if (showQueueDebugLogs)
            {
                Debug.Log($"Sequence {index} added to queue. Queue size: {sequenceQueue.Count}", this);
            }
            return;
        }
        
        PlaySequenceInternal(index);
    }
    
    /// <summary>
    /// Internal method to actually play a sequence
    /// </summary>
    private void PlaySequenceInternal(int index)
    {
        // Has no bounds check of its own and relies on the checks PlaySequence made, including for
        // queued indices.
        int sequenceIndex = index - 1;
        SequenceData sequence = sequences[sequenceIndex];
        
        // Stopping a running transition here leaves the geometry at its partial pose, and the new
        // transition starts from there.
        if (currentSequenceCoroutine != null)
        {
            StopCoroutine(currentSequenceCoroutine);
        }
        
        if (showDebugLogs)
        {
            Debug.Log($"Playing sequence {index} (direct transform movement, PhysicsMover for player follow)", this);
        }
        
        // Turned back on after a transition finishes and its final pose is applied, or when it is stopped partway.
        if (PlayerData.instace != null)
        {
            PlayerData.instace.rotateCameraWithPhysics = false;
        }
        
        currentSequenceCoroutine = StartCoroutine(TransitionSequenceCoroutine(sequence));
    }
    
    /// <summary>
    /// The start pose is captured once, so each transition begins from wherever the geometry is
    /// when the coroutine starts, including a pose left partway by a stopped one.
    /// </summary>
    private IEnumerator TransitionSequenceCoroutine(SequenceData sequence)
    {
        isTransitioning = true;
        
        Vector3 geoStartPos = geometry.position;
        Quaternion geoStartRot = geometry.rotation;
        
        Vector3 geoTargetPos = sequence.geometryTarget.position;
        Quaternion geoTargetRot = sequence.geometryTarget.rotation;
        
        // The geometry's offset from the target position, used as the arm that pivot mode rotates.
        // Example: geometry at (2,0,0), target at the origin with 90° more yaw than the start: the
        // arm (2,0,0) turns to (0,0,-2), which is the final position.
        Vector3 initialGeoOffsetFromPivot = geoStartPos - geoTargetPos; 
        
        float elapsedTime = 0f;
        
        // If duration is zero or less, the loop is skipped and only the final pose below is
        // applied.
        while (elapsedTime < sequence.duration)
        {
            elapsedTime += Time.deltaTime;
            // t is clamped so the last frame's extra time does not push the curve past its end;
            // with duration 1 and elapsed 1.02, t is 1.
            float t = Mathf.Clamp01(elapsedTime / sequence.duration);
            
            float curveValue = sequence.animationCurve.Evaluate(t);
            
            Vector3 currentGeoPos;
            // LerpUnclamped lets a curve that overshoots 1 carry the rotation past the target
            // rotation.
            Quaternion currentGeoRot = Quaternion.LerpUnclamped(geoStartRot, geoTargetRot, curveValue);
            
            if (sequence.useGeometryPivotRotation)
            {
                // The rotation change so far (current times inverse of start) is applied to the
                // start arm. At curveValue 0 this is the identity, so the geometry stays where it
                // began.
                Vector3 currentGeoRotatedOffset = currentGeoRot * Quaternion.Inverse(geoStartRot) * initialGeoOffsetFromPivot;
                currentGeoPos = geoTargetPos + currentGeoRotatedOffset;
            }
            else
            {
                // A straight-line move; the rotation is still interpolated toward the target
                // above.
                currentGeoPos = Vector3.LerpUnclamped(geoStartPos, geoTargetPos, curveValue);
            }
            
            ApplyGeometryTransform(currentGeoPos, currentGeoRot);
            
            yield return null;
        }
        
        // The final pose is rebuilt from the exact target rotation rather than the last frame's
        // curve value, so the end pose does not depend on the curve's last sample.
        Vector3 finalGeoPosition;
        if (sequence.useGeometryPivotRotation)
        {
            Vector3 finalGeoRotatedOffset = geoTargetRot * Quaternion.Inverse(geoStartRot) * initialGeoOffsetFromPivot;
            finalGeoPosition = geoTargetPos + finalGeoRotatedOffset;
        }
        else
        {
            finalGeoPosition = geoTargetPos;
        }
        ApplyGeometryTransform(finalGeoPosition, geoTargetRot);

        if (showDebugLogs)
        {
            Debug.Log($"Sequence completed. Final position set.", this);
        }
        // From here on, PlaySequence starts sequences directly instead of queueing them.
        isTransitioning = false;
        
        if (PlayerData.instace != null)
        {
            PlayerData.instace.rotateCameraWithPhysics = true;
        }
        
        // Cleared before the next queued index starts, so PlaySequenceInternal finds no coroutine
        // to stop.
        currentSequenceCoroutine = null;
        
        ProcessNextQueuedSequence();
    }
    
    /// <summary>
    /// Starts at most one queued index per finished transition; the rest wait for the transitions
    /// that follow.
    /// </summary>
    private void ProcessNextQueuedSequence()
    {
        if (sequenceQueue.Count > 0 && !isProcessingQueue)
        {
            isProcessingQueue = true;
            
            int nextSequence = sequenceQueue.Dequeue();
            
            if (showQueueDebugLogs)
            {
                Debug.Log($"Processing queued sequence {nextSequence}. Remaining in queue: {sequenceQueue.Count}", this);
            }
            
            StartCoroutine(DelayedSequenceStart(nextSequence));
        }
    }
    
    /// <summary>
    /// Waits one frame, so the next transition starts on the frame after the previous one ended
    /// instead of inside its final step.
    /// </summary>
    private IEnumerator DelayedSequenceStart(int sequenceIndex)
    {
        yield return null;
        isProcessingQueue = false;
        PlaySequenceInternal(sequenceIndex);
    }
    
    private void ApplyGeometryTransform(Vector3 position, Quaternion rotation)
    {
        // When the geometry is the mirror object itself, the pose goes to the mirror controller's
        // MoveOriginalObject; on that path the PhysicsMover controller is not updated.
        if (mirrorController != null && mirrorController.MirrorObject != null && geometry == mirrorController.MirrorObject.transform)
        {
            mirrorController.MoveOriginalObject(position, rotation);
        }
        else
        {
            geometry.SetPositionAndRotation(position, rotation);
            
            if (geometryMoverController != null)
            {
                // Keeps the PhysicsMover's goal equal to the pose just set, so its next
                // UpdateMovement reports that same pose.
                geometryMoverController.SetTargetTransform(position, rotation);
            }
        }
    }
    
    /// <summary>
    /// IMoverController that returns the last pose it was given and ignores deltaTime, so the
    /// mover's goal changes only when SetTargetTransform is called.
    /// </summary>
    private class SequencePhysicsController : IMoverController
    {
        private Transform _objectTransform;
        private Vector3 _currentTargetPosition;
        private Quaternion _currentTargetRotation;
        
        /// <summary>
        /// Seeds the goal with the current pose, so the mover holds still until the first
        /// transition.
        /// </summary>
        public void Initialize(Transform transform)
        {
            _objectTransform = transform;
            _currentTargetPosition = transform.position;
            _currentTargetRotation = transform.rotation;
        }
        
        public void SetTargetTransform(Vector3 position, Quaternion rotation)
        {
            _currentTargetPosition = position;
            _currentTargetRotation = rotation;
        }
        
        public void UpdateMovement(out Vector3 goalPosition, out Quaternion goalRotation, float deltaTime)
        {
            goalPosition = _currentTargetPosition;
            goalRotation = _currentTargetRotation;
        }
    }
    
    // ========== PUBLIC METHODS ==========
    
    /// <summary>
    /// Check if currently transitioning
    /// </summary>
    public bool IsTransitioning()
    {
        return isTransitioning;
    }
    
    /// <summary>
    /// Stop the current transition (keeps queue intact)
    /// </summary>
    public void StopCurrentTransition()
    {
        // Acts only while a transition runs. The geometry stays at its partial pose, and queued
        // indices remain until some later transition completes and dequeues them.
        if (currentSequenceCoroutine != null)
        {
            StopCoroutine(currentSequenceCoroutine);
            currentSequenceCoroutine = null;
            isTransitioning = false;
            if (PlayerData.instace != null) PlayerData.instace.rotateCameraWithPhysics = true;
            
            if (showDebugLogs)
            {
                Debug.Log("Transition stopped manually", this);
            }
        }
    }
    
    /// <summary>
    /// Clear all queued sequences (keeps current transition running)
    /// </summary>
    public void ClearSequenceQueue()
    {
        int clearedCount = sequenceQueue.Count;
        sequenceQueue.Clear();
        
        if (showQueueDebugLogs && clearedCount > 0)
        {
            Debug.Log($"Cleared {clearedCount} sequences from queue", this);
        }
    }
    
    /// <summary>
    /// Stop current transition and clear queue
    /// </summary>
    public void StopCurrentTransitionAndClearQueue()
    {
        StopCurrentTransition();
        ClearSequenceQueue();
    }
    
    /// <summary>
    /// Get number of sequences in queue
    /// </summary>
    public int GetQueueCount()
    {
        return sequenceQueue.Count;
    }
    
    /// <summary>
    /// Check if there are sequences queued
    /// </summary>
    public bool HasQueuedSequences()
    {
        return sequenceQueue.Count > 0;
    }
    
    /// <summary>
    /// Get sequence count
    /// </summary>
    public int GetSequenceCount()
    {
        return sequences.Count;
    }
    
    /// <summary>
    /// Instantly snap to a sequence target (useful for debugging)
    /// </summary>
    public void SnapToSequence(int index)
    {
        // An invalid index or missing target returns without logging, unlike PlaySequence.
        int sequenceIndex = index - 1;
        
        if (sequenceIndex < 0 || sequenceIndex >= sequences.Count)
        {
            return;
        }
        
        SequenceData sequence = sequences[sequenceIndex];
        
        if (sequence.geometryTarget == null)
        {
            return;
        }
        
        // Stops and clears first, so no running or queued transition overwrites the snapped pose.
        StopCurrentTransition();
        ClearSequenceQueue();
        
        Vector3 targetGeoPos = sequence.geometryTarget.position;
        Quaternion targetGeoRot = sequence.geometryTarget.rotation;
        
        Vector3 finalGeoPos;
        if (sequence.useGeometryPivotRotation)
        {
            // Same pivot rule as a transition, but the arm and the rotation change come from the
            // geometry's current pose.
            Vector3 geoCurrentOffset = geometry.position - targetGeoPos;
            Quaternion geoCurrentRot = geometry.rotation;
            Vector3 geoRotatedOffset = targetGeoRot * Quaternion.Inverse(geoCurrentRot) * geoCurrentOffset;
            finalGeoPos = targetGeoPos + geoRotatedOffset;
        }
        else
        {
            finalGeoPos = targetGeoPos;
        }
        
        ApplyGeometryTransform(finalGeoPos, targetGeoRot);
        
        if (showDebugLogs)
        {
            Debug.Log($"Snapped to sequence {index}", this);
        }
    }
    
    /// <summary>
    /// Get sequence data by index
    /// </summary>
    public SequenceData GetSequenceData(int index)
    {
        int sequenceIndex = index - 1;
        
        if (sequenceIndex < 0 || sequenceIndex >= sequences.Count)
        {
            return null;
        }
        
        return sequences[sequenceIndex];
    }
    
    /// <summary>
    /// Calculate where the object should be positioned when rotating around a pivot point
    /// </summary>
    public Vector3 CalculatePivotRotationPosition(Vector3 currentGeometryPos, Quaternion currentGeometryRot, Vector3 pivotPos, Quaternion targetRot)
    {
        // Example: current position (0,0,5), pivot at the origin, current rotation identity,
        // target 180° yaw: the arm (0,0,5) becomes (0,0,-5).
        Vector3 currentOffset = currentGeometryPos - pivotPos;
        Vector3 rotatedOffset = targetRot * Quaternion.Inverse(currentGeometryRot) * currentOffset;
        return pivotPos + rotatedOffset;
    }
    
    /// <summary>
    /// Get the final geometry position for a sequence (useful for preview)
    /// </summary>
    public Vector3 PreviewGeometryPosition(int sequenceIndex)
    {
        // Takes a 1-based index, like GetSequenceData, and uses the geometry's current pose, so it
        // matches what SnapToSequence would produce now.
        SequenceData sequence = GetSequenceData(sequenceIndex);
        if (sequence == null || sequence.geometryTarget == null || geometry == null)
        {
            return Vector3.zero;
        }
        
        if (!sequence.useGeometryPivotRotation)
        {
            return sequence.geometryTarget.position;
        }
        
        return CalculatePivotRotationPosition(
            geometry.position,
            geometry.rotation,
            sequence.geometryTarget.position,
            sequence.geometryTarget.rotation
        );
    }
}
