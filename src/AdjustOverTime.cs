/*
 * Waits delay seconds, then over time seconds passes each adjustable its progress from 0 to 1, and
 * stops once progress reaches 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AdjustOverTime : MonoBehaviour
{
    public List<IAdjustable> adjustables;

    public float delay;

    public float time;
    private float maxTime;

    private bool inUse;
    
    
    void Start()
    {
        inUse = true;
        
        // The inspector value of time becomes the duration, and time is reused as elapsed seconds.
        // With a duration of 2, one second in passes 0.5; a duration of 0 passes 1 at once.
        maxTime = time;
        time = 0;
        
        if (adjustables == null || adjustables.Count == 0)
        {
            inUse = false;
        }
    }

    void Update()
    {
        if (!inUse) return;

        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }

        time += Time.deltaTime;

        time = Mathf.Max(time, 0);
        time = Mathf.Min(time, maxTime);
        
        adjustables.ForEach(x =>
        {
            x.UpdateProperty(maxTime > 0f ? time / maxTime : 1f);
        });

        if (time == maxTime)
        {
            inUse = false;
        }
    }
}
