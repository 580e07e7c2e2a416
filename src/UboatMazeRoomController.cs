/*
 * Runs a maze room whose corridors each carry a relative teleport. One corridor at a time is
 * correct, and its teleport targets correctTransform. Every other corridor targets
 * incorrectTransform. Start resets every corridor, optionally picks a correct one, then gives each
 * corridor a cable object. SetCorrect can be called again later to pick anew: it reverts the
 * previous pick and moves a pair of stigmata line objects to the new corridor. Those objects are
 * created once or found among the room's children. It then bends the line's spline to the override
 * transforms and regenerates its mesh.
 */
using NaughtyAttributes;
using System.Linq;
using UnityEngine;
using UnityEngine.Splines;

public class UboatMazeRoomController : MonoBehaviour
{
    [SerializeField] private bool autoActivate = true;

    [SerializeField] private System.Collections.Generic.List<MazeCorridorController> corridors;
    [SerializeField] private Transform correctTransform;
    [SerializeField] private Transform incorrectTransform;

    [SerializeField] private bool forceCorrect = false;
    [ShowIf("forceCorrect"), SerializeField] private int forceCorrectIndex;

    [SerializeField] private GameObject normalCablePrefab;

    [Header("Stigmata line")]
    [SerializeField] private GameObject stigmataLineStart;
    [SerializeField] private GameObject stigmataLineToggleable;
    [SerializeField] private Transform[] stigmataLineOverideTransforms;

    [Header("Optimization")]
    [SerializeField] private bool dontSpawnCables = false;
    /// <summary>
    /// Index into corridors of the corridor now marked correct. It is -1 until SetCorrect first
    /// runs, and both the revert check and the gizmo drawing test for that.
    /// </summary>
    private int currentlyCorrect = -1;

    /// <summary>
    /// updateableLine is the spline line that is moved and reshaped on each SetCorrect. staticLine
    /// is its companion, which stays hidden until SetEnabledCable turns it on.
    /// </summary>
    private GameObject updateableLine;
    private GameObject staticLine;

    private void Start()
    {
        // Every corridor's teleport is pointed at incorrectTransform first, so with autoActivate
        // off no corridor leads to correctTransform until SetCorrect is called.
        SetAllIncorrect();

        if (autoActivate)
        {
            SetCorrect();
        }

        // Runs last, after the correct corridor, if any, has already been chosen.
        InitializeAll();
    }

    /// <summary>
    /// Picks the correct corridor (random or forced) and places the stigmata line at it
    /// </summary>
    /// <param name="skipGeneration">Causes the room to not update the mesh, in case it has been disabled</param>
    public void SetCorrect(bool skipGeneration = false)
    {
        int randomInt;

        if (forceCorrect)
        {
            randomInt = forceCorrectIndex;
        }
        else
        {
            // Random.Range with int arguments excludes the upper bound, so with 4 corridors this
            // yields 0 to 3.
            randomInt = UnityEngine.Random.Range(0, corridors.Count);
        }

        // Reverts the previously correct corridor. On the first call currentlyCorrect is -1, so
        // this is skipped. Picking the same index again reverts it and then marks it correct again
        // straight after.
        if (currentlyCorrect >= 0 && currentlyCorrect < corridors.Count)
        {
            corridors[currentlyCorrect].relativeTeleport.RelativeTeleportTransform = incorrectTransform;
            corridors[currentlyCorrect].SetIncorrect();
        }

        currentlyCorrect = randomInt;
        corridors[randomInt].relativeTeleport.RelativeTeleportTransform = correctTransform;
        corridors[randomInt].SetCorrect();

        // Without both line prefabs the corridor choice still stands, but no line is placed or
        // reshaped.
        if (stigmataLineStart == null || stigmataLineToggleable == null) return;

        if (dontSpawnCables)
        {
            // With dontSpawnCables the line objects must already exist as direct children of this
            // room, named exactly like the prefabs, since transform.Find with a plain name
            // searches only the immediate children.
            if (updateableLine == null)
            {
                Transform _lineStart = transform.Find(stigmataLineStart.name);
                if (_lineStart != null) updateableLine = _lineStart.gameObject;
            }

            if (staticLine == null)
            {
                Transform _lineToggleable = transform.Find(stigmataLineToggleable.name);
                if (_lineToggleable != null) staticLine = _lineToggleable.gameObject;
            }

            if (updateableLine != null)
            {
                updateableLine.transform.position = corridors[randomInt].relativeTeleport.transform.position;
                updateableLine.transform.rotation = transform.rotation;
            }

            if (staticLine != null)
            {
                staticLine.transform.position = corridors[randomInt].relativeTeleport.transform.position;
                staticLine.transform.rotation = transform.rotation;

                // The toggleable line is hidden again each time it is moved here; SetEnabledCable
                // shows it.
                staticLine.SetActive(false);
            }
        }
        else
        {
            if (updateableLine == null)
            {
                // Lines are instantiated only once, as children of this room; later calls take the
                // else branch and just move them.
                updateableLine = Instantiate(stigmataLineStart, corridors[randomInt].relativeTeleport.transform.position, transform.rotation, transform);
                staticLine = Instantiate(stigmataLineToggleable, corridors[randomInt].relativeTeleport.transform.position, transform.rotation, transform);

                updateableLine.transform.position = corridors[randomInt].relativeTeleport.transform.position;
                updateableLine.transform.rotation = transform.rotation;

                staticLine.transform.position = corridors[randomInt].relativeTeleport.transform.position;
                staticLine.transform.rotation = transform.rotation;

                staticLine.SetActive(false);
            }
            else
            {
                // Only positions change here; rotation keeps the value set when the lines were
                // created.
                staticLine.transform.position = corridors[randomInt].relativeTeleport.transform.position;
                updateableLine.transform.position = corridors[randomInt].relativeTeleport.transform.position;
            }
        }

        if (updateableLine != null && updateableLine.TryGetComponent(out SplineContainer _spline))
        {
            for (int i = 0; i < stigmataLineOverideTransforms.Length; i++)
            {
                // Override transforms beyond the spline's knot count are ignored; for example, 5
                // overrides on a 3-knot spline move only knots 0 to 2.
                if (i >= _spline.Spline.Count) break;

                // BezierKnot is a struct, so it is copied out, changed and written back. The world
                // position is converted into the spline container's local space, which knot
                // positions use.
                BezierKnot _knot = _spline.Spline[i];
                _knot.Position = _spline.transform.InverseTransformPoint(stigmataLineOverideTransforms[i].position);
                _spline.Spline[i] = _knot;
            }
        }
    
        // With skipGeneration the knots are still moved, but the mesh is left as it was.
        if (skipGeneration) return;

        // Update mesh
        if (updateableLine != null)
        {        
            // The mesh generator is looked up on the line or any of its children on each call
            // rather than cached.
            SplineModelGenerator _model = updateableLine.GetComponentInChildren<SplineModelGenerator>();
            if (_model != null)
                _model.UpdateMesh();
        }
    }

    private void SetAllIncorrect()
    {
        foreach (MazeCorridorController corridor in corridors)
        {
            corridor.relativeTeleport.RelativeTeleportTransform = incorrectTransform;
        }
    }

    private void InitializeAll()
    {
        for (int i = 0; i < corridors.Count; i++)
        {
            MazeCorridorController corridor = corridors[i];

            if (dontSpawnCables)
            {
                // Pre-placed cables must be direct children of each corridor, carrying the cable
                // prefab's exact name.
                GameObject _cable = corridor.transform.Find(normalCablePrefab.name).gameObject;
                corridor.Initialize(this, _cable);
            }
            else
            {
                // Each spawned cable sits at its corridor's teleport position with this room's
                // rotation, parented to the corridor.
                GameObject cable = Instantiate(normalCablePrefab, corridor.relativeTeleport.transform.position, transform.rotation, corridor.transform);
                corridor.Initialize(this, cable);
            }
        }
    }

    public void SetEnabledCable(bool state)
    {
        staticLine.SetActive(state);
    }

    private void OnDrawGizmosSelected()
    {
        if (stigmataLineOverideTransforms.Length > 0)
        {
            Gizmos.color = Color.yellow;

            for (int i = 0; i < stigmataLineOverideTransforms.Length; i++)
            {
                if (stigmataLineOverideTransforms[i] != null)
                    Gizmos.DrawSphere(stigmataLineOverideTransforms[i].position, 0.125f);
            }
        }

        // Nothing more is drawn until a correct corridor has been chosen.
        if (currentlyCorrect < 0) return;

        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(corridors[currentlyCorrect].transform.position, 0.125f);
        Gizmos.DrawSphere(this.transform.position + Vector3.up * 1.25f, 0.125f);

        // The cyan line joins the correct corridor to a point 1.25 units above the room.
        Gizmos.DrawLine(corridors[currentlyCorrect].transform.position, this.transform.position + Vector3.up * 1.25f);
    }
}
