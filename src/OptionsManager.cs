/// <summary>
/// Holds nothing yet; HandMenuController imports it with `using static OptionsManager;`.
/// </summary>
public static class OptionsManager
{
}
