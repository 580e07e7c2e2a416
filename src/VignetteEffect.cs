/*
 * Grows a vignette object toward maxScale as the caller's rampFactor rises while the camera stays
 * aligned with the target, adding a small sine-driven breathing wobble. Otherwise it eases the
 * vignette back to originalScale and hides it. SyncBeatingEffect is meant to be called every
 * frame: when alignment is lost it starts a shrinking coroutine, and the next aligned call cancels
 * that coroutine.
 */
using System.Collections;
using UnityEngine;

public class VignetteEffect : TargetFocus
{
    [Header("Vignette UI Settings")]
    [SerializeField]
    protected GameObject vignetteObj;

    [SerializeField]
    private Vector3 originalScale;

    [SerializeField]
    private Vector3 maxScale;

    [SerializeField]
    private HeartFov heartFov;

    private Coroutine removingRoutine;

    private void Start()
    {
        if (vignetteObj == null)
        {
            Debug.LogError("Vignette not assigned.");
        }
        if(heartFov == null)
        {
            heartFov = gameObject.GetComponent<HeartFov>();
        }
    }


    public void SyncBeatingEffect(float rampFactor, float breathingTimer)
    {
        // While not aligned, every call restarts the removal coroutine, so the shrink goes on for
        // as long as the calls continue.
        if(PlayerController.Instance.isMoving || !IsAligning())
        {
            RemoveVignette();
            return;
        }

        if (removingRoutine != null)
        {
            StopCoroutine(removingRoutine);
            removingRoutine = null;
        }

        vignetteObj.SetActive(true);

        // Breathing adds up to 5% of originalScale either way: with rampFactor 0.5 and a sine of
        // 1, the target is halfway to maxScale plus 0.05 times originalScale.
        float breathingScale = Mathf.Sin(breathingTimer) * 0.05f;

        Vector3 targetScale = Vector3.Lerp(originalScale, maxScale, rampFactor) + (originalScale * breathingScale);

        // Lerping by deltaTime covers a fraction of the remaining gap each frame, about 1.7% at 60
        // fps, so the scale approaches the target gradually.
        vignetteObj.transform.localScale = Vector3.Lerp(
            vignetteObj.transform.localScale,
            targetScale,
            Time.deltaTime * 1f
        );
    }

    public void RestoreBeating()
    {
        vignetteObj.transform.localScale = Vector3.Lerp(vignetteObj.transform.localScale, originalScale, Time.deltaTime * 2f);
    }

    public void RemoveVignette()
    {
        if (removingRoutine != null)
        {
            StopCoroutine(removingRoutine);
        }
        removingRoutine = StartCoroutine(RemovingVignetteEffect());
    }

    IEnumerator RemovingVignetteEffect()
    {
        RestoreBeating();

        // The loop ends once the scale is within 0.1 of originalScale, then snaps exactly to it
        // before hiding.
        while (Vector3.Distance(vignetteObj.transform.localScale, originalScale) > 0.1f)
        {
            RestoreBeating();
            yield return null;
        }

        vignetteObj.transform.localScale = originalScale;

        vignetteObj.SetActive(false);
    }

    public void RemoveVignettInstantly()
    {
        vignetteObj.transform.localScale = originalScale;

        vignetteObj.SetActive(false);
    }

    /// <summary>
    /// Replaces the reference with a copy parented to the camera 1.04 units in front of it; the
    /// object it was copied from is left in place.
    /// </summary>
    public void SpawnVignetteObj()
    {
        Vector3 spawnPos = mainCameraMover.transform.position;

        GameObject obj = Instantiate(vignetteObj, spawnPos, mainCameraMover.transform.rotation);
        obj.transform.SetParent(mainCameraMover.transform);
        obj.transform.localPosition = new Vector3(0, 0, 1.04f);

        vignetteObj = obj;
    }
}
