/*
 * Gives each test its own temporary PlayerPrefs folder and records every Debug message into Logs
 * so assertions can search them. The constructor hooks the log event after resetting the engine,
 * and Dispose unhooks it before deleting the folder. Set and Get reach private fields for
 * arranging and inspecting components. Tests share static engine state such as the loop and time
 * scale, so parallel runs are switched off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine: no objects, time at zero, fresh PlayerPrefs in a temporary folder.
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Logs = new List<string>();

    /// <summary>
    /// A GUID makes the folder unique per test instance, so one test's saved data is not seen by
    /// another.
    /// </summary>
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        // Reloaded only after the variable points at the new folder.
        PlayerPrefs.Reload();
        Debug.Quiet = true;
        Debug.Logged += OnLogged;
    }

    void OnLogged(LogType type, string message) => Logs.Add(message);

    public void Dispose()
    {
        Debug.Logged -= OnLogged;
        EngineLoop.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    protected static void Set(object target, string field, object value) => FirstScene.Set(target, field, value);

    protected static T Get<T>(object target, string field)
    {
        // DeclaredOnly limits each lookup to a single class, so the loop walks up the base types
        // to find private fields declared in a parent. The cast throws if the field's value is not
        // a T.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
