/*
 * Routes achievement checks, awards and resets either to Steam user stats or to editor logging
 * methods, depending on UseSteam. Every Steam method first checks SteamManager.Initialized, and if
 * it is false it logs an error and gives up. Awarding goes through HasAchievement first, so an
 * achievement already unlocked is not set and stored again.
 */
using Steamworks;
using UnityEngine;
using static Achievements;

/*Class for managing achievements*/
public static class AchievementsManager
{
    /// <summary>
    /// This is false until DoSetup runs, and the code here only ever sets it to true.
    /// </summary>
    static bool UseSteam;
    /// <summary>
    /// Runs once after the first scene has loaded, so any call made before then takes the editor
    /// branch.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    static void DoSetup()
    {
        UseSteam = true;
    }
    public static void ResetAchivements()
    {
        if (UseSteam)
        {
            SteamReset();
            return;
        }
        EditorReset();
    }
    static void EditorReset()
    {
        Debug.LogError("Achievements are reset");
    }
    static void SteamReset()
    {
        if (!SteamManager.Initialized)
        {
            Debug.LogError("STEAM IS NOT INITIALIZED");
            return;
        }

        // Passing true also clears achievements along with stats, and StoreStats then uploads the
        // cleared state.
        SteamUserStats.ResetAllStats(true);
        SteamUserStats.StoreStats();
    }
    public static bool HasAchievement(Achievements.All_Achievements achievement)
    {
        if (UseSteam)
        {
            return SteamHasAchievement(achievement);
        }
        // Outside Steam this logs and reports true, so callers treat every achievement as already
        // held.
        Debug.LogError(string.Format("Call was made to check if player had {0}", achievement));
        return true;
    }
    /// <summary>
    /// Returns false when Steam is not initialized, so an uninitialized client reads as not having
    /// the achievement.
    /// </summary>
    static bool SteamHasAchievement(Achievements.All_Achievements achievement)
    {
        string achieveString = Achievements.GetAchievementString(achievement);

        bool achieved = false;
        if (!SteamManager.Initialized)
        {
            Debug.LogError("STEAM IS NOT INITIALIZED");
            return achieved;
        }
        // The call's own success value is discarded, and the result comes only from the out
        // parameter.
        SteamUserStats.GetAchievement(achieveString, out achieved);
        return achieved;
    }
    public static void GiveAchievement(Achievements.All_Achievements achievement)
    {
        if (UseSteam)
        {
            SteamGiveAchievement(achievement);
            return;
        }
        EditorGiveAchievement(achievement);
    }

    static void SteamGiveAchievement(Achievements.All_Achievements achievement)
    {
        if (!SteamManager.Initialized)
        {
            Debug.LogError("STEAM IS NOT INITIALIZED");
            return;
        }
        // This path runs only when UseSteam is true, so the check goes to SteamHasAchievement and
        // skips the set and store for an achievement already unlocked.
        if (HasAchievement(achievement))
        {
            return;
        }

        SteamUserStats.SetAchievement(Achievements.GetAchievementString(achievement));
        SteamUserStats.StoreStats();
    }

    static void EditorGiveAchievement(Achievements.All_Achievements achievement)
    {
        Debug.LogError(string.Format("Give Achievement: {0}", achievement));
        ErrorLog.Log(Achievements.GetAchievementString(achievement), false);
    }

}
