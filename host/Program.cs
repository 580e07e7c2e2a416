// The start: does the engine's part for the game's scripts (initialize-on-load methods, a first scene's objects, the frame loop),
// then types each line of standard input into the developer console, presses Return and prints what the console logged.
using System;
using TMPro;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // The game's own Debug messages go to standard error, so standard output holds what the console shows.
        Debug.Output = Console.Error;
        FirstScene.RegisterAssets();
        EngineLoop.RunInitializeOnLoadMethods(typeof(DeveloperConsole).Assembly);
        FirstScene.Build();
        DeveloperConsole.Initialize();
        EngineLoop.Run(0.5f);

        var input = GameObject.Find("InputField").GetComponent<TMP_InputField>();
        var log = GameObject.Find("LogText").GetComponent<TextMeshProUGUI>();
        string shown = log.text;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            input.text = line;
            Input.PressKey(KeyCode.Return);
            EngineLoop.Step();
            Input.ReleaseKey(KeyCode.Return);
            EngineLoop.Run(0.1f);
            string now = log.text;
            Console.Write(now.StartsWith(shown) ? now.Substring(shown.Length) : now);
            shown = now;
        }
    }
}
