/*
 * Counts seconds from Awake until Isfinnished stops the count.
 */
using UnityEngine;
using NaughtyAttributes;

public class SpeedRunTimer : MonoBehaviour
{
    public float elapsedTime;

    private bool isRunning;

    private void Awake()
    {
        StartTimer();
    }

    // Update is called once per frame
    void Update()
    {
        if (isRunning)
        {
            // Adds frame time only while running.
            elapsedTime += Time.deltaTime;
        }
    }
    public void StartTimer()
    {
        isRunning = true;
    }
    public void Isfinnished()
    {
        isRunning = false;
    }
}
