/*
 * Drives a stretchy visual that trails behind this object on a spring. Each frame the object's
 * velocity is estimated from its position change. A spring point is then pulled toward the object
 * and moved by its own velocity. A parent transform is oriented and scaled along the gap between
 * them, while a bounce flag coloring the gizmo tracks overshoot after the object slows.
 */
using UnityEngine;

public class HookesLawTest : MonoBehaviour
{
    Vector3 originLastPosition;

    Vector3 originFakeVel, originLastFakeVel;

    Vector3 springPosition;
    Vector3 springFakeVel;

    Vector3 LastHighVelocity;

    bool shouldBounce;
    bool shouldCheckForBounce;


    [SerializeField] float minVel = 0.05f;

    [SerializeField] float springConstant = 1f;
    [SerializeField] float springDrag = 0.05f;


    [SerializeField] GameObject child;
    [SerializeField] GameObject parent;

    private void Start()
    {
        originLastPosition = transform.position;
        springPosition = originLastPosition;
    }

    private void Update()
    {
        EstimateOriginVelocity();
        EstimateSpringVelocity(transform.position, springPosition);

        springPosition += springFakeVel * Time.deltaTime;

        if(originFakeVel.magnitude < minVel)
        {
            // On the first slow frame, saves the velocity from the frame before, while the object
            // was still moving, as the reference direction.
            if (!shouldCheckForBounce)
            {
                shouldCheckForBounce = true;
                LastHighVelocity = originLastFakeVel;
            }
            else
            {
                // On later slow frames the flag is set when the spring sits ahead of the object
                // along that saved direction, meaning it has carried past; moving fast again
                // clears both flags.
                if(Vector3.Dot((springPosition - transform.position).normalized, LastHighVelocity.normalized) > 0)
                {
                    shouldBounce = true;
                }
                else
                {
                    shouldBounce = false;
                }
            }
        }
        else
        {
            shouldCheckForBounce = false;
            shouldBounce = false;
        }

        stretch();
    }

    public void EstimateOriginVelocity()
    {
        originLastFakeVel = originFakeVel;

        Vector3 displacement = transform.position - originLastPosition;
        // Velocity is displacement over frame time, so it depends on a non-zero frame duration.
        originFakeVel = displacement/Time.deltaTime;

        originLastPosition = transform.position;
    }

    private void stretch()
    {
        // Places the parent halfway along the gap, pulled back half a unit; a 3-unit gap puts it
        // 1.5 - 0.5 = 1 unit out.
        parent.transform.localPosition = (springPosition - transform.position) / 2 - (springPosition - transform.position).normalized / 2;
        Debug.Log(springPosition - transform.position);
        parent.transform.forward = (springPosition - transform.position).normalized;
        child.transform.rotation = transform.rotation;
        // Clamped to 0.3..10 so the scale stays bounded. A gap of 2 gives a scale of (0.5, 0.5,
        // 2), and any gap under 0.3 is treated as 0.3.
        float stretch = Mathf.Clamp((springPosition - transform.position).magnitude, 0.3f, 10f);
        parent.transform.localScale = new Vector3(1 / stretch, 1 / stretch, stretch);
    }

    public void EstimateSpringVelocity(Vector3 target, Vector3 currentPos)
    {
        //Return to True Positive (Using Hookes Law)
        Vector3 dif = target - currentPos;
        // The pull grows linearly with the gap, so the spring point accelerates harder the farther
        // it lags.
        springFakeVel += dif * springConstant;

        //Help deaden overpull
        if (dif.magnitude < 1)
        {
            // Within one unit it pushes back against the pull, strongest near zero gap. At a gap
            // of 0.5 with a constant of 1, the extra push is 2.5 * 2 = 5 against the direction to
            // the object.
            springFakeVel += dif.normalized*Mathf.Lerp(5, 0, dif.magnitude) * springConstant * 2 * -1;
        }


        //Dissolve Spring Pull
        Vector3 drag = -springDrag * springFakeVel;

        // Drag removes a fixed fraction of velocity each frame, 5% with the default. The following
        // line then blends in a tenth of the velocity component along the gap.
        springFakeVel += drag;

        //Make note of directional error
        springFakeVel = Vector3.Project(springFakeVel, dif.normalized) * 0.1f + springFakeVel * 0.9f;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, 0.1f);

        if (shouldBounce)
        {
            Gizmos.color = Color.green;
        }
        else
        {
            Gizmos.color = Color.red;
        }
        Gizmos.DrawSphere(springPosition, 0.1f);
    }
}
