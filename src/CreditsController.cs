/*
 * Rolls a credits layout upward after a fade from black. The timer starts at minus rollDelay, and
 * Update moves the layout along a curve between measured top and bottom positions. When the timer
 * reaches creditRollTime, onCreditsDone fires once and the component disables itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CreditsController : MonoBehaviour
{
    [SerializeField] private UnityEvent onCreditsDone = new UnityEvent();

    public Image fadeIn;
    public RectTransform creditLayoutRectTransform;
    public VerticalLayoutGroup creditLayoutGroup;
    public float top;
    public float bottom;
    public float yPosDebug;
    public float creditRollTime;
    public float rollDelay;
    public float timer;
    public AnimationCurve profile;
    /// <summary>
    /// Example: a 2000-unit-tall layout gives top -1000 and bottom 1000, so the layout travels from
    /// -680 to 830. Clamp01 keeps the curve output in 0..1, which includes the delay while timer is
    /// negative.
    /// </summary>
    private float YPosition => Mathf.Lerp(top + 320, bottom - 170, Mathf.Clamp01(profile.Evaluate(timer / creditRollTime)));
    public bool Done => timer >= creditRollTime;

    void Awake()
    {
        StartCoroutine(FadeInFromBlack());
    }

    void SetTopAndBottom()
    {
        // The canvas update and layout rebuild come first so that rect.height reflects the
        // laid-out credits. The height is then split into a range centred on zero.
        Canvas.ForceUpdateCanvases();
        LayoutRebuilder.ForceRebuildLayoutImmediate(creditLayoutRectTransform);
        bottom = creditLayoutRectTransform.rect.height;
        Debug.Log(creditLayoutRectTransform.rect.height);
        top = -bottom / 2;
        bottom = bottom / 2;
    }

    /// <summary>
    /// The fadeIn image starts black and clears over rollDelay, while the roll waits.
    /// </summary>
    private System.Collections.IEnumerator FadeInFromBlack()
    {
        for (float t = 0f; t < rollDelay; t += Time.deltaTime)
        {
            fadeIn.color = new Color(0f, 0f, 0f, 1f - t / rollDelay);
            yield return null;
        }
        fadeIn.color = Color.clear;
    }

    System.Collections.IEnumerator Start()
    {
        // Start runs before the first Update, so the roll always begins rollDelay seconds late.
        // Three frames pass before the layout is measured; until then top and bottom keep their
        // inspector values.
        SetTimerToDelay();
        yield return null;
        yield return null;
        yield return null;
        SetTopAndBottom();
    }

    private void SetTimerToDelay()
    {
        timer = -rollDelay;
    }

    void Update()
    {
        yPosDebug = YPosition;
        ProgressTimer();
        creditLayoutRectTransform.localPosition = Vector3.up * (YPosition);

        if (Done)
        {
            var action = onCreditsDone;
            action?.Invoke_Safe();
            // Disabling the component stops Update, so onCreditsDone fires only once.
            enabled = false;
        }
    }

    private void ProgressTimer()
    {
        timer += Time.deltaTime;
    }
}
