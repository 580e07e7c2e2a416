/*
 * Counts pigs added through AddPig, which can also be called from the inspector's context menu.
 */
using UnityEngine;

public class ButcheryController : MonoBehaviour
{
    const int MAX_PIGS = 9;
    int pigs;

    [ContextMenu("Add pig")]
    public void AddPig() {
        pigs++;
    }
}
