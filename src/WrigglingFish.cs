/*
 * Animates a fish that repeatedly hops from its spot, bends through blend shapes, and lands
 * slightly displaced. Start scales the fish once at random and prepares the first hop. Each Update
 * advances a timer by deltaTime times operationalSpeed, and once the timer passes 1,
 * PrepareNewWiggle draws a new height, speed, delay, offset, bend mode and tilt. The timer starts
 * negative by a random delay. ModifyHeight rebuilds the position every frame from the landing
 * spot, and the x/z position at the end of each hop becomes the next landing spot.
 */
using UnityEngine;

public class WrigglingFish : MonoBehaviour
{
    /// <summary>
    /// These values double as blend shape indices 0 and 1 passed straight to SetBlendShapeWeight.
    /// </summary>
    private const int TILT_DOWN = 0;
    private const int TILT_UP   = 1;
    private const int DOUBLE    = 2;
    private int wriggle;

    public float minSize_percentage;
    public AnimationCurve profile;
    public AnimationCurve randomDistribution;
    private float timer;
    public float minDelay;
    public float maxDelay;
    public float rotationAmount;

    private float sizePercentage;
    public float offsetRadius;
    private Vector3 offsetTarget;

    public float minHeight;
    public float maxHeight;
    private float targetHeight;

    public float speed;
    private float operationalSpeed;

    public SkinnedMeshRenderer blendMesh;

    /// <summary>
    /// This moves linearly toward offsetTarget as the timer goes from 0 to 1, and stays at zero
    /// while the timer is negative.
    /// </summary>
    private Vector3 CurrentOffset
    {
        get
        {
            return Vector3.Lerp(Vector3.zero, offsetTarget, Mathf.Clamp01(timer));
        }
    }
    private Vector3 startPositon;
    private Vector3 landingPosition;

    private float HeightProfile01
    {
        get
        {
            return Mathf.Clamp01(profile.Evaluate(timer));
        }
    }

    /// <summary>
    /// A double wriggle splits the hop into halves. For example, timer 0.25 evaluates the profile
    /// at 0.5 here, and timer 0.75 also evaluates it at 0.5 in the Down variant.
    /// </summary>
    private float HeightProfile01_Double_Up
    {
        get
        {
            return Mathf.Clamp01(profile.Evaluate(timer * 2));
        }
    }

    private float HeightProfile01_Double_Down
    {
        get
        {
            return Mathf.Clamp01(profile.Evaluate((timer - 0.5f) * 2));
        }
    }

    private float Height
    {
        get
        {
            return HeightProfile01 * targetHeight;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        startPositon = transform.localPosition;
        landingPosition = startPositon;
        SetRandomSize();
        PrepareNewWiggle();
    }

    private void SetRandomSize()
    {
        // For example, with a minimum of 0.6 and Random.value 0.5, the fish is scaled to 0.8 of
        // its existing localScale.
        sizePercentage = Mathf.Lerp(minSize_percentage, 1, Random.value);
        transform.localScale *= sizePercentage;
    }

    private void PrepareNewWiggle()
    {
        // SetNewHeight must run first, because the speed and offset steps both use targetHeight.
        SetNewHeight();
        ResetBlendShapes();
        SetOperationalSpeed();
        SetTimer();
        landingPosition = transform.localPosition;
        landingPosition.y = startPositon.y;
        SetOffsetTarget();
        SetWriggleDirection();
        Rotate();
    }

    private void SetOffsetTarget()
    {
        // For example, with size 0.8, height ratio 0.5 and offsetRadius 1, the landing shift is
        // 0.4 in a random horizontal direction.
        Vector2 offset = Random.insideUnitCircle.normalized * sizePercentage;
        offset *= targetHeight / maxHeight;
        offsetTarget = new Vector3(offset.x, 0, offset.y) * offsetRadius;
    }

    private void ResetBlendShapes()
    {
        blendMesh.SetBlendShapeWeight(1, 0);
        blendMesh.SetBlendShapeWeight(0, 0);
    }

    private void SetWriggleDirection()
    {
        float rand = Random.value;
        // A roll of 0.15 or less gives DOUBLE, a roll above 0.15 up to 0.5 gives TILT_UP, and a
        // roll above 0.5 gives TILT_DOWN, so the odds are 15, 35 and 50 percent.
        wriggle = rand > 0.5f ? TILT_DOWN : TILT_UP;

        if (rand <= 0.15f)
        {
            wriggle = DOUBLE;
        }
    }

    private void Rotate()
    {
        // The tilt adds up to ±rotationAmount degrees about local x and accumulates across hops.
        transform.Rotate(Vector3.right, Mathf.Lerp(-1f, 1f, Random.value) * rotationAmount);
    }

    private void SetOperationalSpeed()
    {
        operationalSpeed = speed;
        // For example, speed 1 with a height ratio of 0.5 gives 2, and the halfway lerp gives 1.5,
        // so lower hops run faster.
        operationalSpeed /= targetHeight / maxHeight;
        operationalSpeed = Mathf.Lerp(speed, operationalSpeed, 0.5f);
        
    }

    void Update()
    {
        timer += Time.deltaTime * operationalSpeed;

        // The reset happens before the wriggle and height updates, so this frame already uses the
        // new hop's values.
        if(timer > 1)
        {
            PrepareNewWiggle();
        }

        PerformWriggle();
        ModifyHeight();
    }

    void ModifyHeight()
    {
        transform.localPosition = landingPosition;
        transform.localPosition += Vector3.up * Height;
        transform.localPosition += CurrentOffset;
    }

    private void PerformWriggle()
    {
        if(wriggle != DOUBLE)
        {
            blendMesh.SetBlendShapeWeight(wriggle, HeightProfile01 * 100);
            return;
        }

        float val1 = 0;
        float val2 = 0;

        // At exactly 0.5 neither branch runs, so both weights are zero for that frame.
        if (timer < 0.5f)
        {
            val1 = HeightProfile01_Double_Up;
            val2 = 0;
        }
        if(timer > 0.5f)
        {
            val2 = HeightProfile01_Double_Down;
            val1 = 0;
        }

        val1 *= 100;
        val2 *= 100;

        blendMesh.SetBlendShapeWeight(1, val1);
        blendMesh.SetBlendShapeWeight(0, val2);
    }

    private void SetTimer()
    {
        timer = 0;
        // For example, a delay of 1.25 takes 1.25 / operationalSpeed seconds before the timer
        // reaches 0 and the hop starts.
        timer -= Mathf.Lerp(minDelay, maxDelay, randomDistribution.Evaluate(Random.value));
    }
    private void SetNewHeight()
    {
        // The upper bound shrinks with the fish's size, and randomDistribution shapes how the draw
        // falls between the bounds.
        targetHeight = Mathf.Lerp(minHeight, maxHeight * sizePercentage, randomDistribution.Evaluate(Random.value));
    }
}
