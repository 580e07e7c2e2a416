using System.Collections.Generic;
using UnityEngine;

public class ButcheryRotateController : MonoBehaviour
{
    public bool isActive = true;
    public List<Transform> pointList;
    public List<ButcheryBody> butcheryBodies;

    [SerializeField] AudioClip rotatesound;
    Animator anim;
    [SerializeField] bool DoYouWantToSmokeAFivePoundBluntOrNot;

    public float progress;
    void Start()
    {
        anim = GetComponent<Animator>();

        // When set in the inspector, fires the animation trigger once on start.
        if (DoYouWantToSmokeAFivePoundBluntOrNot)
        {
            TriggerAnim();

        }
    }

    // Update is called once per frame
    void Update()
    {
        // Bodies follow progress only while active; otherwise they keep their last position.
        if (isActive)
        {
            foreach (var item in butcheryBodies)
            {
                item.UpdatePosition(progress);
            }
        }
    }

    public void TriggerAnim()
    {
        anim.SetTrigger("trigger");
    }

    /// <summary>
    /// Needs at least one point. The path runs from the first point to the last and is not closed:
    /// t just under 1 sits near the last point, and 1 wraps to the first.
    /// </summary>
    public Vector3 GetPosition(float t)
    {
        t %= 1f;  // progress is clamped to the range [0, 1], allowing looping behavior
        if (t < 0) t += 1;

        // e.g. 5 points and t 0.3 give segment 1.2, which is between points 1 and 2 at 0.2.
        float segment = t * (pointList.Count - 1);  // scale progress to segment space

        int i = Mathf.FloorToInt(segment);  // previous point index
        int i2 = Mathf.CeilToInt(segment);  // next point index

        i %= pointList.Count;  // modulus used to allow for looping behavior
        i2 %= pointList.Count;

        float subT = segment - i;  // progress between the two points

        Vector3 a = pointList[i].position;  // position vectors of the two points
        Vector3 b = pointList[i2].position;

        return Vector3.Lerp(a, b, subT);  // interpolate and return
    }
}
