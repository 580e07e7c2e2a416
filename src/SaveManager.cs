using System.Data.Common;
using UnityEngine;
using System;


[Serializable]
public class SpecificWorld //connects a world to its levels
{
    public World world;
    public LevelType levels = LevelType.All;
}
public static class SaveManager
{
   public const string SAVESTATE_KEY = "saveState";
   public const string GAME_START_TIME_KEY = "gameStartTime";
   
   // Session tracking for 5-minute timer requirement
   private static DateTime? sessionStartTime = null;
   private static DateTime? lastSaveTimeThisSession = null;
   private static bool fromSessionStart = true; // Track if calculation is from session start or last save
   
   /// <summary>
   /// When no save key exists, a fixed fallback SaveStateType is loaded instead of the stored
   /// value.
   /// </summary>
   public static void LoadSave()
   {
      //get our save from playerprefs, as int, then we loadsave that specific save
      GetSaveState((SaveStateType)(HasSave() ? PlayerPrefs.GetInt(SAVESTATE_KEY) : 2009072241)).LoadSave();
   }   
   public static void LoadSpecificSave(SaveStateType type)
   {
      var foundSave = GetSaveState(type);
      if (foundSave != null) 
         foundSave.LoadSave();
      else
         Debug.LogError("Could not find Specific Save");
   }
   
   public static SaveState GetSaveState(SaveStateType savestate)
   {
      return SaveStateIndex.GetSaveState(savestate);
   }   
   
   //for save point==============
   public static void Save(SaveStateType saveState)
   {
      Debug.Log("Saved " + saveState.ToString());
      PlayerPrefs.SetInt(SAVESTATE_KEY, (int)saveState);
      
      // Track when this save was made (for "after last saving point" calculation)
      lastSaveTimeThisSession = DateTime.Now;
      
      // Only set game start time once (for "time since start" calculation)
      if (!PlayerPrefs.HasKey(GAME_START_TIME_KEY))
      {
         // This is written once and kept across later saves. It is stored as a ToBinary string so
         // the DateTime kind survives. DeleteSave removes it, so the next save records a new
         // start.
         PlayerPrefs.SetString(GAME_START_TIME_KEY, DateTime.Now.ToBinary().ToString());
          
            
      }
      
      // Set to use last save time for next calculation (can be overridden)
      fromSessionStart = false;
      
      // fromSessionStart was just cleared, so after any save GetElapsedTime measures from that
      // save; nothing here sets it back to true. The flush writes the keys now rather than waiting
      // for quit.
      PlayerPrefs.Save();
   }   
   
   public static void DeleteSave()
   {
      PlayerPrefs.DeleteKey(SAVESTATE_KEY);
      PlayerPrefs.DeleteKey(GAME_START_TIME_KEY);
      PlayerPrefs.Save();
      
   }
   public static bool HasSave()
   {
      return PlayerPrefs.HasKey(SAVESTATE_KEY);
   }
   
   public static int GetSave()
   {
      if (!HasSave())
      {
         // -1 marks no save; otherwise this is the stored SaveStateType value as an int.
         return -1;
      }
      return PlayerPrefs.GetInt(SAVESTATE_KEY);
   }    
   
   // Session-based ElapsedTime functions
   // Returns TimeSpan since the last save made this session (until a new save is made)
   // OR returns TimeSpan since session start (when fromSessionStart is true)
   public static TimeSpan GetElapsedTime()
   {
      if (fromSessionStart)
      {
         // Calculate from session start time
         if (!sessionStartTime.HasValue)
         {
            // Returns zero instead of throwing when the start time was never set, so timers read
            // as not elapsed.
            Debug.LogWarning("Session start time not initialized. Call InitializeSessionStartTime() when game starts.");
            return TimeSpan.Zero;
         }
         return DateTime.Now - sessionStartTime.Value;
      }
      else
      {
         // Calculate from last save made this session
         if (lastSaveTimeThisSession == null)
         {
            Debug.LogWarning("No save has been made this session yet.");
            return TimeSpan.Zero;
         }
         return DateTime.Now - lastSaveTimeThisSession.Value;
      }
   }
   
   // For the 5-minute timer requirement - checks elapsed time from last save or session start
   public static bool HasBeenMoreThan5Minutes()
   {
      TimeSpan elapsed = GetElapsedTime();
      // Exactly 5 minutes counts. A zero elapsed time from an uninitialised state reads as false.
      return elapsed.TotalMinutes >= 5.0;
   }
   
   // Convenience methods to get elapsed time in different formats
   public static double GetTimeSinceSessionStart()
   {
      TimeSpan elapsed = GetElapsedTime();
      return elapsed.TotalSeconds;
   }
   
   public static double GetTimeSinceLastSave()
   {
      TimeSpan elapsed = GetElapsedTime();
      return elapsed.TotalSeconds;
   }
   
   // Call this when the game first starts to set the session start time
   public static void InitializeSessionStartTime()
   {
      // Only the first call sets the time; later calls keep the original session start.
      if (!sessionStartTime.HasValue)
      {
         sessionStartTime = DateTime.Now;
      }
   }
}
