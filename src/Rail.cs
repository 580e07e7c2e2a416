/*
 * Holds one track piece's neighbours on each side, the afterRails index carts follow, and whether
 * a cart has reserved it.
 */
using UnityEngine;

public class Rail : MonoBehaviour
{
    public Rail[] behindRails;
    public Rail[] afterRails;
    public int currentOutputIndex;
    public float curved;

    public bool occupied;

    public Rail(Rail[] behindRails, Rail[] afterRails)
    {
        this.behindRails = behindRails;
        this.afterRails = afterRails;
    }
}
