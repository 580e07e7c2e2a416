/*
 * Collects play-session statistics in static lists: deaths per spawn zone, checkpoint times and
 * interaction counts. It appends them as text lines to a file under Application.dataPath. Every
 * public writer returns early unless SaveController_OLD.IsEventDemo is set. StartSession writes a
 * header once per run, and the Add methods update counters in memory. SaveToFile appends an entry
 * built from those counters, and EndSession appends session totals. Because the lists are static
 * they outlive scene loads, and only ResetData empties them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// AddDeath keeps one row per distinct spawn zone and increments amount instead of adding a
/// duplicate row.
/// </summary>
[System.Serializable] class DeathTracker
{
    public SpawnZone diedAtSpawnZone;
    public int amount;

    public DeathTracker(SpawnZone diedAtSpawnZone, int amount)
    {
        this.diedAtSpawnZone = diedAtSpawnZone;
        this.amount = amount;
    }
}

[System.Serializable] class InteractionTracker
{
    public Interactable interactedWith;
    public string interactableName;
    public string interactableParentName;
    public int amountInteracted;

    public InteractionTracker(string interactableName, string interactableParentName, int amountInteracted)
    {
        this.interactableName = interactableName;
        this.amountInteracted = amountInteracted;
        this.interactableParentName = interactableParentName;
    }
}


[System.Serializable] class CheckPointAnalytics
{
    public string checkPointName;
    public float timeAtCheckPoint;

    public CheckPointAnalytics(string checkPointName, float timeAtCheckPoint)
    {
        this.checkPointName = checkPointName;
        this.timeAtCheckPoint = timeAtCheckPoint;
    }

}

public class EventAnalytics : MonoBehaviour
{
    static string path = Application.dataPath + "/SuperSecretDevData.BridezoData";
    static DateTime startTime;
    static List<DeathTracker> deathTrackers;
    static List<CheckPointAnalytics> checkpoints;
    public static bool hasStartedSession;
    static int totalDeaths = 0;
    static List<InteractionTracker> interactionTrackers;
    /// <summary>
    /// Holds Time.time from the last StartSession call; it is subtracted from checkpoint times so
    /// they read from session start.
    /// </summary>
    static float removeTime;
    private void Start()
    {
        // Runs only in event-demo builds where the PlayerPrefs key "eventdemoactive" is at least
        // 1; a missing key reads as 0, so Start returns early.
        if (!SaveController_OLD.IsEventDemo || PlayerPrefs.GetInt("eventdemoactive") < 1) return;
        // startTime resets each time this component starts, so SaveToFile's realtime span is
        // measured from the latest Start.
        startTime = DateTime.Now;

        // hasStartedSession is static, so later scene loads don't write another session header.
        if (!hasStartedSession)
            StartSession();

    }
    public static void ResetData()
    {
        deathTrackers = new List<DeathTracker>();
        checkpoints = new List<CheckPointAnalytics>();
        interactionTrackers = new List<InteractionTracker>();
    }

    public static void AddDeath(SpawnZone deathZone)
    {
        bool foundSpot = false;
        totalDeaths += 1;

        // The list is created on demand, so AddDeath works before ResetData has ever run.
        if (deathTrackers == null)
            deathTrackers = new List<DeathTracker>();

        for (int i = 0; i < deathTrackers.Count; i++)
        {
            if (deathTrackers[i].diedAtSpawnZone == deathZone)
            {
                foundSpot = true;
                deathTrackers[i].amount += 1;
            }
        }

        if (!foundSpot)
            deathTrackers.Add(new DeathTracker(deathZone, 1));
    }

    public static void AddCheckPoint(string Name)
    {
        if (checkpoints == null)
            checkpoints = new List<CheckPointAnalytics>();

        // Stamps scaled Time.time since startup; the next checkpoint's stamp closes this one's
        // interval.
        checkpoints.Add(new CheckPointAnalytics(Name, Time.time));
    }

    public static void AddInteraction(string interactableName, string parentName)
    {
        bool foundSpot = false;

        if (interactionTrackers == null)
            interactionTrackers = new List<InteractionTracker>();

        for (int i = 0; i < interactionTrackers.Count; i++)
        {
            // Rows match on interactableName alone, so the parent name kept is the one passed on
            // the first call.
            if (interactionTrackers[i].interactableName == interactableName)
            {
                foundSpot = true;
                interactionTrackers[i].amountInteracted++;
            }

        }

        if (!foundSpot)
            interactionTrackers.Add(new InteractionTracker(interactableName, parentName, 1));
    }

    public static void SaveToFile(bool playerExit = false)
    {
        if (!SaveController_OLD.IsEventDemo) return;


        CreateText();
        string startTimeSaveable = startTime.ToString("MM/dd/yyyy HH:mm:ss");

        AddText("- New Entry Started at " + startTimeSaveable);

        if (playerExit)
            AddText(">>>>> Player exited by themself <<<<<<");

        // Reads the player position through PlayerData.instace, which must exist whenever an entry
        // is saved.
        AddText("Player was at: " + PlayerData.instace.playerTransform.position.ToString());

        if (deathTrackers != null)
        {
            AddText("");
            AddText("-- Player deaths --");
            foreach (DeathTracker deathTracker in deathTrackers)
            {

                AddText(">>>> Died at " + deathTracker.diedAtSpawnZone.ToString() + " " + deathTracker.amount + " times");
            }
            AddText("");
        }

        if (checkpoints != null)
        {
            AddText("");
            AddText("-- CHECKPOINTS --");
            for (int i = 0; i < checkpoints.Count; i++)
            {
                CheckPointAnalytics checkPointAnalytic = checkpoints[i];
                // The last checkpoint's interval runs up to the current Time.time. With
                // checkpoints at 10 s and 70 s and Time.time at 100, the intervals are 60 s and 30
                // s, printed as 01:00 and 00:30.
                float nextCheckPointTime = i + 1 >= checkpoints.Count ? Time.time : checkpoints[i + 1].timeAtCheckPoint;

                // Passing true subtracts removeTime, so a checkpoint at 70 s in a session started
                // at 10 s prints 01:00.
                string checkPointStart = GetFormatedTimer(checkPointAnalytic.timeAtCheckPoint, true);
                string interval = GetFormatedTimer((nextCheckPointTime - checkPointAnalytic.timeAtCheckPoint), false);

                AddText(">>>>> " + checkPointAnalytic.checkPointName + " at " + checkPointStart + " | Time spent: " + interval);
            }
            AddText("");
        }

        if (interactionTrackers != null)
        {
            AddText("");
            AddText("-- INTERACTIONS --");
            for (int i = 0; i < interactionTrackers.Count; i++)
            {
                var interaction = interactionTrackers[i];
                // The parent name is appended only when it is not empty.
                string interactableName = interaction.interactableParentName != "" ? (interaction.interactableName + " on " + interaction.interactableParentName) : interaction.interactableName;

                AddText(">>>>> Interacted with " + interactableName + " " + interaction.amountInteracted + " times");
            }
            AddText("");
        }



        // This is a wall-clock span since startTime, so pauses and timeScale do not affect it.
        TimeSpan elapsedTime = DateTime.Now - startTime;
        string formattedTime = string.Format("{0:D2}:{1:D2}", elapsedTime.Minutes, elapsedTime.Seconds);
        AddText("Realtime: " + formattedTime);
        AddText("- Entry Stopped at: " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
        AddText("______________________________________________________________________________________");
    }


    /// <summary>
    /// Returns mm:ss. Negative and sub-second values both become 1 second, so 0 prints 00:01. An
    /// input of 125.7 gives 2 minutes and 5 seconds, printed as 02:05.
    /// </summary>
    static string GetFormatedTimer(float time, bool localTime = false)
    {

        float TimeToFormat = localTime ? time - removeTime : time;

        if (TimeToFormat < 0) TimeToFormat = 0;
        if (TimeToFormat < 1) TimeToFormat = 1;

        int minutes = Mathf.FloorToInt(TimeToFormat / 60);
        int seconds = Mathf.FloorToInt(TimeToFormat % 60);
        return string.Format("{0:00}:{1:00}", minutes, seconds);


    }
    static void CreateText()
    {
        if (!SaveController_OLD.IsEventDemo) return;
        // The header and a divider are written only when the file does not exist yet; otherwise
        // this call changes nothing.
        if (!File.Exists(path))
        {
            File.WriteAllText(path, "-The Super Secret Dev Data File- \n This file hold data of where people exited the game and how long it took");
            AddText("_____________________________________________________________________________________");
        }
    }
    public static void StartSession()
    {
        if (!SaveController_OLD.IsEventDemo) return;

        // removeTime updates on every call, even when the session header below is skipped.
        removeTime = Time.time;
        CreateText();
        if (hasStartedSession) return;
        hasStartedSession = true;
        AddText("______________________________________________________________________________________");
        AddText(">>>> Session Started at: " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + " <<<< ");
        AddText("______________________________________________________________________________________");
    }

    public static void EndSession()
    {
        if (!SaveController_OLD.IsEventDemo) return;

        // Uses Time.time since application start, not since session start or startTime.
        float minutes = Mathf.FloorToInt(Time.time / 60);
        float seconds = Mathf.FloorToInt(Time.time % 60);
        string formattedTime = string.Format("{0:00}:{1:00}", minutes, seconds);
        AddText("Time for session: " + formattedTime);
        AddText("- Times players died: " + totalDeaths);

        AddText("- Session Stopped at: " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
        AddText("______________________________________________________________________________________");

    }
    static void AddText(string content)
    {
        // Each line is prefixed with a newline so it follows the previous content; every call
        // opens and closes the file.
        File.AppendAllText(path, "\n" + content);
    }
}
