/*
 * Traces a light beam from this object along the light transform's forward, bouncing off objects
 * tagged Mirror for up to a set number of casts. Each frame the result becomes side effects: line
 * renderer points, a powered source, spotlight receiver enter and exit calls, planet hit and lost
 * calls, and target reached or removed events. CalculateBeamPoints rebuilds the per-frame state
 * that Update then compares with the previous frame, so it must run before the other steps.
 * LightBeam stores the beam's start and end and derives its length and direction from them.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;

public struct LightBeam
{
    public Vector3 startPos;
    public Vector3 endPos;
    
    /// <summary>
    /// A default beam has both ends at zero, so its length is 0 and its direction is the zero
    /// vector.
    /// </summary>
    public float lenght => (endPos - startPos).magnitude;
    public Vector3 direction => (endPos - startPos).normalized;
    
    public LightBeam(Vector3 startPos, Vector3 endPos)
    {
        this.startPos = startPos;
        this.endPos = endPos;
    }

    public override string ToString()
    {
        return $"LightBeam: Start={startPos}, End={endPos}, Length={lenght}";
    }
}

public class ReflectiveLightBeamController : MonoBehaviour
{
    #region Inspector

    [SerializeField] private Transform lightTransform;
    
    [Header("Beam Settings")]
    [Tooltip("Maximum number of reflections allowed.")]
    [SerializeField]
    private int maxReflections = 5;
    [SerializeField] private bool showLineRenderer = true;
    [SerializeField] public float maxDistance = 50f;

    [Header("Ray Settings")]
    [Tooltip("Layer mask for objects to hit (mirrors, walls, etc.).")]
    public LayerMask hitLayers;
    public List<string> targetTags;
    [HideInInspector] public bool canCastLight = true;

    [Header("Gizmos Settings")]
    [Tooltip("Color of the light beam (displayed in Gizmos).")]
    public Color beamColor = Color.yellow;
    
    [Space]
    [InfoBox("This is not yet implemented talk to Rowan about it", EInfoBoxType.Normal)]
    [SerializeField] private GameObject beamPrefab;

    [Space]
    [Header("Events")]
    [SerializeField] private float targetLostDelay = 0.5f;
    [SerializeField] private UnityEvent onTargetReached;
    [SerializeField] private UnityEvent onTargetRemoved;
    [SerializeField] private UnityEvent onIntersection;

    #endregion

    private LineRenderer lineRenderer;
    /// <summary>
    /// Holds the emitter, every hit point, each bounce origin and, on a miss, a point at
    /// maxDistance; it is rebuilt on each cast.
    /// </summary>
    private List<Vector3> beamPoints = new List<Vector3>();
    private bool currentTargetHit = false;
    private bool previousTargetHit = false;
    private LightBeam currentBeam;
    private PowerSource currentPowerSource;
    private PowerSource prevPowerSource;
    /// <summary>
    /// The cast fills this with planet receivers found on mirrors this frame; ProcessPlanetHits
    /// compares it with the last frame's list and then empties it.
    /// </summary>
    private List<PlanetReceiver> hitPlanets = new List<PlanetReceiver>();
    private List<PlanetReceiver> previouslyHitPlanets = new List<PlanetReceiver>();
    private ISpotlightReciever currentReciever;

    public LightBeam getCurrentBeam => currentBeam;
    public bool isTargetHit => currentTargetHit;

    private void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        currentBeam = new LightBeam();
    }
    
    private void Update()
    {
        if (canCastLight == false) return;

        CastBeam();

        if (showLineRenderer && lineRenderer != null)
        {
            lineRenderer.positionCount = beamPoints.Count;
            lineRenderer.SetPositions(beamPoints.ToArray());
        }

        ProcessPlanetHits();

        if (currentPowerSource != prevPowerSource)
        {
            // When the source changes, the old one is turned off before the new one is turned on;
            // either may be null.
            prevPowerSource?.TurnOff();
            currentPowerSource?.TurnOn();
            prevPowerSource = currentPowerSource;
        }
        if (currentTargetHit && !previousTargetHit)
        {
            onTargetReached.Invoke();
        }
        else if (!currentTargetHit && previousTargetHit)
        {
            // Removal waits targetLostDelay seconds and fires only if the target is still not hit,
            // so a loss shorter than the delay raises no event.
            StartCoroutine(DelayedOnTargetRemoved());
        }
		previousTargetHit = currentTargetHit;
    }
	
	private IEnumerator DelayedOnTargetRemoved()
	{
		yield return new WaitForSeconds(targetLostDelay);
		if (!currentTargetHit)
		{
			onTargetRemoved.Invoke();
		}
	}

    public List<Vector3> CalculateBeamPoints()
    {
        beamPoints.Clear();
        // currentTargetHit resets on each cast; ok records whether any hit in this cast carried a
        // spotlight receiver.
        currentTargetHit = false;
        bool ok = false;

        Vector3 rayOrigin = transform.position;
        Vector3 rayDirection = transform.forward;
        if (lightTransform != null)
        {
            rayDirection = lightTransform.forward;
        }

        beamPoints.Add(rayOrigin);
        currentBeam.startPos = rayOrigin;
        // currentBeam ends at maxDistance unless a hit moves endPos. startPos stays at the
        // emitter, so after a mirror the beam runs from the emitter straight to the latest hit.
        currentBeam.endPos = rayOrigin + rayDirection * maxDistance;

        // maxReflections bounds the number of raycasts; if the last allowed cast hits a mirror,
        // the bounce origin is added but no ray is cast from it.
        for (int i = 0; i < maxReflections; i++)
        {
            if (Physics.Raycast(rayOrigin, rayDirection, out var hit, maxDistance, hitLayers))
            {
                beamPoints.Add(hit.point);
                currentBeam.endPos = hit.point;
                // A source with reactToLight stops the beam and stays current for Update to power;
                // any other hit clears it. Stopping here also skips the receiver check below.
                if (hit.collider.gameObject.TryGetComponent(out currentPowerSource))
                {
                    if (currentPowerSource.reactToLight)
                    {
                        break;
                    }
                    else
                    {
                        currentPowerSource = null;
                    }
                }
                else
                {
                    currentPowerSource = null;
                }
                if (hit.collider != null && hit.collider.gameObject.TryGetComponent<ISpotlightReciever>(out var spotlightReciever))
				{
                    ok = true;
					// Only one receiver is tracked; when the hit one differs, the old one exits
					// before the new one enters.
					if (spotlightReciever != currentReciever)
					{
						// Light newly entered this receiver
						if (currentReciever != null)
						{
							// Tell the old target its light ended
							currentReciever.OnLightExit();
						}
						currentReciever = spotlightReciever;
						currentReciever.OnLightEnter();
					}
				}

                if (IsTarget(hit.collider.gameObject))
                {
                    currentTargetHit = true;
                    break;
                }
                
                // Anything not tagged Mirror ends the beam.
                if (!hit.collider.CompareTag("Mirror"))
                    break;
                
                var planetReceiver = hit.collider.GetComponent<PlanetReceiver>();
                if (planetReceiver != null)
                    hitPlanets.Add(planetReceiver);
                

                var hitPos = hit.collider.transform.position;
                // The bounce leaves along the mirror's own forward axis, not a reflection of the
                // incoming ray, starting 0.01 units in front of the mirror's pivot rather than at
                // the hit point.
                rayDirection = hit.collider.transform.forward;
                rayOrigin = hitPos + rayDirection * 0.01f;
                beamPoints.Add(rayOrigin);
                onIntersection.Invoke();
            }
            else
            {
                // A miss clears the power source and ends the beam at full range.
                currentPowerSource = null;
                beamPoints.Add(rayOrigin + rayDirection * maxDistance);
                break;
            }
        }
        
        if (!ok && currentReciever != null)
		{
			// The raycast ended, and we still believe we were on a receiver => it's no longer hit
			currentReciever.OnLightExit();
			currentReciever = null;
        }
        return beamPoints;
    }

    private bool IsTarget(GameObject obj)
    {
        // An empty targetTags list means nothing counts as a target.
        foreach (string tag in targetTags)
        {
            if (obj.CompareTag(tag))
            {
                return true;
            }
        }
        return false;
    }

    public void CastBeam()
    {
        CalculateBeamPoints();
    }

    private void ProcessPlanetHits()
    {
        foreach (var planet in hitPlanets)
        {
            if (!previouslyHitPlanets.Contains(planet))
            {
                planet.HandleLightBeamHit();
            }
        }

        foreach (var planet in previouslyHitPlanets)
        {
            if (!hitPlanets.Contains(planet))
            {
                planet.HandleLightBeamLost();
            }
        }

        
        // The current list becomes the previous one and is emptied for the next cast.
        previouslyHitPlanets.Clear();
        previouslyHitPlanets.AddRange(hitPlanets);
        hitPlanets.Clear();
    }

    private void OnDrawGizmosSelected()
    {
        // This runs the full cast, so drawing gizmos also fires receiver enter and exit calls and
        // adds to hitPlanets.
        var points = CalculateBeamPoints();
        
        Gizmos.color = beamColor;
        for (int i = 0; i < points.Count - 1; i++)
        {
            Gizmos.DrawLine(points[i], points[i + 1]);
        }
    }
}
