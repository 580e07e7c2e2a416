/*
 * Awards the achievement chosen on this component through AchievementsManager each time
 * GiveAchievement is called.
 */
using UnityEngine;

public class GiveAchievementAction : MonoBehaviour
{
    public Achievements.All_Achievements achievement;

    public void GiveAchievement()
    {
        AchievementsManager.GiveAchievement(achievement);
    }
}
