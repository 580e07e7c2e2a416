/*
 * Logs a warning on Start; Update is empty, so nothing else happens.
 */
using UnityEngine;

public class StreamerDemoButtons : MonoBehaviour
{
    void Start()
    {
        Debug.LogWarning("Streamer Demo buttons are active - remove this for the full release build");
    }


    void Update()
    {

    }
}
