/*
 * Computes a gravity vector that pulls the player toward this planet's centre while they are
 * inside its trigger sphere. It adds itself to its PlanetController's list on entry and removes
 * itself on exit, so the controller can sum the pulls of every planet the player is in. The
 * strength rises linearly from zero at the trigger's scaled radius to full at planetMinSize, and
 * is clamped outside that range.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class Planet : MonoBehaviour
{
    [SerializeField]
    public float gravityStrength = 30;
    public PlanetController planetController;
    private Planet mePlanet;

    public float planetMinSize = 0.5f;
    public float planetMaxSize = 10;

    public Vector3 playerPlanetGrav;
    public float influence;

    private bool playerInside;
    private Transform playerTransform;

    private void Start()
    {
        playerTransform = PlayerData.instace.playerTransform;
        mePlanet = GetComponent<Planet>();
        // Both sizes use only localScale.x, so they assume uniform scale. planetMaxSize becomes
        // the trigger's world radius, and planetMinSize is scaled once here.
        planetMaxSize = GetComponent<SphereCollider>().radius * gameObject.transform.localScale.x;
        planetMinSize *= gameObject.transform.localScale.x;
    }



    private void Update()
    {
        if (playerInside)
        {
            influence = CalculateInfluence(PlayerData.instace.playerTransform.position, transform.position, planetMinSize, planetMaxSize);
            // The direction from the centre to the player is negated so it points inward; for
            // example, influence 0.5 with strength 30 gives a vector of length 15 toward the
            // centre.
            playerPlanetGrav = influence * (((PlayerData.instace.playerTransform.position - transform.position).normalized) * gravityStrength) * -1;
            
        }
    }
    /// <summary>
    /// The bounds are passed to InverseLerp in reverse, so maxDistance maps to 0 and minDistance to
    /// 1: with radius 10 and min 0.5, a distance of 5.25 gives 0.5.
    /// </summary>
    float CalculateInfluence(Vector3 playerPosition, Vector3 spherePosition, float minDistance, float maxDistance)
    {
        // Calculate the distance between player and sphere
        float distance = Vector3.Distance(playerPosition, spherePosition);

        // Normalize the distance to create influence values between 0 and 1
        return Mathf.InverseLerp(maxDistance, minDistance, distance);
    }

    private void OnTriggerEnter(Collider other)
    {
        // The Contains check stops a second entry from adding this planet again while it is still
        // listed.
        if(other.CompareTag("Player") && !planetController.planets.Contains(mePlanet))
        {
            // The radius is recomputed on each entry, so changes to the collider radius or scale
            // made after Start take effect.
            planetMaxSize = GetComponent<SphereCollider>().radius * gameObject.transform.localScale.x;
            
            influence = 0;
            playerInside = true;
            
            planetController.planets.Add(mePlanet);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            influence = 0;
            playerInside = false;
            
            planetController.planets.Remove(mePlanet);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, GetComponent<SphereCollider>().radius * gameObject.transform.localScale.x);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, planetMinSize * gameObject.transform.localScale.x);
    }
}
