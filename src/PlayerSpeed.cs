/*
 * Computes the player's walking speed as a base constant times the product of named multipliers.
 * Each source key stores one multiplier and a reference count, so several callers can add the same
 * source and each removes its own share. Any change marks the cached product dirty, and
 * speedMultiplier recomputes it only on the next read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PlayerSpeed
{
    public const float DEFAULT_SPEED = 3.3f;
    public static float currentSpeed => DEFAULT_SPEED * speedMultiplier;

    private static Dictionary<string, (float multiplier, int count)> speedAdjusters = new Dictionary<string, (float, int)>();

    private static float _cachedMultiplier = 1f;
    private static bool _isDirty = true;

    public static float speedMultiplier
    {
        get
        {
            if (_isDirty)
            {
                // Example: entries "crouch" (0.5, 1) and "wet" (0.8, 2) give 1 × 0.5 × 0.8 = 0.4,
                // so currentSpeed is 3.3 × 0.4 = 1.32. Each source counts once no matter how many
                // references it holds.
                _cachedMultiplier = speedAdjusters
                    .Where(kvp => kvp.Value.count > 0)
                    .Aggregate(1f, (current, kvp) => current * kvp.Value.multiplier);
                _isDirty = false;
            }
            return _cachedMultiplier;
        }
    }

    public static void AddAdjuster(string source, float multiplier)
    {
        if (speedAdjusters.ContainsKey(source))
        {
            var current = speedAdjusters[source];
            // A repeated add keeps the first multiplier and only raises the count; use
            // SetAdjusterValue to change the value.
            speedAdjusters[source] = (current.multiplier, current.count + 1);
        }
        else
        {
            speedAdjusters[source] = (multiplier, 1);
        }
        _isDirty = true;
    }

    public static void RemoveAdjuster(string source)
    {
        if (speedAdjusters.ContainsKey(source))
        {
            var current = speedAdjusters[source];
            // Drops one reference and deletes the entry with its last one. An unknown source
            // changes nothing and leaves the cache as it is.
            if (current.count > 1)
            {
                speedAdjusters[source] = (current.multiplier, current.count - 1);
            }
            else
            {
                speedAdjusters.Remove(source);
            }
            _isDirty = true;
        }
    }

    public static bool HasAdjuster(string source)
    {
        return speedAdjusters.ContainsKey(source) && speedAdjusters[source].count > 0;
    }

    public static int GetAdjusterCount(string source)
    {
        return speedAdjusters.ContainsKey(source) ? speedAdjusters[source].count : 0;
    }

    public static void SetAdjusterValue(string source, float newMultiplier)
    {
        // Only existing sources are updated; an unknown source is not created.
        if (speedAdjusters.ContainsKey(source))
        {
            var current = speedAdjusters[source];
            speedAdjusters[source] = (newMultiplier, current.count);
            _isDirty = true;
        }
    }

    public static float GetAdjusterValue(string source)
    {
        return speedAdjusters.ContainsKey(source) ? speedAdjusters[source].multiplier : 1f;
    }

    public static void ClearAllAdjusters()
    {
        speedAdjusters.Clear();
        _isDirty = true;
    }

    /// <summary>
    /// Removes the entry whatever its count, unlike RemoveAdjuster, and reports whether it existed.
    /// </summary>
    public static bool ClearAdjuster(string source)
    {
        if (speedAdjusters.Remove(source))
        {
            _isDirty = true;
            return true;
        }
        return false;
    }
}
