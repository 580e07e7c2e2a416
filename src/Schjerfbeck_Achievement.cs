/*
 * Keeps a painting hidden until SpawnPainting shows it; GiveAchievement grants the Schjerfbeck
 * achievement. With no painting assigned, the component disables itself on Awake.
 */
using UnityEngine;

public class Schjerfbeck_Achievement : MonoBehaviour
{
    public GameObject painting;

    private void Awake()
    {
        if (painting == null)
        {
            enabled = false;
            return;
        }

        painting.SetActive(false);
    }
    public void SpawnPainting()
    {
        painting.SetActive(true);
    }

    public void GiveAchievement()
    {
        AchievementsManager.GiveAchievement(Achievements.All_Achievements.Schjerfbeck);
    }
}
