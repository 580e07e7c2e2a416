/*
 * Keeps one scene-wide instance that tracks pickups by storing each collected key in PlayerPrefs,
 * so collection survives between sessions. A pickup counts as collected when its key exists,
 * whatever value is stored. Collectable reads Instance in its Start, so this Awake must already
 * have run. Resetting and debug printing both work only on the fixed key names COLLECTABLE1 to
 * COLLECTABLE30.
 */
using UnityEngine;

public class CollectableController : MonoBehaviour
{
    public static CollectableController Instance { get; private set; }


    /// <summary>
    /// When true, Collectable destroys already-collected pickups at scene start; when false, they
    /// stay in the world.
    /// </summary>
    public bool deletePickedupCollectables = true;

    private void Awake()
    {
        // If there is already an instance and it's not this one, destroy this instance
        if (Instance != null && Instance != this)
        {
            // A second controller destroys its whole GameObject, and the return keeps it from
            // overwriting Instance.
            Destroy(gameObject);
            return;
        }

        // Set the instance to this one if it's the first time
        Instance = this;
    }

    public bool HasCollectable(string collectable)
    {
        return PlayerPrefs.HasKey(collectable);
    }

    public void CollectCollectable(string collectable)
    {
        // The stored 1 is never read back; HasKey alone decides.
        PlayerPrefs.SetInt(collectable, 1);
    }

    public void ResetCollectable()
    {
        // Keys outside COLLECTABLE1–30 are left in place, so a pickup with any other keyString
        // stays collected after a reset.
        PlayerPrefs.DeleteKey("COLLECTABLE1");
        PlayerPrefs.DeleteKey("COLLECTABLE2");
        PlayerPrefs.DeleteKey("COLLECTABLE3");
        PlayerPrefs.DeleteKey("COLLECTABLE4");
        PlayerPrefs.DeleteKey("COLLECTABLE5");
        PlayerPrefs.DeleteKey("COLLECTABLE6");
        PlayerPrefs.DeleteKey("COLLECTABLE7");
        PlayerPrefs.DeleteKey("COLLECTABLE8");
        PlayerPrefs.DeleteKey("COLLECTABLE9");
        PlayerPrefs.DeleteKey("COLLECTABLE10");
        PlayerPrefs.DeleteKey("COLLECTABLE11");
        PlayerPrefs.DeleteKey("COLLECTABLE12");
        PlayerPrefs.DeleteKey("COLLECTABLE13");
        PlayerPrefs.DeleteKey("COLLECTABLE14");
        PlayerPrefs.DeleteKey("COLLECTABLE15");
        PlayerPrefs.DeleteKey("COLLECTABLE16");
        PlayerPrefs.DeleteKey("COLLECTABLE17");
        PlayerPrefs.DeleteKey("COLLECTABLE18");
        PlayerPrefs.DeleteKey("COLLECTABLE19");
        PlayerPrefs.DeleteKey("COLLECTABLE20");
        PlayerPrefs.DeleteKey("COLLECTABLE21");
        PlayerPrefs.DeleteKey("COLLECTABLE22");
        PlayerPrefs.DeleteKey("COLLECTABLE23");
        PlayerPrefs.DeleteKey("COLLECTABLE24");
        PlayerPrefs.DeleteKey("COLLECTABLE25");
        PlayerPrefs.DeleteKey("COLLECTABLE26");
        PlayerPrefs.DeleteKey("COLLECTABLE27");
        PlayerPrefs.DeleteKey("COLLECTABLE28");
        PlayerPrefs.DeleteKey("COLLECTABLE29");
        PlayerPrefs.DeleteKey("COLLECTABLE30");
    }

    public void PrintCollectedCollectables()
    {
        // The same 1–30 range as ResetCollectable, so other keys are never listed.
        for (int i = 1; i <= 30; i++)
        {
            string key = string.Format("COLLECTABLE{0}", i);
            if (PlayerPrefs.HasKey(key))
            {
                Debug.Log(key + " has been collected.");
            }
        }
    }
}
