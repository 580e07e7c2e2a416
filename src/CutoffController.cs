/*
 * Sets this object's low-pass cutoff every frame from the player's distance, mapped through the
 * min-max distance range onto the cutoff band, and draws a gizmo line to the player when one
 * exists.
 */
using NaughtyAttributes;
using UnityEngine;

[RequireComponent(typeof(AudioLowPassFilter), typeof(AudioSource))]
public class CutoffController : MonoBehaviour
{
    private float distanceToAudio;

    [SerializeField, MinMaxSlider(0f, 100f)]
    private Vector2 range;

    [SerializeField, MinMaxSlider(10f, 22000f)]
    private Vector2 cutoffThreshold;

    [SerializeField] private float speedFactor = 1f;

    private AudioLowPassFilter filter;

    void Awake()
    {
        filter = GetComponent<AudioLowPassFilter>();
    }

    void Update()
    {
        IncreaseCutoffFreq();
    }

    public void IncreaseCutoffFreq()
    {
        // Without a registered player transform the cutoff keeps its last value.
        if (PlayerData.instace == null || PlayerData.instace.playerTransform == null)
        {
            return;
        }

        distanceToAudio = Vector3.Distance(PlayerData.instace.playerTransform.position, gameObject.transform.position);

        // Closer to the source means a higher cutoff frequency
        float distanceFactor = Mathf.InverseLerp(range.x, range.y, distanceToAudio);
        // A factor of 0 gives cutoffThreshold.y and 1 gives cutoffThreshold.x; with range (10,
        // 50), band (500, 22000) and distance 30, the factor is 0.5 and the cutoff 11250.
        filter.cutoffFrequency = Mathf.Lerp(cutoffThreshold.y, cutoffThreshold.x, distanceFactor);
    }

    void OnDrawGizmos()
    {
        if (PlayerData.instace == null || PlayerData.instace.playerTransform == null)
        {
            return;
        }

        Gizmos.DrawLine(transform.position, PlayerData.instace.playerTransform.position);
    }
}
