/*
 * Drives poses from where the player stands along a line. While the player is inside this object's
 * trigger, their position is projected onto the segment from pointA to pointB to get a value in
 * 0..1, which the curve then remaps. That value lerps each listed object's local rotation from the
 * rotation cached in Start toward its newRotation angles, and sets every blend shape weight. When
 * the player leaves, updates stop and everything holds its last pose. An editor button creates the
 * two points, and gizmos draw them.
 */
using UnityEngine;
using NaughtyAttributes;
using Unity.Mathematics;

public class RotationByPoints : MonoBehaviour
{
    [System.Serializable] struct RotatingObj
    {
        public GameObject objectToRotate;
        public Vector3 newRotation;

        public RotatingObj(GameObject objectToRotate, Vector3 newRotation)
        {
            this.objectToRotate = objectToRotate;
            this.newRotation = this.objectToRotate.transform.rotation.eulerAngles;
        }
    }
    [InfoBox("This needs a trigger component on the same object to work")]
    [SerializeField] private RotatingObj[] rotatingObjects;

    [SerializeField] private BlendShapeObj[] blendShapes;

    [SerializeField] private AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

    [SerializeField] private Transform pointA;
    [SerializeField] private Transform pointB;

    [SerializeField] private bool drawGizmos = true;

    bool playerInside;

    private Quaternion[] baseRotations;

    void Start()
    {
        //Cache base rotations
        baseRotations = new Quaternion[rotatingObjects.Length];
        // baseRotations is indexed in step with rotatingObjects, so every entry needs an
        // objectToRotate or this loop throws.
        for (int i = 0; i < rotatingObjects.Length; i++)
        {
            baseRotations[i] = rotatingObjects[i].objectToRotate.transform.localRotation;
        }
    }

    private void Update()
    {
        if (PlayerData.instace == null) { return; }

        if (!playerInside) { return; }

        float t = curve.Evaluate(GetProgress(pointA.position, pointB.position, PlayerData.instace.playerTransform.position));

        //Fancy rotation stuffs
        for (int i = 0; i < rotatingObjects.Length; i++)
        {
            //Finding base and target rotations
            Quaternion baseRot = baseRotations[i];
            // The Euler angles are used as a local rotation target, to match the local base
            // rotation they are lerped from.
            Quaternion targetRot = Quaternion.Euler(rotatingObjects[i].newRotation);

            //Lerping rotation
            rotatingObjects[i].objectToRotate.transform.localRotation = Quaternion.Lerp(baseRot, targetRot, t);

        }

        //Fancy blendshape stuffs
        foreach (BlendShapeObj blendShape in blendShapes)
        {
            // Curve output of 0..1 maps to the 0..100 weight range. A curve that leaves 0..1
            // pushes weights outside that range.
            blendShape.SetBlendshapeWeight(t * 100);
        }
    }

    private float GetProgress(Vector3 pointA, Vector3 pointB, Vector3 playerPos)
    {
        Vector3 aPlayerVector = playerPos - pointA;
        Vector3 aBVector = pointB - pointA;

        float magnitudeSq = aBVector.sqrMagnitude;

        // Projects the A-to-player vector onto A-to-B and divides by its squared length. With A at
        // the origin, B at (10,0,0) and the player at (3,2,0), this gives 30 / 100 = 0.3. Players
        // beyond either end clamp to 0 or 1.
        return Mathf.Clamp01(Vector3.Dot(aPlayerVector, aBVector) / magnitudeSq);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerInside = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerInside = false;
        }
    }

    [Button("Setup points", EButtonEnableMode.Editor)]
    void SetUpPoints()
    {
        if (pointA == null)
        {
            pointA = new GameObject("PointA").transform;
            pointA.transform.parent = transform;
            // Places new points 5 world units either side of this object along world X; points
            // that are already assigned are left alone.
            pointA.transform.position = transform.position + Vector3.right * 5;

        }

        if (pointB == null)
        {
            pointB = new GameObject("PointB").transform;
            pointB.transform.parent = transform;
            pointB.transform.position = transform.position - Vector3.right * 5;
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (pointA == null || pointB == null) { return; }

        // With drawGizmos off, the points show only while the object is selected; with it on,
        // OnDrawGizmos draws them all the time.
        if (drawGizmos) { return; }

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(pointA.position, 0.5f);

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(pointB.position, 0.5f);

        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(pointA.position, pointB.position);
    }
    private void OnDrawGizmos()
    {
        if (pointA == null || pointB == null) { return; }

        if (!drawGizmos) { return; }

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(pointA.position, 0.5f);

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(pointB.position, 0.5f);

        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(pointA.position, pointB.position);
    }
}
