/*
 * Serializable record linking a navigation object to its four directional neighbours by index.
 */
using UnityEngine;

[System.Serializable]
public class NavigationNode
{
    public SettingsNavigationObject navigationObject;

    [Header("Navigation Links - -1 means none")]
    public int upIndex = -1;
    public int downIndex = -1;
    public int leftIndex = -1;
    public int rightIndex = -1;
}
