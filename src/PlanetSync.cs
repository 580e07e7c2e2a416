/*
 * Moves this object along a spline to the position the mini planet's tProgress names. Start snaps
 * it there once. SyncPlanetMovement replaces any running sync with a coroutine that locks the
 * control panel, fires onSyncStart, waits syncDelay, then eases currentT toward the target under a
 * camera shake. It finishes by firing onSyncEnd, unlocking the panel and playing a settle shake.
 */
using UnityEngine;
using UnityEngine.Splines;
using System.Collections;

public class PlanetSync : MonoBehaviour
{
    [Header("Sync Settings")]
    [Space]
    [Tooltip("Delay (in seconds) after releasing the mini planet before the real planet starts moving.")]
    [SerializeField] private float syncDelay = 0.5f;

    [Space]
    [Tooltip("Speed factor for smoothly updating the real planet’s spline parameter.")]
    [SerializeField] private float syncSpeed = 1f;

    [Header("References")]
    [Tooltip("Reference to the mini planet’s SplineHoldInteractable (provides tProgress).")]
    [SerializeField] private SplineHoldInteractable miniPlanetSpline;



    [Tooltip("Reference to the real planet's SplineContainer.")]
    [SerializeField] private SplineContainer realPlanetSplineContainer;

    [Space]
    [Tooltip("Camera shake settings.")]
    [SerializeField] private PerlinShake.Params shakeParams;

    [SerializeField] private PerlinShake.Params movingShake;

    [Header("References")]
    [SerializeField] private PlanetControlPanel planetControlPanel;

    [Header("Events")]
    [SerializeField] private UnityEngine.Events.UnityEvent onSyncStart;
    [SerializeField] private UnityEngine.Events.UnityEvent onSyncEnd;

    PerlinShake moveShake;

    private Coroutine syncCoroutine;
    /// <summary>
    /// The spline parameter the object sits at; it persists between syncs, so each move starts from
    /// the last position.
    /// </summary>
    private float currentT = 0f;

    private void Start()
    {
        StartCoroutine(SyncCoroutine(true));
    }

    public void SyncPlanetMovement()
    {
        if (syncCoroutine != null) StopCoroutine(syncCoroutine);
        syncCoroutine = StartCoroutine(SyncCoroutine());
    }

    private IEnumerator SyncCoroutine(bool isStart = false)
    {
        planetControlPanel.CanInteract = false;
        if (!isStart) onSyncStart.Invoke();
        yield return new WaitForSeconds(syncDelay);

        // A sync stopped by SyncPlanetMovement never reaches its Finish call, so its leftover
        // moving shake is cut off here.
        if(moveShake != null)
        {
            moveShake.AmplitudeController.FinishImmediately();
            moveShake = null;
        }

        

        // The target is read once after the delay; later changes to the mini planet are picked up
        // only by the next sync.
        float targetT = miniPlanetSpline.tProgress;

        if (isStart)
        {
            currentT = targetT;
            UpdateRealPlanetPosition(currentT, isStart);

            // A short pause after the snap before interaction is allowed again.
            yield return new WaitForSeconds(0.03f);

            planetControlPanel.CanInteract = true;
            yield break;
        }
        else
        {
            moveShake = new PerlinShake(movingShake, 5f, null, true);
            CameraShaker.Shake(moveShake);
        }


        while (Mathf.Abs(currentT - targetT) > 0.001f)
        {
            // MoveTowards advances t by syncSpeed per second: with speed 1, going from 0.2 to 0.7
            // takes about half a second.
            currentT = Mathf.MoveTowards(currentT, targetT, syncSpeed * Time.deltaTime);
            UpdateRealPlanetPosition(currentT);
            yield return null;
        }

        // Snaps exactly onto the target, closing the remaining gap of up to 0.001.
        currentT = targetT;

        moveShake?.AmplitudeController.Finish();
        

        UpdateRealPlanetPosition(currentT, isStart);
        yield return new WaitForSeconds(0.03f);
        DoneSyncing();
    }

    private void UpdateRealPlanetPosition(float t, bool isStart =false)
    {
        // The startup path skips the null checks below.
        if (isStart)
        {
            transform.position = realPlanetSplineContainer.transform.TransformPoint(realPlanetSplineContainer.Spline.EvaluatePosition(t));
            return;
        }

        if (realPlanetSplineContainer != null && realPlanetSplineContainer.Spline != null)
        {
            Vector3 syncedPos = realPlanetSplineContainer.transform.TransformPoint(realPlanetSplineContainer.Spline.EvaluatePosition(t));
            transform.position = syncedPos;
        }
        else
        {
            Debug.LogWarning("PlanetSyncController: Missing SplineContainer or Spline.");
        }
    }

    private void DoneSyncing()
    {
        onSyncEnd.Invoke();
        planetControlPanel.CanInteract = true;
        CameraShaker.Shake(new PerlinShake(shakeParams, 20, null, false));
        syncCoroutine = null;
    }
}
