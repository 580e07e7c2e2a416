using TMPro;
using UnityEngine;

/// <summary>
/// Fades the TextMeshProUGUI alpha from startAlpha to targetAlpha over time seconds, after waiting
/// delay seconds.
/// </summary>
public class FadeInText : MonoBehaviour
{
    [NaughtyAttributes.ShowNonSerializedField]
    bool isfading;
    [SerializeField]
    bool activateOnAwake;

    // The text component to fade
    TextMeshProUGUI textField;

    Color color;

    // Set these in the Unity Inspector
    [Range(0, 1)]
    [SerializeField]
    float targetAlpha; // Target opacity (0 = fully transparent, 1 = fully opaque)
    [Range(0, 1)]
    [SerializeField]
    float startAlpha;
    [SerializeField]
    float time;
    [SerializeField]
    float delay;

    float timer;

    void Awake()
    {
        if (activateOnAwake)
        {
            Activate();
        }
    }

    public void Activate()
    {
        // Initialize the text and color
        textField = GetComponent<TextMeshProUGUI>();

        // Check if the text component is null
        if (textField == null)
        {
            Debug.LogError(this.name + " did not have a textmeshpro component");
            this.enabled = false;
            return;
        }

        color = textField.color;

        // Set the initial alpha
        textField.color = new Color(color.r, color.g, color.b, startAlpha);

        // The timer starts at minus |delay|, so a negative Inspector delay still waits. While
        // below zero it counts plain seconds.
        timer = 0;
        // put this after resetting the timer 

        timer -= Mathf.Abs(delay);

        isfading = true;
    }
    public void SetAlphaTarget(float target)
    {
        // Uses the last applied alpha as the new start. A zero timer means no delay applies.
        startAlpha = color.a;
        targetAlpha = target;
        timer = 0;
        // Without Activate there is no text to fade.
        isfading = textField != null;
    }
    public void SetAlpha(float startValue, float endValue)
    {
        startAlpha = startValue;
        targetAlpha = endValue;
        timer = 0;
        // Without Activate there is no text to fade.
        isfading = textField != null;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isfading)
        {
            return;
        }

        // At zero or above, the timer advances by deltaTime/time. With delay 2 and time 4, the
        // fade runs from 2 s to 6 s.
        timer += timer < 0 ? Time.deltaTime : Time.deltaTime / time;

        // Lerp clamps t to 0..1, so startAlpha holds during the delay and the last step lands
        // exactly on targetAlpha.
        color.a = Mathf.Lerp(startAlpha, targetAlpha, timer);

        // Apply the changes to the text alpha

        textField.color = color;

        if (timer > 1)
        {
            isfading = false;
        }
    }
}
