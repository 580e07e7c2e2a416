/*
 * Jitters this object's local position around its starting point using Perlin noise plus random
 * variance. Each run lasts shakeDuration seconds and restarts itself while loop is set.
 * StartShaking begins a run; StopShaking stops all coroutines on this component and puts the
 * object back.
 */
using System.Collections;
using UnityEngine;

public class ObjectShake : MonoBehaviour
{
    [SerializeField] private float shakeDuration = 10f;
    [SerializeField] private float shakeFrequency = 75f;
    [SerializeField] private float shakeAmplitude = 0.1f;
    [SerializeField] private float minRandVariance = 0.1f;
    [SerializeField] private float maxRandVariance = 1.1f;
    [SerializeField] private bool loop = true;
    [SerializeField] private bool shakeFromStart = false;
    
    private Vector2 perlinNoiseOffeset;
    private Vector3 originalPosition;
    private float randomAmplitudeChange;
    
    private void Start()
    {
        originalPosition = this.transform.localPosition;
        // Random integer offsets give each instance its own place in the noise field.
        perlinNoiseOffeset = new Vector2(Random.Range(-1000, 1000), Random.Range(-1000, 1000));
        shakeAmplitude += randomAmplitudeChange;

        if (shakeFromStart)
        {
            StartShaking();
        }
    }
    
    public void StartShaking()
    {
        loop = true;
        StartCoroutine(StartShakingObject());
    }
    
    public void StopShaking()
    {
        this.transform.localPosition = originalPosition;
        loop = false;
        StopAllCoroutines();
    }
    
    IEnumerator StartShakingObject()
    {
        float elapsedTime = 0;
        while (elapsedTime < shakeDuration)
        {
            // Frames at timeScale 0 neither move the object nor advance elapsedTime, so a pause
            // does not use up the duration.
            if (Time.timeScale != 0)
            {
                // PerlinNoise gives roughly 0–1, and the variance term maps Random.Range(0.1, 1.1)
                // to -0.8 to 1.2. With defaults, each axis lies about -0.8 to 2.2 before scaling.
                float xNoise = Mathf.PerlinNoise((perlinNoiseOffeset.x + (elapsedTime * shakeFrequency)), 0.0f) + (Random.Range(minRandVariance, maxRandVariance) * 2 - 1);
                float yNoise = Mathf.PerlinNoise(0.0f, (perlinNoiseOffeset.y + (elapsedTime * shakeFrequency))) + (Random.Range(minRandVariance, maxRandVariance) * 2 - 1);
            
                // The x noise drives local z and is scaled 1.2 times; local x never moves.
                Vector3 shakeOffset = new Vector3(0, yNoise, xNoise * 1.2f) * shakeAmplitude;
                transform.localPosition = originalPosition + shakeOffset;
                elapsedTime += Time.deltaTime; 
            }
        
            yield return null;
        }
        
        transform.localPosition = originalPosition;
        
        if (loop)
        {
            // Each run restarts as a new coroutine, so StopAllCoroutines in StopShaking ends the
            // whole chain.
            StartCoroutine(StartShakingObject());
        }
    }
}
