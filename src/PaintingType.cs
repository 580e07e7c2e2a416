/// <summary>
/// None is zero; five painting kinds follow, valued one to five.
/// </summary>
public enum PaintingType { None, Meadow, Bridge, Cottage, Winter, Warm_Winter };
