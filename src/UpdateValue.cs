/*
 * While active, sends a value moving from start to goal over totalTime seconds through
 * valueIsUpdated each frame.
 */
using UnityEngine;
using UnityEngine.Events;

public class UpdateValue : MonoBehaviour
{
    public bool active;
    float timer;
    public float start;
    public float goal;
    public float totalTime;
    public UnityEvent<float> valueIsUpdated;


    float Current => Mathf.Lerp(start, goal, timer);
   

    void Update()
    {
        if (!active)
            return;

        // The timer is a 0-to-1 fraction: with totalTime 2 it reaches 0.5 after one second. Past
        // 1, Lerp holds at goal, but the event keeps firing.
        timer += Time.deltaTime / totalTime;
        valueIsUpdated?.Invoke(Current);
    }

    public void StartMe()
    {
        active = true;
    }
    public void RestartMe()
    {
        active = false;
        timer = 0;
    }
}
