/*
 * Fakes an endless vent by recycling three segment instances: whenever the player gets within
 * distanceToSpawn of the newest segment, the oldest is moved one spacing past it. A portal
 * follower is kept ahead of the player along the world x axis, at portalDistance while the player
 * faces it and portalDistanceBehind otherwise. EnableEffect switches this on, and switching it off
 * puts the segment chain and portal back at their starting positions.
 */
using NaughtyAttributes;
using UnityEngine;

public class InfiniteVent : MonoBehaviour
{
    [SerializeField] private GameObject ventSegmentPrefab;
    /// <summary>
    /// Used as a ring buffer; lastSpawnIndex points at the segment furthest along.
    /// </summary>
    GameObject[] spawnedParts = new GameObject[3];

    [SerializeField] Transform firstSpawnLocation;
    
    [SerializeField] Vector3 spacing;
    [SerializeField] float distanceToSpawn;
    int lastSpawnIndex;

    [SerializeField] bool isActive;

    [Header("Portal Follower")]
    [SerializeField] float portalDistance;
    [SerializeField] float portalDistanceBehind;
    [SerializeField] GameObject portalFollower;
    Vector3 portalFollowerStartPos;
    [SerializeField] bool debuger;

    Vector3 playerPos
    {
        get
        {
            return PlayerData.instace.playerTransform.position;
        }
    }

    float distToPlayer
    {
        get
        {
            return Vector3.Distance(spawnedParts[lastSpawnIndex].transform.position, playerPos);
        }
    }

    float portalToPlayerDist
    {
        get
        {
            return Vector3.Distance(portalFollower.transform.position, playerPos);
        }
    }

    float portalDistLastFrame;

    /// <summary>
    /// True when camera forward points against the portal-to-player direction with a dot below
    /// -0.35, meaning the player faces roughly toward the portal.
    /// </summary>
    bool lookingAtPortal
    {
        get
        {
            return Vector3.Dot((PlayerData.instace.playerTransform.position - portalFollower.transform.position).normalized, PlayerData.instace.playerCameraTransform.forward) < -0.35f;
        }
    }

    private void Start()
    {
        portalFollowerStartPos = portalFollower.transform.position;
        for (int i = 0; i < spawnedParts.Length; i++)
        {
            // Segment i goes one spacing after segment i - 1, the first one spacing past
            // firstSpawnLocation, each with that location's rotation and parented to this object.
            spawnedParts[i] = Instantiate(ventSegmentPrefab, i == 0 ? firstSpawnLocation.position + spacing : spawnedParts[i - 1].transform.position + spacing, firstSpawnLocation.rotation, transform);
        }

        lastSpawnIndex = spawnedParts.Length - 1;

    }

    private void Update()
    {
        if(!isActive) { return; }

        // Restacks every segment into the starting chain each frame, overriding positions set by
        // SpawnNextPart.
        if (debuger) // little visualizer for the spawning
        {
            for (int i = 0; i < spawnedParts.Length; i++)
            {
                spawnedParts[i].transform.position = (i == 0 ? firstSpawnLocation.position + spacing : spawnedParts[i - 1].transform.position + spacing);
            }
        }

        if (distToPlayer <= distanceToSpawn)
        {
            SpawnNextPart();
        }

        if (lookingAtPortal)
        {
            // While the player looks at the portal and the distance is not growing, the portal
            // stays put and only the stored distance is updated.
            if (portalDistLastFrame >= portalToPlayerDist)
            {
                portalDistLastFrame = portalToPlayerDist;
                return;
            }

            if (portalToPlayerDist > portalDistance)
            {
                // Only x is moved, to portalDistance past the player; y and z are kept, so this
                // follows travel along positive x.
                portalFollower.transform.position = new Vector3(playerPos.x + portalDistance, portalFollower.transform.position.y, portalFollower.transform.position.z);
            }
        }
        else if (portalToPlayerDist > portalDistanceBehind)
        {
            portalFollower.transform.position = new Vector3(playerPos.x + portalDistanceBehind, portalFollower.transform.position.y, portalFollower.transform.position.z);
        }

        portalDistLastFrame = portalToPlayerDist;
    }

    private void ResetEffect()
    {
        portalFollower.transform.position = portalFollowerStartPos;

        for (int i = 0; i < spawnedParts.Length; i++)
        {
            spawnedParts[i].transform.position = (i == 0 ? firstSpawnLocation.position + spacing : spawnedParts[i - 1].transform.position + spacing);
        }

        lastSpawnIndex = spawnedParts.Length - 1;
    }

    public void EnableEffect(bool enableEffect)
    {
        // A repeated call with the current value does nothing, so ResetEffect runs only on a
        // change from active to inactive.
        if (isActive == enableEffect)
            return;

        isActive = enableEffect;

        if (!enableEffect)
            ResetEffect();
    }

    private void SpawnNextPart()
    {
        // Wraps the index: with three parts and lastSpawnIndex 2, segment 0 moves to segment 2's
        // position plus spacing and becomes the newest.
        int spawnIndex = lastSpawnIndex + 1 >= spawnedParts.Length ? 0 : lastSpawnIndex + 1;

        spawnedParts[spawnIndex].transform.position = spawnedParts[lastSpawnIndex].transform.position + spacing;
        lastSpawnIndex = spawnIndex;
    }

    private void OnDrawGizmosSelected()
    {
        if (spawnedParts[lastSpawnIndex] == null) return;

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(spawnedParts[lastSpawnIndex].transform.position, distanceToSpawn);
    }
}
