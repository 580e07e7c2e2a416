using UnityEngine;

/// <summary>
/// Blends the AudioSource spatialBlend by player distance: 2D inside minDistance, fully 3D at
/// maxDistance and beyond.
/// </summary>
public class Fake3dAudio : MonoBehaviour
{
    [SerializeField]
    private float maxDistance = 20;
    [SerializeField]
    private float minDistance = 10;
    [SerializeField]
    private int frameInterval = 10; // Adjust this value to control how often the logic runs

    private AudioSource audioSouce;
    private int frameCounter = 0; // Counter to keep track of frames
    private bool inside = false;
  
    // Start is called before the first frame update
    void Start()
    {
        audioSouce = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Outside maxDistance the check runs only every frameInterval frames, which must be above
        // zero. Once inside, it runs every frame.
        frameCounter++; // Increment the frame counter

        // Check if frameCounter is a multiple of frameInterval
        if (frameCounter % frameInterval == 0 || inside)
        {
            float dist = Vector3.Distance(PlayerData.instace.playerTransform.position, transform.position);
            if (dist < maxDistance)
            {
                inside = true;
                // With min 10 and max 20, a distance of 15 gives a blend of 0.5, and anything
                // under 10 gives 0.
                audioSouce.spatialBlend = Mathf.InverseLerp(minDistance, maxDistance, dist);
            }
            else
            {
                inside = false;
                audioSouce.spatialBlend = 1;
            }
        }
    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, maxDistance);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, minDistance);
    }

}
