// Stand-in for Steamworks.NET (namespace Steamworks): the API starts at once, and achievements and stats are kept in memory for the run.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() => true;
        public static void RunCallbacks() { }
        public static void Shutdown() { }
    }

    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>();
        static readonly Dictionary<string, int> intStats = new Dictionary<string, int>();
        static readonly Dictionary<string, float> floatStats = new Dictionary<string, float>();
        public static bool StoreStats() => true;

        public static bool SetAchievement(string pchName)
        {
            achieved.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        // Clears the stats, and the achievements too when asked.
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            intStats.Clear();
            floatStats.Clear();
            if (bAchievementsToo) achieved.Clear();
            return true;
        }
    }
}
