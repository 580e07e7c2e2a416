/*
 * Scene-wide singleton that groups portals by string key. Each newly added portal is linked in
 * both directions with every portal already under the same key.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecursivePortalHandler : MonoBehaviour
{
    private static RecursivePortalHandler _instance;
    public static RecursivePortalHandler Instance { get { return _instance; } }

    Dictionary<string, List<Portal>> recursivePortals = new Dictionary<string, List<Portal>>();

    private void Awake()
    {
        // The first instance becomes the singleton. Later ones log an error but do not replace it.
        if (Instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError("Theres more than recursiveportalhandler in the scene");
        }
    }

    public void AddRecursivePortal(string key, Portal portal)
    {
        // A null or empty key is rejected and the portal is not stored.
        if (string.IsNullOrEmpty(key))
        {
            Debug.LogError("Didn't send a key", this);
            return;
        }

        if (!recursivePortals.ContainsKey(key))
        {
            recursivePortals.Add(key, new List<Portal>());
        }
        recursivePortals[key].Add(portal);

        // The portal was just added, so the loop skips it by reference and pairs it with each
        // earlier entry.
        foreach (var p in recursivePortals[key])
        {
            if (p == portal)
                continue;
            p.AddRecursivePortal(portal);
            portal.AddRecursivePortal(p);
        }
    }
}
