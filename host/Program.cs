// The start: does the engine's part for the game's scripts (initialize-on-load methods, a first scene's objects, the frame loop),
// then types each line of standard input into the developer console, presses Return and prints what the console logged.
using System;
using TMPro;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // The game's own messages (Debug and Console) go to standard error, so standard output holds what the console shows.
        var shown = Console.Out;
        Console.SetOut(Console.Error);
        Debug.Output = Console.Error;
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            shown.Write(Enter(line));
    }

    // Initialize-on-load methods, the first scene, the developer console, and a half second of frames.
    public static void Start()
    {
        FirstScene.RegisterAssets();
        EngineLoop.RunInitializeOnLoadMethods(typeof(DeveloperConsole).Assembly);
        FirstScene.Build();
        DeveloperConsole.Initialize();
        EngineLoop.Run(0.5f);
    }

    // Types a line into the console's input field, presses Return, steps frames; returns what the console logged.
    public static string Enter(string line)
    {
        var input = DeveloperConsole.instance.GetComponentInChildren<TMP_InputField>(true);
        input.text = line;
        return Press(KeyCode.Return);
    }

    // Presses and releases a key over a frame, runs 0.1 s of frames; returns what the console logged meanwhile.
    public static string Press(KeyCode key)
    {
        var log = DeveloperConsole.instance.transform.Find("ConsoleCanvas/ConsolePanel/ScrollArea/LogText").GetComponent<TextMeshProUGUI>();
        string shown = log.text;
        Input.PressKey(key);
        EngineLoop.Step();
        Input.ReleaseKey(key);
        EngineLoop.Run(0.1f);
        string now = log.text;
        return now.StartsWith(shown) ? now.Substring(shown.Length) : now;
    }
}
