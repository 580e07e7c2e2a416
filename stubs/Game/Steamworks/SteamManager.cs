// Replacement for Steamworks.NET's sample SteamManager: a self-creating persistent MonoBehaviour that starts the Steamworks stand-in in Awake.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;
    bool initialized;

    public static bool Initialized
    {
        get
        {
            if (instance == null) new GameObject("SteamManager").AddComponent<SteamManager>();
            return instance.initialized;
        }
    }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        // Calls SteamAPI.Init directly, whereas Steamworks.NET's sample first runs pack-size, DLL
        // and RestartAppIfNecessary checks.
        initialized = SteamAPI.Init();
    }

    void Update()
    {
        if (initialized) SteamAPI.RunCallbacks();
    }

    void OnDestroy()
    {
        if (instance != this) return;
        instance = null;
        if (initialized) SteamAPI.Shutdown();
        initialized = false;
    }
}
