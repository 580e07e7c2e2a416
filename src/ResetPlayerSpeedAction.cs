/*
 * Lets an event clear every PlayerSpeed adjuster.
 */
using UnityEngine;

public class ResetPlayerSpeedAction : MonoBehaviour
{
    public void ResetPlayerSpeed() => PlayerSpeed.ClearAllAdjusters();
}
