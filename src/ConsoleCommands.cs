/*
 * Provides developer console commands as static methods, each tagged with a ConsoleCommand name,
 * taking its arguments as a string array and returning the message to display. Most commands
 * follow the same shape. A lone "help" argument returns a description plus the usage text. No
 * arguments resets or reports a value. A parsed argument sets that value on a game singleton such
 * as PlayerController, DebugGame, MainCameraMover or GameSettings. The only state kept between
 * calls is the position saved by teleport. The FMOD commands query the FMOD core and studio
 * systems through FMODUnity.RuntimeManager and catch exceptions, so failures come back as text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ConsoleCommands
{
    /// <summary>
    /// Position the player stood at before the last coordinate teleport. Vector3.zero doubles as
    /// "nothing saved yet", so a saved position exactly at the origin cannot be returned to.
    /// </summary>
    private static Vector3 lastTeleportPos = Vector3.zero;
    
    [ConsoleCommand("teleport")]
    public static string Teleport(string[] args)
    {
        string usageText = "Usage: teleport <x> <y> <z> if you have teleported; Typing 'teleport' will return you";
        if (args.Length == 1 && args[0] == "help") return $"Teleports the player to position \n{usageText}";
        // With no arguments the command returns to the saved position. Returning does not
        // overwrite that position, so repeated bare calls keep sending the player to the same
        // place.
        if (args.Length == 0)
        {
            if (lastTeleportPos == Vector3.zero) return "After you've teleported once, 'teleport' will return you to your original pos";
            PlayerController.Instance.TeleportToPointInstant(lastTeleportPos);
            return $"Returning player to last teleport pos at {lastTeleportPos}";
        }
        
        // Fewer than three arguments shows usage, and arguments after the third are ignored, so
        // "teleport 1 2 3 4" goes to (1, 2, 3).
        if(args.Length < 3) return usageText;
        
        // All three parses must succeed; the || chain stops at the first failure and the player is
        // not moved.
        if (!float.TryParse(args[0], out float x) ||
            !float.TryParse(args[1], out float y) ||
            !float.TryParse(args[2], out float z))
        {
            return "Invalid coordinates";
        }

        // The current position is saved before moving, so a later bare "teleport" brings the
        // player back here.
        lastTeleportPos = PlayerController.Instance.transform.position;
        PlayerController.Instance.TeleportToPointInstant(new Vector3(x, y, z));

        return $"Teleported player to {x}, {y}, {z}";
    }
    
    [ConsoleCommand("timescale")]
    public static string SetTimeScale(string[] args)
    {
        string usageText = "Usage: Timescale 'float' or just Timescale to reset";
        if (args.Length == 1 && args[0] == "help") return $"Sets the timescale \n{usageText}";
        // No arguments resets time to normal speed; more than one argument is rejected below.
        if (args.Length == 0)
        {
            Time.timeScale = 1f;
            return "Timescale reset to 1";
        }
        
        if(args.Length > 1) return usageText;
        
        if (!float.TryParse(args[0], out float timescale)) return "Invalid timescale";
        // Zero and negative values are refused, so this command cannot stop time; only the bare
        // form or a positive value changes it.
        if (timescale <= 0) return "Timescale cant be 0 or below";

        Time.timeScale = timescale;
        return $"Timescale set to {timescale}";
    }
    
    [ConsoleCommand("getpos")]
    public static string GetPosition(string[] args)
    {
        // Any arguments other than a lone "help" are ignored, and the position is still printed.
        if (args.Length == 1 && args[0] == "help") return $"Returns the players position \nUsage: Getpos";
        Vector3 pos = PlayerController.Instance.gameObject.transform.position;
        return $"Player is at {pos.x}, {pos.y}, {pos.z}";
    }
    
    [ConsoleCommand("noclip")]
    public static string Noclip(string[] args)
    {
        string usageText =
            $"Usage: Noclip to enter noclip or noclip (true/false or 1/0) to enable or disable the noclip bind 'V'";
        
        string enabled;
        
        // Only a single argument can change the bind. Zero arguments, two or more, or a single
        // unrecognised value such as "2" or "yes" all fall through to the toggle at the end.
        if (args.Length == 1)
        {
            //Help Text
            if (args[0] == "help") return $"Toggles noclip \n{usageText}";
            //Enable Bind
            if (args[0] == "true"
                || int.TryParse(args[0], out int value) && value == 1)
            {
                // Reached for "true" or any text int.TryParse reads as 1. The || short-circuits,
                // so "true" is never parsed, and "1.0" is not an int, so it falls through to the
                // toggle.
                DebugGame.Instance.enableNoclipBind = true;
                return $"Noclip bind 'V' enabled";
            }
            //Disable Bind
            if (args[0] == "false"
                || int.TryParse(args[0], out int value2) && value2 == 0)
            {
                DebugGame.Instance.enableNoclipBind = false;
                return "Noclip bind disabled";
            }
        }

        // ToggleNoClip's return value is used as the new state, so the message names the state
        // just switched to.
        enabled = DebugGame.Instance.ToggleNoClip() ? "enabled" : "disabled";
        return $"Noclip {enabled}";
    } 
    
    [ConsoleCommand("setgravity")]
    public static string SetGravity(string[] args)
    {
        string usageText =
            $"Usage: setgravity '<x> <y> <z>' to set new gravity or just setgravity to reset ";
        
        if (args.Length == 1 && args[0] == "help") return $"Sets the playergravity \n{usageText}";
        // No arguments restores the default gravity and reports whatever Gravity reads after the
        // reset.
        if (args.Length == 0)
        {
            PlayerController.Instance.ResetGravity();
            return $"Reset gravity to {PlayerController.Instance.Gravity}";
        }
            
        // As with teleport, fewer than three values shows usage and extra values are ignored.
        if(args.Length < 3) return usageText;
        
        if (!float.TryParse(args[0], out float x) ||
            !float.TryParse(args[1], out float y) ||
            !float.TryParse(args[2], out float z))
        {
            return "Invalid coordinates";
        }

        // The parsed values become the gravity vector as they are, with no normalising or limit.
        PlayerController.Instance.Gravity = new Vector3(x, y, z);

        return $"Gravity set to {x}, {y}, {z}";
    }
    
    [ConsoleCommand("setheight")]
    public static string SetHeight(string[] args)
    {
        string usageText =
            $"Usage: setheight '<float>' to set a new height or just setheight to reset ";

        // One argument is either "help" or the new modifier. Zero arguments resets it to 0, and
        // two or more fall to the invalid-arguments message.
        if (args.Length == 1)
        {
            if(args[0] == "help") return $"Sets the player height modifier \n{usageText}";
            if (!float.TryParse(args[0], out float height))
            {
                return "input was not a single float";
            }

            // There is no range check, so negative values are passed straight to MainCameraMover.
            MainCameraMover.instance.heightModifier = height;
            return $"Height set to {height}";
        }
        
        if (args.Length == 0)
        {
            MainCameraMover.instance.heightModifier = 0;
            return "Height reset";
        }
        
        return $"Invalid arguments \n{usageText}";
    }
    
    [ConsoleCommand("settabspeed")]
    public static string SetTabSpeed(string[] args)
    {
        string usageText =
            $"Usage: settabspeed '<float>' to set a timescale or just settabspeed to reset ";

        if (args.Length == 1)
        {
            if(args[0] == "help") return $"Sets the timescale value for the tab toggle \n{usageText}";
            if (!float.TryParse(args[0], out float tabSpeed))
            {
                return "input was not a float";
            }

            // Stored on DebugGame without a range check, so zero and negative values are accepted.
            DebugGame.Instance.tabSpeed = tabSpeed;
            return $"tab speed set to {tabSpeed}";
        }
        
        if (args.Length == 0)
        {
            // The returned message repeats 10 literally, so changing the reset value means
            // changing the message too.
            DebugGame.Instance.tabSpeed = 10f;
            return $"tab speed reset to 10";
        }
        
        return $"Invalid arguments \n{usageText}";
    }
    
    [ConsoleCommand("recursivespacesize")]
    public static string SetRecuriveSpaceSize(string[] args)
    {
        string usageText =
            $"Usage: recursivespacesize '<float>' to set the size  of the closest recursive space or just recursivespacesize to get the closest and its size";

        // Both branches search for the RecursiveSpace nearest the camera in the same way. With one
        // argument the nearest one is resized; with none, its name and size are reported.
        if (args.Length == 1)
        {
            if(args[0] == "help") return $"Sets the cubesize value for the closest recursive space \n{usageText}";
            if (!float.TryParse(args[0], out float size))
            {
                return "input was not a float";
            }

            // Object.FindObjectsOfType returns only active objects by default, so disabled spaces
            // are never chosen.
            RecursiveSpace[] recursiveSpaces = Object.FindObjectsOfType<RecursiveSpace>();
            if (recursiveSpaces.Length == 0)
            {
                return "could not find a recursiveSpace";
            }
            
            // The search is seeded with the first element, so the loop's comparison against itself
            // just skips it. Distances are measured from the camera, not from the player.
            RecursiveSpace closestRecursiveSpace = recursiveSpaces[0];
            float closestDistane = Vector3.Distance(closestRecursiveSpace.transform.position, MainCameraMover.instance.transform.position);

            foreach (RecursiveSpace recursiveSpace in recursiveSpaces)
            {
                float newdist = Vector3.Distance(recursiveSpace.transform.position, MainCameraMover.instance.transform.position);
                
                // Only a strictly smaller distance replaces the current pick, so on a tie the
                // earlier space in the array wins.
                if(newdist >= closestDistane) continue;
                
                closestRecursiveSpace = recursiveSpace;
                closestDistane = newdist;
            }

            closestRecursiveSpace.SetNewSize(size);
            return $"{closestRecursiveSpace.name} size got set to {size}";
        }
        
        if (args.Length == 0)
        {
            // This is the same nearest-to-camera search as in the resize branch; a change to one
            // copy should be mirrored in the other.
            RecursiveSpace[] recursiveSpaces = Object.FindObjectsOfType<RecursiveSpace>();
            if (recursiveSpaces.Length == 0)
            {
                return "could not find a recursiveSpace";
            }
            
            RecursiveSpace closestRecursiveSpace = recursiveSpaces[0];
            float closestDistane = Vector3.Distance(closestRecursiveSpace.transform.position, MainCameraMover.instance.transform.position);

            foreach (RecursiveSpace recursiveSpace in recursiveSpaces)
            {
                float newdist = Vector3.Distance(recursiveSpace.transform.position, MainCameraMover.instance.transform.position);
                
                if(newdist >= closestDistane) continue;
                
                closestRecursiveSpace = recursiveSpace;
                closestDistane = newdist;
            }
            
            return $"closest recursivespace is {closestRecursiveSpace.name} with size {closestRecursiveSpace.GetSize}";
        }
        
        return $"Invalid arguments \n{usageText}";
    }
    
    [ConsoleCommand("clearmovespeed")]
    public static string ClearMoveSpeed(string[] args)
    {
        string usageText =
            $"Usage: clearmovespeed to clear the players movespeed adjusters or clearMovespeed <string adjustername> to clear a specific one";

        // A single argument clears that named adjuster, and invalid arguments are reported if
        // ClearAdjuster returns false. Zero arguments, and also two or more, clear all adjusters.
        if (args.Length == 1)
        {
            if(args[0] == "help") return $"clears the movespeed adjusters value of the player \n{usageText}";
            if (PlayerSpeed.ClearAdjuster(args[0])) return $"Cleared {args[0]}";
            return $"Invalid args  \n{usageText}";
        }
        
        PlayerSpeed.ClearAllAdjusters();
        return $"Cleared Movespeed Adjusters";
    }
    
    [ConsoleCommand("crosssceneaction")]
    public static string CrosssceneAction(string[] args)
    {
        string usageText =
            $"Usage: crosssceneaction '<string>' to trigger that cross scene action";

        if (args.Length == 1 && args[0] == "help") return $"triggers a specified cross scene action \n{usageText}";
        if (args.Length == 0) return $"Invalid arguments \n{usageText}";
            
        // Only the first argument is used as the action name; further arguments are ignored.
        CrossSceneActionHandler crossSceneActionHandler = CrossSceneActionHandler.Instance;
        // The handler instance can be null, so it is checked before the lookup.
        if (crossSceneActionHandler == null) return "Cross scene action handler was null";

        if (crossSceneActionHandler.InvokeNamedAction(args[0])) return $"triggered {args[0]}";
        return "Could not find action";
    }

    [ConsoleCommand("setmousesensitivity")]
    public static string SetMouseSensitivity(string[] args)
    {
        string usageText =
            $"Usage: setmousesensitivity '<float>' to set the players mouse sensitivity or just setmousesensitivity to reset ";

        if (args.Length == 1)
        {
            if(args[0] == "help") return $"Sets the mouse sensitivity of the player \n{usageText}";
            if (!float.TryParse(args[0], out float moveSpeed))
            {
                return "input was not a float";
            }

            // There is no range check, so zero or negative sensitivity is stored as given. The
            // bare command resets it to 1.
            GameSettings.MouseSensitivity = moveSpeed;
            return $"player mouse sensitivity set to {moveSpeed}";
        }
        
        if (args.Length == 0)
        {
            GameSettings.MouseSensitivity = 1f;
            return $"player mouse sensitivity reset to {1}";
        }
        
        return $"Invalid arguments \n{usageText}";
    }

    [ConsoleCommand("toggletoneverb")]
    public static string ToggleToneverb(string[] args)
    {
        string usageText =
            $"Usage: toggletoneverb to toggle toneverb or toggletoneverb '<int>' 0-1 to set on or off ";

        if (args.Length == 1)
        {
            if(args[0] == "help") return $"Toggles the toneverb sound \n{usageText}";
            // Any integer is accepted. Greater than 0 enables and 0 or below disables, so "5"
            // enables and "-1" disables.
            if (!int.TryParse(args[0], out int enabled))
            {
                return "input was not a int";
            }

            bool enableToneverb = enabled > 0;

            // The manager check comes after parsing, so a bad number is reported even when no
            // manager exists.
            if (ToneVerbManager.Instance == null) return "Can't find toneverbmanager";
            
            if (enableToneverb)
            {
                // Toneverb and spatial processing are switched together so they end up in the same
                // state.
                ToneVerbManager.Instance.EnableToneverb();
                ToneVerbManager.Instance.EnableSpatial();
            }
            else
            {
                ToneVerbManager.Instance.DisableToneverb();
                ToneVerbManager.Instance.DisableSpatial();
            }
            
            return $"{(enableToneverb ? "Enabled " : "Disabled ")} Toneverb manager";
        }
        
        if (args.Length == 0)
        {
            if (ToneVerbManager.Instance == null) return "Can't find toneverbmanager";
            
            // The bare command toggles mute rather than enable. The message reports only the
            // toneverb result, and ToggleMuteSpatial's return value is not used.
            bool newState = ToneVerbManager.Instance.ToggleMuteToneverb();
            ToneVerbManager.Instance.ToggleMuteSpatial();
            
            return $"{(newState ? "Muted " : "Unmuted ")} Toneverb manager";
        }
        
        return $"Invalid arguments \n{usageText}";
    }
    
    [ConsoleCommand("dumpspeed")]
    public static string DumpSpeedAdjusters(string[] args)
    {
        if (args.Length == 1 && args[0] == "help")
        {
            return $"Displays all active speed adjusters and their multipliers\n" +
                   $"Usage: dumpspeed";
        }

        // Any argument other than a lone "help" is rejected.
        if (args.Length != 0)
        {
            return "Usage: dumpspeed";
        }

        var output = new System.Text.StringBuilder();
        output.AppendLine("=== Speed Adjusters Dump ===");
        output.AppendLine($"Current Speed: {PlayerSpeed.currentSpeed:F2}");
        output.AppendLine($"Total Multiplier: {PlayerSpeed.speedMultiplier:F2}");
        output.AppendLine();

        // speedAdjusters is a private static field of PlayerSpeed, read through reflection. If it
        // is renamed, made non-static or given a type other than Dictionary<string, (float, int)>,
        // the pattern match below fails and the fallback message is printed.
        var adjustersField = typeof(PlayerSpeed).GetField("speedAdjusters", 
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        
        // GetValue(null) works because the field is static. Item1 of each value is printed as the
        // multiplier and Item2 as the count.
        if (adjustersField?.GetValue(null) is Dictionary<string, (float, int)> adjusters)
        {
            if (adjusters.Count == 0)
            {
                output.AppendLine("No speed adjusters active");
            }
            else
            {
                output.AppendLine("Active Adjusters:");
                // Entries with a positive count are listed as active. The header is printed even
                // if every entry is inactive, and entries with a negative count appear in neither
                // list.
                foreach (var kvp in adjusters.Where(x => x.Value.Item2 > 0))
                {
                    output.AppendLine($"  {kvp.Key}: {kvp.Value.Item1:F2}x (count: {kvp.Value.Item2})");
                }

                // Show inactive entries (count = 0)
                var inactiveEntries = adjusters.Where(x => x.Value.Item2 == 0).ToList();
                // Count-zero entries get their own section, printed only if there is at least one.
                if (inactiveEntries.Any())
                {
                    output.AppendLine();
                    output.AppendLine("Inactive Adjusters (count = 0):");
                    foreach (var kvp in inactiveEntries)
                    {
                        output.AppendLine($"  {kvp.Key}: {kvp.Value.Item1:F2}x (count: {kvp.Value.Item2})");
                    }
                }
            }
        }
        else
        {
            output.AppendLine("Could not access speed adjusters data");
        }

        return output.ToString();
    }
    
    #region Volume Commands
    
    [ConsoleCommand("setmastervolume")]
    public static string SetMasterVolume(string[] args)
    {
        string usageText =
            $"Usage: setmastervolume '<float>' to set master volume (0-1) or just setmastervolume to get current volume";

        // One argument sets the volume, zero arguments reports the current value, and two or more
        // give usage. The same pattern is repeated for music, SFX and ambience.
        if (args.Length == 1)
        {
            if(args[0] == "help") return $"Sets the master volume \n{usageText}";
            if (!float.TryParse(args[0], out float volume))
            {
                return "Input was not a float";
            }

            // Out-of-range input is still applied after clamping, with the message noting the
            // clamp. For example, 1.5 is set as 1.00 and -0.2 as 0.00.
            if (volume < 0f || volume > 1f)
            {
                float clampedVolume = Mathf.Clamp01(volume);
                GameSettings.SetMasterVolume(clampedVolume);
                return $"Volume out of range (0-1). Master volume set to {clampedVolume:F2}";
            }

            GameSettings.SetMasterVolume(volume);
            return $"Master volume set to {volume:F2}";
        }
        
        if (args.Length == 0)
        {
            float currentVolume = GameSettings.GetMasterVolume();
            return $"Current master volume: {currentVolume:F2}";
        }
        
        return $"Invalid arguments \n{usageText}";
    }
    
    [ConsoleCommand("setmusicvolume")]
    public static string SetMusicVolume(string[] args)
    {
        string usageText =
            $"Usage: setmusicvolume '<float>' to set music volume (0-1) or just setmusicvolume to get current volume";

        if (args.Length == 1)
        {
            if(args[0] == "help") return $"Sets the music volume \n{usageText}";
            if (!float.TryParse(args[0], out float volume))
            {
                return "Input was not a float";
            }

            // Clamped the same way as master volume, so 1.5 becomes 1.00.
            if (volume < 0f || volume > 1f)
            {
                float clampedVolume = Mathf.Clamp01(volume);
                GameSettings.SetMusicVolume(clampedVolume);
                return $"Volume out of range (0-1). Music volume set to {clampedVolume:F2}";
            }

            GameSettings.SetMusicVolume(volume);
            return $"Music volume set to {volume:F2}";
        }
        
        if (args.Length == 0)
        {
            float currentVolume = GameSettings.GetMusicVolume();
            return $"Current music volume: {currentVolume:F2}";
        }
        
        return $"Invalid arguments \n{usageText}";
    }
    
    [ConsoleCommand("setsfxvolume")]
    public static string SetSFXVolume(string[] args)
    {
        string usageText =
            $"Usage: setsfxvolume '<float>' to set SFX volume (0-1) or just setsfxvolume to get current volume";

        if (args.Length == 1)
        {
            if(args[0] == "help") return $"Sets the SFX volume \n{usageText}";
            if (!float.TryParse(args[0], out float volume))
            {
                return "Input was not a float";
            }

            // Clamped the same way as master volume, so -0.2 becomes 0.00.
            if (volume < 0f || volume > 1f)
            {
                float clampedVolume = Mathf.Clamp01(volume);
                GameSettings.SetSFXVolume(clampedVolume);
                return $"Volume out of range (0-1). SFX volume set to {clampedVolume:F2}";
            }

            GameSettings.SetSFXVolume(volume);
            return $"SFX volume set to {volume:F2}";
        }
        
        if (args.Length == 0)
        {
            float currentVolume = GameSettings.GetSFXVolume();
            return $"Current SFX volume: {currentVolume:F2}";
        }
        
        return $"Invalid arguments \n{usageText}";
    }
    
    [ConsoleCommand("setambiencevolume")]
    public static string SetAmbienceVolume(string[] args)
    {
        string usageText =
            $"Usage: setambiencevolume '<float>' to set ambience volume (0-1) or just setambiencevolume to get current volume";

        if (args.Length == 1)
        {
            if(args[0] == "help") return $"Sets the ambience volume \n{usageText}";
            if (!float.TryParse(args[0], out float volume))
            {
                return "Input was not a float";
            }

            // Clamped to the 0–1 range like the other volume commands before being applied.
            if (volume < 0f || volume > 1f)
            {
                float clampedVolume = Mathf.Clamp01(volume);
                GameSettings.SetAmbienceVolume(clampedVolume);
                return $"Volume out of range (0-1). Ambience volume set to {clampedVolume:F2}";
            }

            GameSettings.SetAmbienceVolume(volume);
            return $"Ambience volume set to {volume:F2}";
        }
        
        if (args.Length == 0)
        {
            float currentVolume = GameSettings.GetAmbienceVolume();
            return $"Current ambience volume: {currentVolume:F2}";
        }
        
        return $"Invalid arguments \n{usageText}";
    }
    
    #endregion
    
    #region FMOD Commands
    
    [ConsoleCommand("getfmodparameter")]
    public static string GetFMODParameter(string[] args)
    {
        string usageText =
            $"Usage: getfmodparameter '<parameter_name>' to get the value of an FMOD global parameter";

        if (args.Length == 1)
        {
            if(args[0] == "help") return $"Gets the value of an FMOD global parameter \n{usageText}";
            
            string parameterName = args[0];
            // The name is passed through unchanged; the value comes from AudioManager and is shown
            // to two decimals.
            float value = AudioManager.GetGlobalParameterValue(parameterName);
            return $"FMOD parameter '{parameterName}': {value:F2}";
        }
        
        if (args.Length == 0)
        {
            return $"Missing parameter name \n{usageText}";
        }
        
        return $"Invalid arguments \n{usageText}";
    }
    
    [ConsoleCommand("fmodvoices")]
    public static string FMODVoices(string[] args)
    {
        string usageText = $"Usage: fmodvoices to get current FMOD voice usage statistics";
        if (args.Length == 1 && args[0] == "help") return $"Shows current FMOD voice usage statistics \n{usageText}";
        // Any argument other than a lone "help" is rejected.
        if (args.Length != 0) return $"No arguments needed \n{usageText}";

        try
        {
            // The two-output overload gives total and real channel counts, and their difference is
            // shown as virtual. For example, 40 total and 32 real gives 8 virtual.
            var result = FMODUnity.RuntimeManager.CoreSystem.getChannelsPlaying(out int channels, out int realChannels);
            if (result == FMOD.RESULT.OK)
            {
                return $"=== FMOD Voice Usage ===\n" +
                       $"Total Channels: {channels}\n" +
                       $"Real Channels: {realChannels}\n" +
                       $"Virtual Channels: {channels - realChannels}\n" +
                       $"=======================";
            }
            else
            {
                // If that call fails, the single-count overload is tried. If that also fails, its
                // error code is reported.
                result = FMODUnity.RuntimeManager.CoreSystem.getChannelsPlaying(out int simpleChannels);
                if (result == FMOD.RESULT.OK)
                {
                    return $"FMOD Channels Playing: {simpleChannels}";
                }
                return $"FMOD Error: {result}";
            }
        }
        catch (System.Exception ex)
        {
            return $"Error: {ex.Message}";
        }
    }
    
    [ConsoleCommand("fmodeventinfo")]
    public static string FMODEventInfo(string[] args)
    {
        string usageText = $"Usage: fmodeventinfo <event_path> to get instance count, basic info, and positions for an FMOD event";
        
        // With no arguments the missing-path message is returned.
        if (args.Length < 1) return args.Length == 0 ? $"Missing event path \n{usageText}" : $"Invalid arguments \n{usageText}";
        // Only the first argument is checked for "help".
        if (args[0] == "help") return $"Shows instance count, basic info, and positions of playing instances for an FMOD event \n{usageText}";

        // All arguments are joined with single spaces, so a path split at its spaces is rebuilt.
        // For example, "event:/Amb" and "Loop" become "event:/Amb Loop".
        string eventPath = string.Join(" ", args); // Allow spaces in event path

        try
        {
            // getEvent resolves the path. A non-OK result is returned together with the path that
            // was looked up.
            var result = FMODUnity.RuntimeManager.StudioSystem.getEvent(eventPath, out FMOD.Studio.EventDescription eventDescription);
            if (result != FMOD.RESULT.OK)
            {
                return $"FMOD Error: Could not find event '{eventPath}' - {result}";
            }

            // Get instance count
            result = eventDescription.getInstanceCount(out int instanceCount);
            // The instance list is fetched alongside the count, but only the count call's result
            // is checked below.
            eventDescription.getInstanceList(out FMOD.Studio.EventInstance[] events);
            
            if (result != FMOD.RESULT.OK)
            {
                return $"FMOD Error getting instance count: {result}";
            }

            eventDescription.is3D(out bool is3D);
            
            string info = $"=== Event: {eventPath} ===\n";
            info += $" Instance Count: {instanceCount}\n";
            info += $" Is 3D: {is3D}\n";
            
            // With no instances the output ends here without walking the list.
            if (instanceCount == 0)
            {
                info += "\n No active instances";
                return info + "\n========================";
            }

            foreach (var instance in events)
            {

                var instanceResult = instance.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE state);
                
                // Positions are printed only for instances whose playback state is PLAYING. They
                // are shown as FMOD stores them, without the AudioManager.FmodToUnity conversion
                // that fmodlistener applies.
                if(state == (FMOD.Studio.PLAYBACK_STATE.PLAYING)){
                    instance.get3DAttributes(out FMOD.ATTRIBUTES_3D attributes);
                    info += $"\n Pos: x.{attributes.position.x} y.{attributes.position.y} z.{attributes.position.z}";
                }
            }

            info += "\n========================";
            return info;
        }
        catch (System.Exception ex)
        {
            return $"Error getting event info: {ex.Message}";
        }
    }
    
    [ConsoleCommand("fmodlistener")]
    public static string FMODListener(string[] args)
    {
        string usageText = $"Usage: fmodlistener to get the current FMOD listener position, forward, and up vectors";
        
        if (args.Length == 1 && args[0] == "help") return $"Shows the current FMOD listener attributes (as FMOD sees them) \n{usageText}";
        
        if (args.Length != 0) return $"No arguments needed \n{usageText}";

        try
        {
            // Listener index 0 is queried. Velocity is filled by the call but is not displayed.
            var result = FMODUnity.RuntimeManager.CoreSystem.get3DListenerAttributes(
                0, 
                out FMOD.VECTOR position, 
                out FMOD.VECTOR velocity, 
                out FMOD.VECTOR forward, 
                out FMOD.VECTOR up);
            
            if (result == FMOD.RESULT.OK)
            {
                // Convert FMOD coordinates back to Unity for display
                Vector3 unityPos = AudioManager.FmodToUnity(position);
                // Forward and up are converted the same way as the position, so all three read in
                // Unity's coordinates.
                Vector3 unityForward = AudioManager.FmodToUnity(forward);
                Vector3 unityUp = AudioManager.FmodToUnity(up);
                
                return $"=== FMOD Listener Attributes ===\n" +
                       $"Position: {unityPos}\n" +
                       $"Forward: {unityForward}\n" +
                       $"Up: {unityUp}\n" +
                       $"================================";
            }
            else
            {
                return $"FMOD Error: {result}";
            }
        }
        catch (System.Exception ex)
        {
            return $"Error: {ex.Message}";
        }
    }
    
    #endregion
}
