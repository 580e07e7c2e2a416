/*
 * Tints a set of UI RawImages toward the average color of a RenderTexture. About five times a
 * second, Update copies the capture into a temporary Texture2D, samples a 9 by 9 grid of its
 * pixels and averages them. Every frame, each image's color eases toward that average. A static
 * list of instances lets EnableAll and DisableAll switch every recolorer at once. A disabled
 * instance, or one with no capture, samples plain gray instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class AmbientSpriteRecoloring : MonoBehaviour
{
    [SerializeField] public List<RawImage> images;
    public RenderTexture screenCapture;
    public float percentage = 0.5f;
    public float adjustmentSpeed = 0.25f;
    Texture2D texture;

    bool disabled = false;
    public bool debug = false;
    public List<Color> DebugColorList;

    static public List<AmbientSpriteRecoloring> recolorers = new List<AmbientSpriteRecoloring>();

    private void Awake()
    {
        recolorers.Add(this);
    }
    private void OnEnable()
    {
        recolorers.Add(this);
    }
    private void OnDisable()
    {
        recolorers.Remove(this);
    }
    private void OnDestroy()
    {
        recolorers.Remove(this);
    }
    void Start()
    {
        
    }

    public void UpdateScreenCapture(RenderTexture newTex)
    {
        screenCapture = newTex;
    }

    Color averageColor;
    public float updateTime;
    void Update()
    {
        if (Time.time >= updateTime)
        {

            // Schedules the next sample between 0.15 and 0.25 seconds ahead.
            updateTime = Time.time + 0.2f + Random.Range(-0.05f, 0.05f);
            SetAverageColor();
        }

        Color adjusted = averageColor;
        images.ForEach(x =>
        {
            // The lerp factor is deltaTime times adjustmentSpeed. At 60 fps and 0.25, that is
            // about 0.004, so each frame closes roughly 0.4% of the remaining gap.
            x.color = Color.Lerp(x.color, adjusted, Time.deltaTime * adjustmentSpeed);
        });
    }
    void SetAverageColor()
    {
        averageColor = AverageColors(CollectColors());
    }

    Color AverageColors(List<Color> collectedColors)
    {
        Color average = new Color();
        collectedColors.ForEach(x =>
        {
            average += x;
        });
        // CollectColors always returns one gray entry or 81 samples, so the count is never zero
        // here; alpha is averaged too.
        average /= collectedColors.Count;

        return average;
    }

    static public void EnableAll()
    {
        recolorers.ForEach(x => { x.disabled = false; });
    }
    static public void DisableAll()
    {
        recolorers.ForEach(x => { x.disabled = true; });
    }
    public void EnableMe()
    {
        disabled = false;
    }
    public void DisableMe()
    {
        disabled = true;
    }
    List<Color> CollectColors()
    {
        List<Color> colorList = new List<Color>();

        if (disabled || screenCapture == null)
        {
            colorList.Add(Color.gray);
            return colorList;
        }

        // ReadPixels reads from whichever RenderTexture is active, so the capture is made active
        // first and cleared afterwards.
        RenderTexture.active = screenCapture;
        int width = screenCapture.width;
        int height = screenCapture.height;
        Texture2D textureSnapShot = new Texture2D(width, height);
        textureSnapShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        textureSnapShot.Apply();
        RenderTexture.active = null;


        // w and h run from 1 to 9, giving 81 samples at 10% to 90% of each axis; a width of 1920
        // gives x = 192, 384, and so on up to 1728.
        for (float w = 1; w < 10; w++)
        {
            for (float h = 1; h < 10; h++)
            {
                float percentWidth = width * (w / 10f);
                float percentHeight = height * (h / 10f);

                int roundedWidth = Mathf.FloorToInt(percentWidth);
                int roundedHeight = Mathf.FloorToInt(percentHeight);
                var color = textureSnapShot.GetPixel(roundedWidth, roundedHeight);

                colorList.Add(color);

            }
        }

        // A new snapshot texture is made on every sample, so it is destroyed here once the colors
        // are read.
        Destroy(textureSnapShot);

        if (debug)
        {
            // This stores the same list reference that is returned, not a copy.
            DebugColorList = colorList;
        }

        return colorList;
    }
}
