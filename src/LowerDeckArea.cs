/// <summary>
/// Four areas valued zero to three, then All as the fifth value, four.
/// </summary>
public enum LowerDeckArea { Butchery, Babyroom, Werehouse, Wellroom, All };
