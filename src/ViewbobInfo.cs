/*
 * Per-hand state and tuning for GrabsiumViewbob. ViewbobHandInfo holds one hand's image, its
 * starting anchored position, and smoothed target and current offsets in reference-grid units.
 * ViewbobHandData is the serializable set of tuning values that UpdateViewbobData swaps in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewbobHandInfo
{
    public ViewbobHandData handData;
    public RawImage handRawImage;
    public Vector2 basePosition;
    public Vector2 targetPos;
    public Vector2 currentPos;
    public HandType handType;
    public float loweredAmount;

    public ViewbobHandInfo(RawImage handImage, HandType handType)
    {
        handRawImage = handImage;
        this.handType = handType;
        this.basePosition = handImage.rectTransform.anchoredPosition;
        targetPos = Vector2.zero;
        currentPos = Vector2.zero;
        handData = new ViewbobHandData();
        loweredAmount = 0f;
    }
}

[System.Serializable]
public class ViewbobHandData
{
    public ViewbobHandState handState;
    public float handOffsetInfluence = 6f;
    public float handOffsetStrength = 10f;
    public float handMargin = 5f;
    public float minY = 0f;
    public float maxY = 1f;
    public float maxHeight = 0.75f;
}
