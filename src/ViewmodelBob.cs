/*
 * Bobs this object's local position around its starting point while the Horizontal or Vertical
 * input axis is non-zero, scaled by input strength and bobAmount.
 */
using UnityEngine;

public class ViewmodelBob : MonoBehaviour
{
    [SerializeField] private float bobSpeed = 1;
    [SerializeField] private float bobAmount = 1;

    private Vector3 midPoint;
    private Vector3 changedPosition;

    private float timer = 0;

    private float waveSlice = 0;

    private float horizontal;
    private float vertical;

    private void Start()
    {
        midPoint = transform.localPosition;
    }

    // Update is called once per frame
    private void Update()
    {
        horizontal = Input.GetAxis("Horizontal");
        vertical = Input.GetAxis("Vertical");

        // With no input, the timer restarts. The old waveSlice is then scaled by a moveAmount of 0
        // below, so the position returns to midPoint.
        if (Mathf.Abs(horizontal) == 0f && Mathf.Abs(vertical) == 0f)
        {
            timer = 0;
        }
        else
        {
            // Sampled before the timer advances, so the first moving frame gives sin(0) = 0 and
            // stays at midPoint.
            waveSlice = Mathf.Sin(timer);
            timer += Time.deltaTime * bobSpeed;
        }

        if (waveSlice != 0)
        {
            float moveAmount = Mathf.Abs(horizontal) + Mathf.Abs(vertical);
            // Diagonal input can sum past 1 and is capped there.
            moveAmount = Mathf.Clamp(moveAmount, 0, 1);
            waveSlice *= bobAmount;
            waveSlice *= moveAmount;

            changedPosition.x = midPoint.x + waveSlice;
            // y moves twice as far as x in the same phase. With bobAmount 1, full input and sin
            // 0.5, x shifts +0.5 and y shifts +1.0.
            changedPosition.y = midPoint.y + waveSlice * 2;
        }
        else
        {
            changedPosition = midPoint;
        }
        transform.localPosition = changedPosition;
    }
}
