/*
 * Ties a method to the command text that runs it in the console.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public class ConsoleCommandAttribute : Attribute
{
    public string Command;
    public ConsoleCommandAttribute(string command)
    {
        Command = command;
    }
}
