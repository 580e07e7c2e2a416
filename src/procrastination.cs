/*
 * Moves the object between heights 0.75 below and 0.75 above its starting y on each Squat call;
 * from y 2 it alternates between 1.25 and 2.75.
 */
using UnityEngine;

public class procrastination : MonoBehaviour
{
    [SerializeField] bool flipflop = false;
    float lowHeight = 0;
    float highHeight = 0;

    private void Start()
    {
        lowHeight += transform.position.y - 0.75f;
        highHeight += transform.position.y + 0.75f;
    }
    public void Squat()
    {
        // With flipflop false at start, the first call moves the object down.
        flipflop = !flipflop;
        if (flipflop)
        {
            gameObject.transform.position = new Vector3(transform.position.x, lowHeight, transform.position.z);
        }
        else {
            gameObject.transform.position = new Vector3(transform.position.x, highHeight, transform.position.z);
        }
    }
}
