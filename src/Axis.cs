/// <summary>
/// Three axes: X is zero, Y one, Z two; X is the default.
/// </summary>
public enum Axis
{
    X,
    Y,
    Z
}
