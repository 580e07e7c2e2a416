/// <summary>
/// Explicit values: Metal zero, Wood one, Gore three; no member is two.
/// </summary>
public enum LadderType { Metal = 0, Wood = 1, Gore = 3 };
