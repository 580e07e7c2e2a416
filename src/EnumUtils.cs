/// <summary>
/// Picks a power from 1 to 4 for Power.Evaluate, so Evaluate(0.5, Cubic) gives 0.125; an undefined
/// enum value returns the input unchanged.
/// </summary>
public enum Degree
{
    Linear,
    Quadratic,
    Cubic,
    Quadric
}

public static class Power
{
    public static float Evaluate(float value, Degree degree)
    {
        switch (degree)
        {
            case Degree.Linear:
                return value;
            case Degree.Quadratic:
                return value * value;
            case Degree.Cubic:
                return value * value * value;
            case Degree.Quadric:
                return value * value * value * value;
            default:
                return value;
        }
    }
}
