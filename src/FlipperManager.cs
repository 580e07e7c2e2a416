/*
 * Fires the "Flip" trigger on the Animator of every listed object, so each needs an Animator.
 */
using UnityEngine;

public class FlipperManager : MonoBehaviour
{
    [SerializeField]
    GameObject[] flipperParents;
    public void FlipAllFlippers()
    {
        for (int i = 0; i < flipperParents.Length; i++)
        {
            flipperParents[i].GetComponent<Animator>().SetTrigger("Flip");
        }
    }
}
