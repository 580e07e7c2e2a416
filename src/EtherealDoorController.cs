/*
 * Drives a two-leaf door. A glow object grows in when light reaches the door; an opening sequence
 * then fades a float shader property on every door material from 1 to 0 and swings both hinges
 * apart, and a closing sequence runs the same steps in reverse. Awake gathers the materials once.
 * Each animation is a coroutine that advances per frame with Time.deltaTime, shapes its progress
 * through an AnimationCurve and snaps to its end value after the loop. Open and close share the
 * isAnimating flag, so only one of them runs at a time, while the glow runs independently. Sounds
 * play through AudioManager at points two units above the relevant transform.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;

/// <summary>
/// Controls ethereal portal doors with shader-based glow effects and opening animations.
/// 
/// How it works:
/// - Manages emission intensity on door materials
/// - Opens doors by rotating hinges with configurable curves
/// - Handles sound effects for door interactions
/// - Supports bidirectional animation (open/close)
/// 
/// Setup:
/// - Assign door renderers and transforms in inspector
/// - Configure animation curves and timing values
/// - Set up sound event references
/// - Ensure materials have emission property
/// </summary>
public class EtherealDoorController : MonoBehaviour
{
    #region Inspector Fields
    [Header("References")]
    [SerializeField] MeshRenderer[] doorRenderers;
    [SerializeField] Transform leftDoor;
    [SerializeField] Transform rightDoor;
    [SerializeField] GameObject aroundDoorGlow;

    [Header("Animation Settings")]
    [SerializeField] float emissionFadeDuration = 2f;
    [SerializeField] float doorOpenDuration = 3f;
    /// <summary>
    /// Degrees per leaf. The end pose is computed relative to the current pose, so two opens in a
    /// row add up.
    /// </summary>
    [SerializeField] float doorOpenAngle = 90f;
    [SerializeField] float lightHitSpreadTime = 2f;
    [SerializeField] AnimationCurve lightHitSpreadCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField] AnimationCurve doorOpenCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// Unlike the other curves, this one receives the interpolated emission value rather than
    /// normalized time; see AnimateEmission.
    /// </summary>
    [SerializeField] AnimationCurve emissionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// Name of the float property written on each material. Materials without it are skipped, with
    /// a warning every frame.
    /// </summary>
    [SerializeField] string emissionPropertyName = "_EmissionProgress";
    #endregion

    #region Sound Settings
    [Header("Sound Settings")]
    public EventReference LightHitDoor;
    public EventReference DoorEmission;
    public EventReference DoorOpenLeftHinge;
    public EventReference DoorOpenRightHinge;
    #endregion

    #region Private Fields
    /// <summary>
    /// Filled in Awake with the per-renderer material instances that Renderer.materials returns, so
    /// edits stay on this object. It stays null when no renderers are assigned.
    /// </summary>
    private Material[] doorMaterials;
    private bool isAnimating;
    #endregion

    #region Unity Lifecycle
    private void Awake()
    {
        // With no renderers, doorMaterials stays null, and AnimateEmission later logs an error and
        // skips the fade.
        if (doorRenderers == null || doorRenderers.Length == 0)
        {
            Debug.LogWarning("No door renderers assigned in the inspector.");
            return;
        }

        // First, get the total number of materials
        int totalMaterials = 0;
        foreach (var doorRenderer in doorRenderers)
        {
            if (doorRenderer != null)
            {
                totalMaterials += doorRenderer.materials.Length;
            }
        }

        // Sized from the first pass, which skips the same null entries as the copy: renderers with
        // 2 and 3 materials give an array of 5.
        doorMaterials = new Material[totalMaterials];
        
        // Then collect all materials
        int materialIndex = 0;
        foreach (var doorRenderer in doorRenderers)
        {
            if (doorRenderer != null)
            {
                Material[] materials = doorRenderer.materials;
                for (int i = 0; i < materials.Length; i++)
                {
                    doorMaterials[materialIndex++] = materials[i];
                }
            }
        }
    }
    #endregion

    #region Animation Methods
    /// <summary>
    /// Does not check isAnimating, so the glow can run alongside an open or close sequence.
    /// </summary>
    public void LightOnDoor()
    {
        StartCoroutine(LightHitDoorSequence());
       AudioManager.PlayOneShot(LightHitDoor, transform.position + Vector3.up * 2f);
    }
    public void StartOpeningSequence()
    {
        // Requests that arrive while either sequence runs are dropped, not queued.
        if (isAnimating) return;
        isAnimating = true;
        StartCoroutine(OpenDoorSequence());
    }

    private IEnumerator OpenDoorSequence()
    {
         // Each step is awaited with yield return, so emission reaches 0 before the hinge sounds
         // and the rotation start.
         AudioManager.PlayOneShot(DoorEmission, transform.position + Vector3.up * 2f);
        // First, fade out the emission
        yield return StartCoroutine(AnimateEmission(1f, 0f, emissionFadeDuration));
        
        // Then open the doors
        AudioManager.PlayOneShot(DoorOpenLeftHinge, leftDoor.transform.position + Vector3.up * 2f);
        AudioManager.PlayOneShot(DoorOpenRightHinge, rightDoor.transform.position + Vector3.up * 2f);
        yield return StartCoroutine(AnimateDoors(true, doorOpenDuration));
        
        isAnimating = false;
    }

    public void StartClosingSequence()
    {
        if (isAnimating) return;
        isAnimating = true;
        StartCoroutine(CloseDoorSequence());
    }

    //used to start the fade in effect of the glow around the door
    private IEnumerator LightHitDoorSequence()
    {
        float elapsedTime = 0f;
        aroundDoorGlow.transform.localScale = Vector3.zero;
        aroundDoorGlow.SetActive(true);
        
        while (elapsedTime < lightHitSpreadTime)
        {
            // Lerp clamps the ratio to 0..1. With a 2 s spread time, at 1 s the ratio is 0.5, and
            // the default ease curve gives scale 0.5.
            float curveValue = lightHitSpreadCurve.Evaluate(Mathf.Lerp(0, 1, elapsedTime / lightHitSpreadTime));
            aroundDoorGlow.transform.localScale = curveValue * Vector3.one;
            
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        // The loop exits before the ratio reaches 1, so the full scale is set here. A spread time
        // of 0 or less skips the loop entirely.
        aroundDoorGlow.transform.localScale = Vector3.one;
        
        
    }

    private IEnumerator CloseDoorSequence()
    {
        // First, close the doors
        yield return StartCoroutine(AnimateDoors(false, doorOpenDuration));
        
        // Then fade in the emission
        yield return StartCoroutine(AnimateEmission(0f, 1f, emissionFadeDuration));
        
        isAnimating = false;
    }
    #endregion

    #region Animation Helpers
    private IEnumerator AnimateEmission(float startValue, float endValue, float duration)
    {
        if (doorMaterials == null || doorMaterials.Length == 0)
        {
            Debug.LogError("No door materials found!");
            yield break;
        }

        float elapsedTime = 0f;
        
        while (elapsedTime < duration)
        {
            float t = elapsedTime / duration;
            // The curve maps the lerped value, not t: fading from 1 to 0 at t = 0.25 evaluates the
            // curve at 0.75.
            float curveValue = emissionCurve.Evaluate(Mathf.Lerp(startValue, endValue, t));
            
            foreach (Material mat in doorMaterials)
            {
                if (mat.HasProperty(emissionPropertyName))
                {
                    mat.SetFloat(emissionPropertyName, curveValue);
                }
                else
                {
                    Debug.LogWarning($"Material doesn't have {emissionPropertyName} property!");
                }
            }
            
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        // Ensure we reach the final values
        foreach (Material mat in doorMaterials)
        {
            if (mat.HasProperty(emissionPropertyName))
            {
                // The final write uses endValue itself rather than the curve, so the property ends
                // exactly at 0 or 1.
                mat.SetFloat(emissionPropertyName, endValue);
            }
        }
    }

    private IEnumerator AnimateDoors(bool opening, float duration)
    {
        if (leftDoor == null || rightDoor == null)
        {
            Debug.LogError("Door transforms are not assigned!");
            yield break;
        }

        float elapsedTime = 0f;
        Quaternion leftStartRot = leftDoor.localRotation;
        Quaternion rightStartRot = rightDoor.localRotation;
        
        // Calculate target rotations based on opening/closing
        float angle = opening ? doorOpenAngle : -doorOpenAngle;
        Quaternion leftEndRot = Quaternion.Euler(
            leftDoor.localEulerAngles.x,
            leftDoor.localEulerAngles.y - angle,
            leftDoor.localEulerAngles.z
        );
        Quaternion rightEndRot = Quaternion.Euler(
            rightDoor.localEulerAngles.x,
            rightDoor.localEulerAngles.y + angle,
            rightDoor.localEulerAngles.z
        );
        
        while (elapsedTime < duration)
        {
            float t = elapsedTime / duration;
            float curveValue = doorOpenCurve.Evaluate(Mathf.Lerp(0, 1, t));
            
            leftDoor.localRotation = Quaternion.Slerp(leftStartRot, leftEndRot, curveValue);
            rightDoor.localRotation = Quaternion.Slerp(rightStartRot, rightEndRot, curveValue);
            
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        // Ensure doors reach final rotation
        leftDoor.localRotation = leftEndRot;
        rightDoor.localRotation = rightEndRot;
    }
    #endregion
} 
