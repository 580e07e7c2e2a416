/*
 * Blends the player's gravity from a start vector to newGravity, either over time in a coroutine
 * or by hand for a given t. The start vector is specificStartGravity when useSpecificStartGravity
 * is set. Otherwise it is the unscaled gravity captured by LerpGravity. Direction is slerped and
 * magnitude lerped separately, both through the same easing curve.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class LerpPlayerGravityAction : MonoBehaviour
{
    [MinValue(0.05f)] public float lerpTime;
    public UnityEvent onComplete = new UnityEvent();
    public Vector3 newGravity;
    public bool useSpecificStartGravity;
    [ShowIf("useSpecificStartGravity")] public Vector3 specificStartGravity;
    /// <summary>
    /// Set for the whole coroutine, so LerpGravity calls made during a blend are ignored.
    /// </summary>
    [ReadOnly] [SerializeField] private bool lerpingGravity = false;
    [SerializeField] private AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    float time;
    /// <summary>
    /// Vector3.zero until LerpGravity first runs. SetLerpGravity and SetGravityClosest also read
    /// it.
    /// </summary>
    Vector3 defaultGravity;
    public void LerpGravity()
    {
        if (lerpingGravity) return;

        time = 0;
        defaultGravity = PlayerData.instace.playerController.UnscaledGravity;

        StartCoroutine(LerpLogic(newGravity));
    }

    IEnumerator LerpLogic(Vector3 endGravity)
    {
        lerpingGravity = true;

        time = 0f;

        // Setup your start/end values
        Vector3 gStart = useSpecificStartGravity ? specificStartGravity : defaultGravity;
        // Blending length apart from direction keeps the strength steady. For example, turning
        // (0,-10,0) into (10,0,0) keeps a magnitude of 10, whereas a plain vector lerp would
        // shrink it to about 7 midway.
        float startMag = gStart.magnitude;
        float endMag = endGravity.magnitude;

        Vector3 startDir = gStart.normalized;
        Vector3 endDir = endGravity.normalized;

        while (time < lerpTime)
        {
            time += Time.deltaTime;
            // Dividing by lerpTime needs it to be above 0; the inspector minimum is 0.05.
            float normalizedTime = Mathf.Clamp01(time / lerpTime);

            // Apply your easing curve here:
            float curvedTime = curve.Evaluate(normalizedTime);

            // Slerp direction with eased t
            Vector3 currentDir = Vector3.Slerp(startDir, endDir, curvedTime);

            // Lerp magnitude with eased t
            float currentMag = Mathf.Lerp(startMag, endMag, curvedTime);

            // Apply gravity
            PlayerData.instace.playerController.Gravity = currentDir * currentMag;

            yield return null;
        }

        // Ensure exact final
        PlayerData.instace.playerController.Gravity = endDir * endMag;
        // Listeners run before the flag clears, so a LerpGravity call from onComplete is ignored.
        onComplete?.Invoke();

        lerpingGravity = false;
    }

    /// <summary>
    /// Sets the same blend as the coroutine for an externally driven t; t should be in 0 through 1
    /// to match it.
    /// </summary>
    public void SetLerpGravity(float t)
    {
        Vector3 start = useSpecificStartGravity ? specificStartGravity : defaultGravity;
        float startMag = start.magnitude;
        float endMag = newGravity.magnitude;

        Vector3 startDir = start.normalized;
        Vector3 endDir = newGravity.normalized;

        // apply optional easing
        float curvedT = curve.Evaluate(t);

        // slerp direction
        Vector3 dir = Vector3.Slerp(startDir, endDir, curvedT);

        // lerp magnitude
        float mag = Mathf.Lerp(startMag, endMag, curvedT);

        // apply gravity
        PlayerData.instace.playerController.Gravity = dir * mag;
    }

    /// <summary>
    /// Snaps instead of blending: above 0.5 gives newGravity, otherwise the start gravity
    /// (specificStartGravity when useSpecificStartGravity is set).
    /// </summary>
    public void SetGravityClosest(float t)
    {
        if (t > 0.5f)
        {
            PlayerData.instace.playerController.Gravity = newGravity;
            return;
        }

        PlayerData.instace.playerController.Gravity = useSpecificStartGravity ? specificStartGravity : defaultGravity;
    }
}
