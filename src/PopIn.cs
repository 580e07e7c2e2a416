/*
 * Scales an object up from zero to its authored scale along an animation curve once entering is
 * set true, after an optional delay. Awake records the scale, hides the object and can lock its
 * Interactable until the animation ends; afterwards the component disables itself.
 */
using UnityEngine;

public class PopIn : MonoBehaviour
{
    public bool useRandomDelayRange;
    public Vector2 delayRange;
    public bool affectInteractable;

    /// <summary>
    /// The curve's output multiplies the recorded scale, so a curve value of 1 gives back the
    /// authored scale.
    /// </summary>
    Vector3 EvaluatedScale => startScale * profile.Evaluate(timer);

    float delay;
    float delayTimer;

    public bool IsDelayed => delayTimer < delay;
    /// <summary>
    /// Exact comparison holds because IncreaseTimer clamps the timer to 1.
    /// </summary>
    public bool IsFinished => timer == 1;



    public bool entering;


    Vector3 startScale;
    float timer;
    public float popInSpeed;
    public AnimationCurve profile;
    private Interactable interactable;

    private void Awake()
    {
        if(affectInteractable)
        {
            interactable = GetComponent<Interactable>();
            interactable.CanInteract = false;
        }

        if (useRandomDelayRange)
        {
            SetRandomDelay();
        }
        SetStartScale();
        HideMe();
    }

    private void SetRandomDelay()
    {
        delay = Random.Range(delayRange.x, delayRange.y);
    }

    public void SetManualDelay(float time)
    {
        delay = time;
    }

    private void HideMe()
    {
        transform.localScale = Vector3.zero;
    }

    private void SetStartScale()
    {
        startScale = transform.localScale;
    }

    private void Update()
    {
        if (entering == false) return;
        HandleDelay();
        if (IsDelayed) return;


        IncreaseTimer();
        SetScale();

        if(IsFinished)
        {
            if (affectInteractable)
            {
                interactable.CanInteract = true;
            }
            enabled = false;
        }

    }

    private void SetScale()
    {
        transform.localScale = EvaluatedScale;
    }

    private void IncreaseTimer()
    {
        // popInSpeed is completions per second: at 2 the timer goes from 0 to 1 in half a second.
        timer += Time.deltaTime*popInSpeed;

        timer = Mathf.Min(timer,1f);
    }

    private void HandleDelay()
    {
        delayTimer += Time.deltaTime;
    }
}
