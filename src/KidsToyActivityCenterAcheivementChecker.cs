/*
 * Each frame, grants the Passing_Time achievement once all three splines are past 90% progress.
 * hasTriggered stops a second grant, and the object switches itself off afterwards or as soon as
 * the achievement is already held.
 */
using UnityEngine;

public class KidsToyActivityCenterAcheivementChecker : MonoBehaviour
{
    [SerializeField] private SplineHoldInteractable spline1;
    [SerializeField] private SplineHoldInteractable spline2;
    [SerializeField] private SplineHoldInteractable spline3;
    
    private bool hasTriggered;
    private void Update()
    {
        // Checked before the spline test so a player who already has the achievement never
        // triggers it again.
        if (AchievementsManager.HasAchievement(Achievements.All_Achievements.Passing_Time))
        {
            gameObject.SetActive(false);
        }
        if (spline1.tProgress > .9 && 
            spline2.tProgress > .9 && 
            spline3.tProgress > .9 && !hasTriggered)
        {
            AchievementsManager.GiveAchievement(Achievements.All_Achievements.Passing_Time);
            hasTriggered = true;
            gameObject.SetActive(false);
        }
    }
    
}
