/*
 * Counts destroyed stake parts and starts the final sequence, which only logs a message, when the
 * count first reaches destructionPoints.
 */
using NaughtyAttributes;
using UnityEngine;

public class FinalStakeController : MonoBehaviour
{
    [ReadOnly]
    [SerializeField]
    int destyoredPoints = 0;

    [ReadOnly]
    [SerializeField]
    int destructionPoints = 2;

    [ReadOnly]
    [SerializeField]
    bool finalSequenceBegan = false;

    public void PartOfStakeWasDestroyed()
    {
        destyoredPoints++;
        CheckIfFinalSequence();
    }

    void CheckIfFinalSequence()
    {
        // Equality with the flag means extra calls after the target change nothing.
        if (destyoredPoints == destructionPoints && !finalSequenceBegan)
        {
            BeginFinalSequence();
        }
    }

    void BeginFinalSequence()
    {
        finalSequenceBegan = true;
        Debug.Log("start final sequence");
    }
}
