/*
 * Thirty string constants, COLLECTABLE1 to COLLECTABLE30, give collectables fixed string
 * identifiers. Each is equal to its own name, and no two share a value. Because they are const,
 * their values are compiled into every assembly that uses them.
 */
using UnityEngine;

/// <summary>
/// Static, so it cannot be instantiated; members are reached as CollectableType.COLLECTABLE1 and so
/// on.
/// </summary>
public static class CollectableType
{

    #region Field

    /// <summary>
    /// The values are compared as ordinary strings, so with == the lowercase text collectable1 does
    /// not match COLLECTABLE1.
    /// </summary>
    public const string COLLECTABLE1 = "COLLECTABLE1";
    public const string COLLECTABLE2 = "COLLECTABLE2";
    public const string COLLECTABLE3 = "COLLECTABLE3";
    public const string COLLECTABLE4 = "COLLECTABLE4";
    public const string COLLECTABLE5 = "COLLECTABLE5";

    public const string COLLECTABLE6 = "COLLECTABLE6";
    public const string COLLECTABLE7 = "COLLECTABLE7";
    public const string COLLECTABLE8 = "COLLECTABLE8";
    public const string COLLECTABLE9 = "COLLECTABLE9";
    public const string COLLECTABLE10 = "COLLECTABLE10";

    public const string COLLECTABLE11 = "COLLECTABLE11";
    public const string COLLECTABLE12 = "COLLECTABLE12";
    public const string COLLECTABLE13 = "COLLECTABLE13";
    public const string COLLECTABLE14 = "COLLECTABLE14";
    public const string COLLECTABLE15 = "COLLECTABLE15";

    public const string COLLECTABLE16 = "COLLECTABLE16";
    public const string COLLECTABLE17 = "COLLECTABLE17";
    public const string COLLECTABLE18 = "COLLECTABLE18";
    public const string COLLECTABLE19 = "COLLECTABLE19";
    public const string COLLECTABLE20 = "COLLECTABLE20";

    public const string COLLECTABLE21 = "COLLECTABLE21";
    public const string COLLECTABLE22 = "COLLECTABLE22";
    public const string COLLECTABLE23 = "COLLECTABLE23";
    public const string COLLECTABLE24 = "COLLECTABLE24";
    public const string COLLECTABLE25 = "COLLECTABLE25";

    public const string COLLECTABLE26 = "COLLECTABLE26";
    public const string COLLECTABLE27 = "COLLECTABLE27";
    public const string COLLECTABLE28 = "COLLECTABLE28";
    public const string COLLECTABLE29 = "COLLECTABLE29";
    public const string COLLECTABLE30 = "COLLECTABLE30";

    #endregion
}
