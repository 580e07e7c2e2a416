using UnityEngine;

public class Ball : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 5f;
    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        Launch();
    }

    public void Launch()
    {
        // Moves along negative X at moveSpeed, clearing Y and Z velocity.
        rb.velocity = new Vector3(-moveSpeed, 0, 0f);
    }
}
