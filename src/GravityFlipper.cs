/*
 * Moves a rigidbody object to the opposite surface when its gravity flips. It casts rays from
 * sample points on its bounds and slides the transform toward the nearest hit. Once landed, it
 * pushes itself against that surface with its own force and carries along any movement of that
 * surface. Each enabled instance sits in a static list, so TriggerAll flips them all.
 * TriggerGravity starts FlipGravity, which on landing starts ParentLogic. ParentLogic starts a new
 * flip when the object has lost contact with its surface for four frames.
 */
using System.Collections;

using System.Collections.Generic;
using UnityEngine;

using NaughtyAttributes;

/// <summary>
/// Landing result. landPosition offsets the hit by the sample point's offset from the pivot, so that
/// point meets the surface. Example: zero bound.center, point 0.5 above, hit at y 10 gives y 9.5.
/// </summary>
struct GravityFlipperLocation
{
    public Vector3 landPosition
    {
        get
        {
            return landHit - extentPos;
        }
    }


    public Vector3 landHit;
    public Vector3 extentPos;
    public RaycastHit raycastHit;
    public int pointsIndex;


}

public class GravityFlipper : MonoBehaviour
{
    /// <summary>
    /// Before a flip, this names the direction of travel. After landing it is toggled, so it then
    /// names the direction of the next flip, and the force pushes the other way, toward the surface
    /// just reached.
    /// </summary>
    [SerializeField]
    private bool goingUp = true;

    [SerializeField]
    private float speed = 10;

    [SerializeField]
    private Bounds bound;

    private Vector3 center { get { return transform.position + bound.center; } }

    private Vector3[] points;

    private Rigidbody rbd;

    private bool hasGravity;

    private IEnumerator logic;

    private Transform fakeParent;

    private Collider colliderParent;

    private Bounds colBounds;

    private bool checkingParent;

    /// <summary>
    /// Holds enabled instances only; OnEnable and OnDisable keep the list in step.
    /// </summary>
    private static List<GravityFlipper> instances = new List<GravityFlipper>();

    private void OnEnable()
    {
        instances.Add(this);
    }

    private void OnDisable()
    {
        instances.Remove(this);
    }

    private void Start()
    {
        // Built-in gravity is switched off because FixedUpdate applies its own. Without a
        // Rigidbody, flips still move the transform, but no force is applied.
        if (rbd = GetComponent<Rigidbody>())
        {
            rbd.useGravity = false;
        }

        hasGravity = true;
        // On the first call logic is null, so goingUp is not toggled and the object starts moving
        // in its configured direction.
        TriggerGravity();
    }

    [Button("Trigger all", EButtonEnableMode.Playmode)]
    public void TriggerAll()
    {
        // Walking backwards lets destroyed entries be removed without skipping the next one.
        for (int i = instances.Count - 1; i >= 0; i--)
        {

            if(instances[i] != null)
            {
                instances[i].TriggerGravity();
            }
            else
            {
                instances.RemoveAt(i);
            }
        }
    }

    private void FixedUpdate()
    {

        if (rbd == null)
        {
            return;
        }

        if (hasGravity == true)
        {
            // With ForceMode.Force, acceleration is force divided by mass, so a squared mass gives
            // acceleration of gravity times mass. Mass 2 produces twice normal gravity.
            rbd.AddForce(Physics.gravity * (goingUp ? 1 : -1) * (rbd.mass * rbd.mass));
        }
    }

    public void TriggerGravity()
    {
        // A flip already in flight is reversed: goingUp is toggled back before the new flip
        // starts, so the object heads the other way.
        if (logic != null)
        {
            goingUp = !goingUp;
            StopCoroutine(logic);
        }
        // Clearing this ends any running ParentLogic loop; FlipGravity also clears fakeParent
        // right away, and the loop checks that when it resumes.
        checkingParent = false;
        logic = FlipGravity();
        StartCoroutine(logic);
    }

    private IEnumerator FlipGravity()
    {
        fakeParent = null;
        hasGravity = false;

        GravityFlipperLocation location = FindLandSpot();

        // The object moves by transform at a fixed speed and stops within 0.125 units, then snaps
        // to the exact spot.
        while (Vector3.Distance(location.landPosition, transform.position) > 0.125f)
        {
            transform.position = Vector3.MoveTowards(transform.position, location.landPosition, speed * Time.deltaTime);

            // This re-casts from the sample point stored at search time; if that ray now hits
            // something else, not this object, the landing spot is searched again.
            if(location.raycastHit.transform != CalculateLandPos(points[location.pointsIndex]).transform && location.raycastHit.transform != this.transform)
            {
                location = FindLandSpot();
            }

            yield return null;
        }

        goingUp = !goingUp;

        transform.position = location.landPosition;
        fakeParent = location.raycastHit.transform;
        colliderParent = fakeParent != null ? location.raycastHit.collider : null;
        logic = null;
        hasGravity = true;

        // The guard stops a second ParentLogic from starting while one is still running.
        if(checkingParent == false && fakeParent != null)
        {
            StartCoroutine(ParentLogic());
        }
    }

    private IEnumerator ParentLogic()
    {
        if(fakeParent != null)
        {
            checkingParent = true;
            Vector3 lastFramePos = fakeParent.position;
            int counter = 0;
            Vector3 difference = Vector3.zero;

            while (checkingParent)
            {
                Bounds bColl = GetComponent<Collider>().bounds;
                // The collider bounds grow by 0.075 on each axis, so resting contact still counts
                // as intersecting the surface's bounds.
                colBounds = new Bounds(bColl.center, new Vector3(bColl.size.x + 0.075f, bColl.size.y + 0.075f, bColl.size.z + 0.075f));

                yield return null;
                if(fakeParent != null)
                {
                    difference = fakeParent.position - lastFramePos;
                    // The object is moved by the surface's movement since the last frame, so it
                    // rides along with moving platforms.
                    transform.position += difference;
                    lastFramePos = fakeParent.position;
                    if(colBounds.Intersects(colliderParent.bounds) == false)
                    {
                        counter++;
                        // Contact has to be lost for four frames in a row before anything happens,
                        // so single-frame gaps are ignored. The toggle makes the new flip cast in
                        // the direction the object was being pushed.
                        if(counter >= 4)
                        {
                            goingUp = !goingUp;
                            checkingParent = false;
                            TriggerGravity();
                        }
                    }
                    else
                    {
                        counter = 0;
                    }
                }
                else
                {
                    checkingParent = false;
                }
            }


        }
    }

    private GravityFlipperLocation FindLandSpot()
    {
        Vector3 ret = transform.position;
        float distanceMin = 9999999;
        int indexMin = 0;
        RaycastHit minRayHit = new RaycastHit();

        // The sample points are rebuilt for the current position and direction before the rays are
        // cast.
        UpdatePoints(bound);

        for (int i = 0; i < points.Length; i++)
        {
            RaycastHit hit = CalculateLandPos(points[i]);
            // The shortest hit wins; misses report distance 9999, so any real hit beats them.
            if (hit.distance < distanceMin)
            {
                distanceMin = hit.distance;
                ret = hit.point;
                indexMin = i;
                minRayHit = hit;
            }
        }

        return new GravityFlipperLocation { landHit = ret, extentPos = GetExtentPos(points[indexMin]) + bound.center, pointsIndex = indexMin, raycastHit = minRayHit };
    }

    private RaycastHit CalculateLandPos(Vector3 pos)
    {
        RaycastHit hit;
        // The mask drops the IgnoreMainCam and Player layers, and the inversion then allows every
        // other layer.
        int layerMask = 1 << LayerMask.NameToLayer("IgnoreMainCam") | 1 << LayerMask.NameToLayer("Player");
        layerMask = ~layerMask;

        Vector3 directionToGo = goingUp ? Vector3.up : Vector3.down;

        if (Physics.Raycast(pos, directionToGo, out hit, Mathf.Infinity, layerMask) == false || hit.collider.gameObject == gameObject)
        {
            hit.point = this.transform.position + (directionToGo * 999);
            hit.distance = 9999;
        }

        return hit;
    }

    private void UpdatePoints(Bounds bounds)
    {
        Vector3 pos = transform.position + bounds.center;
        // Samples sit at half the extents, so they are the centre top and bottom plus the corners
        // of a box half the bound's size.
        Vector3 extents = new Vector3(bounds.extents.x * 0.5f, bounds.extents.y * 0.5f, bounds.extents.z * 0.5f);
        Vector3[] ret = new[]
        {
            pos + new Vector3(0, extents.y, 0), // Up
            pos + new Vector3(0, -extents.y, 0), // Down
            pos + new Vector3(extents.x, extents.y, extents.z), // TopRight
            pos + new Vector3(extents.x, extents.y, -extents.z), // TopLeft
            pos + new Vector3(extents.x, -extents.y, extents.z), // BottomRight
            pos + new Vector3(extents.x, -extents.y, -extents.z), // BottomLeft
            pos + new Vector3(-extents.x, extents.y, extents.z), // TopRightInv
            pos + new Vector3(-extents.x, extents.y, -extents.z), // TopLeftInv
            pos + new Vector3(-extents.x, -extents.y, extents.z), // BottomRightInv
            pos + new Vector3(-extents.x, -extents.y, -extents.z), // BottomLeftInv
        };

        List<Vector3> finalPoints = new List<Vector3>();

        for (int i = 0; i < ret.Length; i++)
        {
            // Only points on the side facing the travel direction are kept. With extents (1,2,1)
            // going up, those are Up and the four top corners, five in all. A zero Y extent keeps
            // none, which leaves points empty.
            if ((goingUp && GetExtentPos(ret[i]).y > 0) || (goingUp == false && GetExtentPos(ret[i]).y < 0))
            {
                finalPoints.Add(ret[i]);
            }
        }

        points = finalPoints.ToArray();

    }

    private Vector3 GetExtentPos(Vector3 posWithExtents)
    {
        // This gives the offset from the bound's centre; FindLandSpot adds bound.center back,
        // which yields the offset from transform.position.
        return posWithExtents - center;
    }

    private void OnDrawGizmosSelected()
    {
        List<RaycastHit> hits = new List<RaycastHit>();
        int indexMin = 0;
        float distanceMin = 9999999;

        Vector3 pos = transform.position + bound.center;

        Gizmos.color = Color.magenta;

        // Passing extents as the size draws a box half the bound, so its corners match the sampled
        // corners.
        Gizmos.DrawWireCube(pos, bound.extents);

        if(checkingParent)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawCube(colBounds.center, colBounds.size);
        }

        UpdatePoints(bound);

        Gizmos.color = Color.yellow;
        for (int i = 0; i < points.Length; i++)
        {
            RaycastHit hit = CalculateLandPos(points[i]);
            hits.Add(hit);

            // Corner samples, off the centre X, are not drawn when their ray misses; the centre Up
            // and Down rays are always drawn.
            if ((points[i].x != center.x) && hit.distance >= 999)
            {
                continue;
            }

            Gizmos.DrawLine(points[i], hit.point);

            Gizmos.DrawCube(points[i], Vector3.one * 0.05f);

            if (hit.distance < distanceMin)
            {
                indexMin = i;
                distanceMin = hit.distance;
            }
        }

        for (int i = 0; i < hits.Count; i++)
        {
            if (i == indexMin)
            {
                continue;
            }

            if (points[i].x != center.x)
            {
                if(hits[i].distance >= 999)
                {
                    continue;
                }
            }

            Gizmos.color = Color.red;

            Gizmos.DrawCube(hits[i].point, Vector3.one * 0.125f);
        }

        Gizmos.color = Color.green;
        // The nearest hit is shown in green, the others in red.
        Gizmos.DrawCube(hits[indexMin].point, Vector3.one * 0.25f);
    }


}
