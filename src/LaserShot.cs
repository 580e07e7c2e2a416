using UnityEngine;

public class LaserShot : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float timeUntilDestroy = 5f;

    // Start is called before the first frame update
    void Start()
    {
        // Unparented so the shot stops following whatever spawned it.
        if (transform.parent != null)
        {
            transform.parent = null;
        }
        Destroy(this.gameObject, timeUntilDestroy);
    }

    // Update is called once per frame
    void Update()
    {
        // Moves moveSpeed units per second forward. At 5 units/s for 5 s it covers about 25 units.
        transform.position += transform.forward * moveSpeed * Time.deltaTime;
    }
}
