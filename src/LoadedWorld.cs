using System;

/// <summary>
/// A world and the levels of it to load, as listed for the short demo in MainMenuOptions.
/// </summary>
[Serializable]
public class LoadedWorld
{
    public World world;
    public LevelType levels = LevelType.All;
}
