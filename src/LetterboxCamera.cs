/*
 * Keeps the camera's view at targetAspect by shrinking its viewport rect, with black bars filling
 * the rest. The first instance persists across scenes, and any later one destroys itself.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class LetterboxCamera : MonoBehaviour
{
    [SerializeField] private float targetAspect = 16f / 9f;

    private Camera cam;

    public static LetterboxCamera Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        cam = GetComponent<Camera>();
        UpdateCameraViewport();
    }

    public void UpdateCameraViewport()
    {
        // The aspect ratio is only recalculated in Start and on explicit calls, not when the
        // window is resized.
        float windowAspect = (float)Screen.width / Screen.height;
        float scaleHeight = windowAspect / targetAspect;

        if (scaleHeight < 1f)
        {
            // Vertical letterboxing
            float barSize = (1f - scaleHeight) / 2f;
            // For a 4:3 window, scaleHeight is 1.333 / 1.778 = 0.75, which gives bars of 0.125 at
            // the top and bottom.
            cam.rect = new Rect(0f, barSize, 1f, scaleHeight);
        }
        else
        {
            // Horizontal pillarboxing
            float scaleWidth = 1f / scaleHeight;
            float barSize = (1f - scaleWidth) / 2f;
            // For a 21:9 window, scaleHeight is about 1.3125, so scaleWidth is 0.762 and each side
            // bar is about 0.119.
            cam.rect = new Rect(barSize, 0f, scaleWidth, 1f);
        }
    }
}
