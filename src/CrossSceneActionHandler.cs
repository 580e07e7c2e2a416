/*
 * Exposes one scene-wide NamedActionHandler through Instance: the first Awake claims it, and any
 * later one only logs an error.
 */
using UnityEngine;

public class CrossSceneActionHandler : NamedActionHandler
{
    private static CrossSceneActionHandler instance;
    public static CrossSceneActionHandler Instance => instance;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Debug.LogError("Theres more than one crossceneactionhandler in the scene",this);
    }
}
