/*
 * Holds a camera offset as a position and Euler-angle pair and gives it vector-like arithmetic, so
 * that offsets can be summed, scaled, blended and randomized as one value. Each operator applies
 * the same operation to the two vectors separately. No operator converts the angles to rotations,
 * so Euler values add and interpolate component by component.
 */
using System;
using UnityEngine;

[Serializable]
public struct CameraDisplacement
{
    public Vector3 position;
    public Vector3 eulerAngles;

    public CameraDisplacement(Vector3 position, Vector3 eulerAngles)
    {
        this.position = position;
        this.eulerAngles = eulerAngles;
    }

    public static CameraDisplacement Zero => new(Vector3.zero, Vector3.zero);

    public static CameraDisplacement operator +(CameraDisplacement a, CameraDisplacement b)
    {
        return new CameraDisplacement(a.position + b.position, b.eulerAngles + a.eulerAngles);
    }

    public static CameraDisplacement operator -(CameraDisplacement a, CameraDisplacement b)
    {
        return new CameraDisplacement(a.position - b.position, a.eulerAngles - b.eulerAngles);
    }

    public static CameraDisplacement operator -(CameraDisplacement disp)
    {
        return new CameraDisplacement(-disp.position, -disp.eulerAngles);
    }

    public static CameraDisplacement operator *(CameraDisplacement coords, float number)
    {
        return new CameraDisplacement(coords.position * number, coords.eulerAngles * number);
    }

    public static CameraDisplacement operator *(float number, CameraDisplacement coords)
    {
        return coords * number;
    }

    public static CameraDisplacement operator /(CameraDisplacement coords, float number)
    {
        return new CameraDisplacement(coords.position / number, coords.eulerAngles / number);
    }


    /// <summary>
    /// Multiplies component by component: a position of (1,2,3) scaled by (2,0,1) gives (2,0,3),
    /// and the angles are treated the same way.
    /// </summary>
    public static CameraDisplacement Scale(CameraDisplacement a, CameraDisplacement b)
    {
        return new CameraDisplacement(Vector3.Scale(a.position, b.position), Vector3.Scale(b.eulerAngles, a.eulerAngles));
    }

    public static CameraDisplacement Lerp(CameraDisplacement a, CameraDisplacement b, float t)
    {
        return new CameraDisplacement(Vector3.Lerp(a.position, b.position, t), Vector3.Lerp(a.eulerAngles, b.eulerAngles, t));
    }

    /// <summary>
    /// Unlike operator *, this uses separate factors for position and angles; ScaledBy(0.5, 2)
    /// halves the offset and doubles the rotation.
    /// </summary>
    public CameraDisplacement ScaledBy(float posScale, float rotScale)
    {
        return new CameraDisplacement(position * posScale, eulerAngles * rotScale);
    }

    /// <summary>
    /// Each vector is normalized on its own, so the pair as a whole is not unit length, and a zero
    /// vector stays zero under Unity's normalized.
    /// </summary>
    public CameraDisplacement Normalized => new(position.normalized, eulerAngles.normalized);

    /// <summary>
    /// Draws two independent random points, each with a length of at most one, one for position and
    /// one for the angles.
    /// </summary>
    public static CameraDisplacement InsideUnitSpheres() => new(UnityEngine.Random.insideUnitSphere, UnityEngine.Random.insideUnitSphere);
}
