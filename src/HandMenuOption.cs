/*
 * Serializable settings for one option: an enabled flag, a 2D position offset and its
 * HandMenuOptionType.
 */
using UnityEngine;

[System.Serializable]
public class HandMenuOption
{
    public bool enabled;

    public Vector2 positionOffset;

    public HandMenuOptionType optionType;
}
