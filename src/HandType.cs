/// <summary>
/// Right is zero and the default; Left is one.
/// </summary>
public enum HandType { Right, Left, };
