/*
 * Fades an Image's alpha from startAlpha to targetAlpha over time seconds after a delay. It starts
 * from Awake when activateOnAwake is set, or when Activate is called.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

public class LerpImageAlpha : MonoBehaviour
{
    [ShowNonSerializedField] private bool isActive = false;
    [SerializeField] bool activateOnAwake = true;

    Image img;
    Color color;

    [SerializeField] private float startAlpha = 0f;
    [SerializeField] private float targetAlpha;
    [SerializeField] private float time;
    [SerializeField] private float delay;

    private float timer = 0f;
    public void Activate()
    {
        img = GetComponent<Image>();
        if (img == null)
        {
            Debug.LogError("No image component attached to " + this.name);
            this.enabled = false;
            return;
        }
        // A negative start counts down the delay in real seconds before the fade proper begins.
        timer = -delay;
        color = img.color;
        color.a = startAlpha;
        img.color = color;
        isActive = true;
    }
    private void Awake()
    {
        if(activateOnAwake)
         Activate();
    }

    private void Update()
    {
        if (!isActive) return;
        // During the delay, timer rises by seconds; after that, it rises by a fraction of time.
        // With delay 0.5 and time 2, the fade begins at 0.5 s and ends at 2.5 s.
        timer += timer < 0 ? Time.deltaTime : Time.deltaTime / time;
        // While timer is negative, Lerp clamps to startAlpha, so the image holds that alpha
        // through the delay.
        color.a = Mathf.Lerp(startAlpha, targetAlpha, timer);
        img.color = color;
        // Lerp clamps above 1 as well, so alpha rests at targetAlpha when updates stop.
        if(timer > 1)
        {
            isActive = false;
        }
    }
}
