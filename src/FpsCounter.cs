/*
 * Shows the latest frame's rate and an average over the last sixty frames in two labels,
 * refreshing both every updateTime seconds of scaled time.
 */
using TMPro;
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI fpsObj;
    [SerializeField] private TextMeshProUGUI avrageObj;
    [SerializeField] private float updateTime = 2f;
    private int fps;
    private float timer;

    // Buffer za prosek
    private const int bufferSize = 60; // promeni prema želji
    private float[] fpsBuffer;
    private int bufferIndex = 0;

    void Start()
    {
        fpsBuffer = new float[bufferSize];
    }

    void Update()
    {
        // Truncated instantaneous rate from real frame time: 0.016 s gives 62.5 and shows 62.
        fps = (int)(1f / Time.unscaledDeltaTime);
        // Scaled time, so at a time scale of 10 the labels refresh every 0.2 real seconds and at 0
        // they stop.
        timer += Time.deltaTime;

        fpsBuffer[bufferIndex] = fps;
        bufferIndex = (bufferIndex + 1) % bufferSize;
        if (timer >= updateTime)
        {
            fpsObj.text = "<align=justified>FPS: " + fps + "</align>";

            // računaj prosek
            float averageFPS = 0;
            foreach (float f in fpsBuffer) averageFPS += f;
            // Divides by the full buffer size, so slots not yet written count as zero.
            averageFPS /= bufferSize;
            avrageObj.text = "<align=justified>Average FPS: " + Mathf.RoundToInt(averageFPS) + "</align>";

            timer -= updateTime;
        }
    }
}
