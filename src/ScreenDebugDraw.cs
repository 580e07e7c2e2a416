/*
 * Draws filled circles on a screen-space overlay for debugging. Callers queue circles through the
 * static ScreenDebugDraw class, which finds or creates one ScreenDebugDrawManager. The manager
 * builds its canvas and a hidden circle template in Awake. Each LateUpdate it returns the previous
 * images to a pool and shows one pooled image per queued circle. A circle stays visible only until
 * the next LateUpdate, so a lasting marker must be queued every frame. Positions and radii are
 * canvas units measured from the bottom-left corner.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public static class ScreenDebugDraw
{
    /// <summary>
    /// Unity's overloaded null check treats a destroyed manager as null, so EnsureInitialized
    /// searches again after one is destroyed.
    /// </summary>
    private static ScreenDebugDrawManager _manager;

    /// <summary>
    /// Draws a circle on the screen at the specified center position with the given radius and color.
    /// </summary>
    /// <param name="center">The center position of the circle in screen coordinates</param>
    /// <param name="radius">The radius of the circle in screen coordinates</param>
    /// <param name="color">The color of the circle</param>
    public static void DrawCircle(Vector2 center, float radius, Color color)
    {
        EnsureInitialized();
        _manager.AddCircleToDraw(center, radius, color);
    }

    /// <summary>
    /// An existing manager found in the scene is reused as is; only a manager created here is
    /// marked DontDestroyOnLoad.
    /// </summary>
    private static void EnsureInitialized()
    {
        if (_manager == null)
        {
            _manager = Object.FindObjectOfType<ScreenDebugDrawManager>();
            if (_manager == null)
            {
                GameObject go = new GameObject("ScreenDebugDrawManager");
                // AddComponent on an active object runs Awake immediately, so the canvas and
                // template exist before the caller uses _manager.
                _manager = go.AddComponent<ScreenDebugDrawManager>();
                Object.DontDestroyOnLoad(go);
            }
        }
    }
    
    /// <summary>
    /// Sets the sorting order of the debug draw canvas. Higher values are rendered on top.
    /// </summary>
    /// <param name="sortingOrder">The new sorting order value</param>
    public static void SetSortingOrder(int sortingOrder)
    {
        EnsureInitialized();
        _manager.SetSortingOrder(sortingOrder);
    }
}

public class ScreenDebugDrawManager : MonoBehaviour
{
    private Canvas _canvas;
    private Image _circleTemplate;
    /// <summary>
    /// Hidden images waiting for reuse. Images move between this list and _activeCircles and are
    /// not destroyed here.
    /// </summary>
    private List<Image> _circlePool = new List<Image>();
    /// <summary>
    /// Circles queued since the last LateUpdate.
    /// </summary>
    private List<CircleInfo> _circlesToDraw = new List<CircleInfo>();
    /// <summary>
    /// Images shown in the last LateUpdate, which are hidden and pooled at the start of the next.
    /// </summary>
    private List<Image> _activeCircles = new List<Image>();


    private void Awake()
    {
        Debug.Log("[ScreenDebugDraw] Initializing ScreenDebugDrawManager");
        CreateCanvas();
        CreateCircleTemplate();
    }

    private void CreateCanvas()
    {
        GameObject canvasObj = new GameObject("DebugDrawCanvas");
        canvasObj.transform.SetParent(transform);
        _canvas = canvasObj.AddComponent<Canvas>();
        _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        _canvas.sortingOrder = 32767; // Maximum possible sorting order
        
        CanvasScaler scaler = canvasObj.AddComponent<CanvasScaler>();
        // The scaler maps canvas units against a 1920x1080 reference. A radius of 50 is 50 px at
        // 1920x1080 and 100 px at 3840x2160.
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.referenceResolution = new Vector2(1920, 1080);

        GraphicRaycaster raycaster = canvasObj.AddComponent<GraphicRaycaster>();
        raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;

        Debug.Log("[ScreenDebugDraw] Canvas created");
    }

    private void CreateCircleTemplate()
    {
        GameObject circleObj = new GameObject("CircleTemplate");
        circleObj.transform.SetParent(_canvas.transform, false);
        // The template stays inactive, so clones made from it start inactive too and only
        // DrawCircle activates them.
        circleObj.SetActive(false); // Hide the template
        
        RectTransform rectTransform = circleObj.AddComponent<RectTransform>();
        // Anchoring both corners at the bottom-left makes anchoredPosition an offset from that
        // corner. Clones inherit this anchoring.
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.zero;
        
        _circleTemplate = circleObj.AddComponent<Image>();
        _circleTemplate.sprite = CreateFilledCircleSprite();
        _circleTemplate.type = Image.Type.Simple;

        Debug.Log("[ScreenDebugDraw] Circle template created");
    }

    private Sprite CreateFilledCircleSprite()
    {
        // A 256 px texture gives radius 128 and innerRadius 126, leaving a 2 px soft edge.
        int size = 256;
        Texture2D texture = new Texture2D(size, size);
        texture.filterMode = FilterMode.Bilinear;
        float radius = size / 2f;
        float innerRadius = radius - 2f;

        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                // Distance is measured from pixel (x, y) to (128, 128). For example, pixel (0,
                // 128) lies at 128, not below 126 + 2, so it is clear.
                float dx = radius - x;
                float dy = radius - y;
                float distanceSquared = dx * dx + dy * dy;
                float distance = Mathf.Sqrt(distanceSquared);

                if (distance <= innerRadius)
                {
                    texture.SetPixel(x, y, Color.white);
                }
                else if (distance < innerRadius + 2f)
                {
                    // Alpha falls linearly across the edge band; distance 127 gives 1 - (1 / 2) =
                    // 0.5.
                    float alpha = 1f - ((distance - innerRadius) / 2f);
                    texture.SetPixel(x, y, new Color(1, 1, 1, alpha));
                }
                else
                {
                    texture.SetPixel(x, y, Color.clear);
                }
            }
        }

        // Without Apply, the SetPixel writes would not reach the rendered texture.
        texture.Apply();
        // The pivot is centered. The Image's sizeDelta, not the sprite's pixel size, sets the
        // drawn size.
        return Sprite.Create(texture, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.Tight);
    }

    public void AddCircleToDraw(Vector2 center, float radius, Color color)
    {
        _circlesToDraw.Add(new CircleInfo(center, radius, color));
    }

    
    public void SetSortingOrder(int sortingOrder)
    {
        _canvas.sortingOrder = sortingOrder;
    }

    private void LateUpdate()
    {
        // Hide all active circles and return them to the pool
        foreach (Image activeCircle in _activeCircles)
        {
            activeCircle.gameObject.SetActive(false);
            _circlePool.Add(activeCircle);
        }
        _activeCircles.Clear();

        // Draw new circles
        foreach (var circle in _circlesToDraw)
        {
            DrawCircle(circle);
        }
        _circlesToDraw.Clear();

        if (_activeCircles.Count > 0)
        {
            Debug.Log($"[ScreenDebugDraw] Active circles: {_activeCircles.Count}, Pool size: {_circlePool.Count}");
        }
    }

    private void DrawCircle(CircleInfo info)
    {
        Image circleImage = GetCircleFromPool();
        RectTransform rectTransform = circleImage.rectTransform;

        rectTransform.anchoredPosition = info.center;
        // sizeDelta is the full width and height, so the radius is doubled; radius 20 gives a
        // 40x40 image.
        rectTransform.sizeDelta = new Vector2(info.radius * 2, info.radius * 2);
        circleImage.color = info.color;
        circleImage.gameObject.SetActive(true);

        _activeCircles.Add(circleImage);

    }

    private Image GetCircleFromPool()
    {
        if (_circlePool.Count > 0)
        {
            // Taking from the end keeps RemoveAt from shifting the rest of the list.
            Image circleImage = _circlePool[_circlePool.Count - 1];
            _circlePool.RemoveAt(_circlePool.Count - 1);
            return circleImage;
        }
        else
        {
            // A clone starts inactive and is not added to the pool here, because DrawCircle tracks
            // it in _activeCircles.
            GameObject newCircleObj = Instantiate(_circleTemplate.gameObject, _canvas.transform);
            newCircleObj.SetActive(false);
            Image newCircleImage = newCircleObj.GetComponent<Image>();
            Debug.Log("[ScreenDebugDraw] Created new circle in pool");

            return newCircleImage;
        }
    }

    /// <summary>
    /// Parameters of one queued circle, stored by value in _circlesToDraw.
    /// </summary>
    private struct CircleInfo
    {
        public Vector2 center;
        public float radius;
        public Color color;

        public CircleInfo(Vector2 center, float radius, Color color)
        {
            this.center = center;
            this.radius = radius;
            this.color = color;
        }
    }
}
