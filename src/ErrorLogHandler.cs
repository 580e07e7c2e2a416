/*
 * Keeps on-screen error texts in two lists. Active messages ease into a vertical stack. Expired
 * ones move to the leaving list, slide left and are destroyed three seconds later. All timing runs
 * on the handler's own clock advanced by unscaled delta time, so messages still move and expire
 * while Time.timeScale is 0.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ErrorMessage
{
    public TextMeshProUGUI textobj;
    public float TimeToLeave;
    /// <summary>
    /// Zero means unset; Update stamps it with timer + 3 on the first frame the message is leaving.
    /// </summary>
    public float TimeToDestroy = 0;
    public bool IsLeaving(float currentTime)
    {
        return TimeToLeave <= currentTime;
    }
}
public class ErrorLogHandler : MonoBehaviour
{
    List<ErrorMessage> errorTexts = new List<ErrorMessage>();
    List<ErrorMessage> errorTextsLeaving = new List<ErrorMessage>();
    static ErrorLogHandler _instance;
    /// <summary>
    /// Lazily creates a GameObject carrying the handler on first access, or again after the
    /// previous one was destroyed.
    /// </summary>
    public static ErrorLogHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject newHandler = new GameObject("ErrorLogHandler");
                _instance = newHandler.AddComponent<ErrorLogHandler>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Update keeps running until timer reaches this value, which is set to ten seconds past each
    /// destruction.
    /// </summary>
    float lastLeave;
    float timer;
    public void AddErrorText(TextMeshProUGUI errorText)
    {
        // A negative right margin of 300 lets the text run that far past the right edge of its
        // rect before wrapping.
        errorText.margin = new Vector4(0, 0, -300, 0);
        ErrorMessage message = new ErrorMessage();
        message.textobj = errorText;
        // The deadline is on the handler's timer: with duration 10 and timer 42, the message
        // starts leaving at 52.
        message.TimeToLeave = timer + ErrorLog.duration;
        errorTexts.Add(message);
    }
    public void ClearAllErrors()
    {
        for (int i = errorTexts.Count - 1; i >= 0; i--)
        {
            Destroy(errorTexts[i].textobj.gameObject);

        }
        for (int i = errorTextsLeaving.Count - 1; i >= 0; i--)
        {
            Destroy(errorTextsLeaving[i].textobj.gameObject);

        }

        errorTexts.Clear();
        errorTextsLeaving.Clear();
    }
    void RemoveHandler()
    {
        for (int i = errorTexts.Count - 1; i >= 0; i--)
        {

            Destroy(errorTexts[i].textobj.gameObject);
            errorTexts.Remove(errorTexts[i]);

        }
        for (int i = errorTextsLeaving.Count - 1; i >= 0; i--)
        {
            Destroy(errorTextsLeaving[i].textobj.gameObject);
            errorTexts.Remove(errorTextsLeaving[i]);
        }

        Debug.Log("Removed ErrorLogHandler");
        Destroy(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // When nothing is shown and the lastLeave window has passed, it returns early without
        // advancing timer.
        if (errorTexts.Count <= 0 && errorTextsLeaving.Count <= 0 && timer >= lastLeave)
            return;

        timer += Time.unscaledDeltaTime;

        for (int i = 0; i < errorTexts.Count; i++)
        {
            if (!errorTexts[i].IsLeaving(timer))
            {
                RectTransform textpos = errorTexts[i].textobj.GetComponent<RectTransform>();
                // Index 0 is the oldest. With three messages and verticalOffset -25 they target y
                // = -50, -25 and 0, so the newest sits at the top.
                Vector2 pos = new Vector2(10, (errorTexts.Count - 1 - i) * ErrorLog.verticalOffset);

                // Lerping by unscaledDeltaTime * 2 each frame eases the text toward its slot
                // instead of snapping it there.
                textpos.anchoredPosition = Vector2.Lerp(textpos.anchoredPosition, pos, Time.unscaledDeltaTime * 2f);
                continue;
            }
        }

        // Walks backward so that Remove does not shift entries not yet visited.
        for (int i = errorTexts.Count - 1; i >= 0; i--)
        {
            if (errorTexts[i].IsLeaving(timer))
            {
                errorTextsLeaving.Add(errorTexts[i]);
                errorTexts.Remove(errorTexts[i]);
            }


        }
        for (int i = errorTextsLeaving.Count - 1; i >= 0; i--)
        {
            RectTransform textpos = errorTextsLeaving[i].textobj.GetComponent<RectTransform>();
            Vector2 pos = new Vector2(-500, textpos.anchoredPosition.y);
            textpos.anchoredPosition = Vector2.Lerp(textpos.anchoredPosition, pos, Time.unscaledDeltaTime * 4f);
            if (errorTextsLeaving[i].TimeToDestroy == 0)
                errorTextsLeaving[i].TimeToDestroy = timer + 3;

            if (errorTextsLeaving[i].TimeToDestroy <= timer)
            {
                lastLeave = timer + 10;
                Destroy(errorTextsLeaving[i].textobj.gameObject);
                errorTextsLeaving.RemoveAt(i);
            }


        }


    }
}
