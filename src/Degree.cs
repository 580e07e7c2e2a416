/*
 * Four degrees in order, Linear at zero through Quadric at three.
 */
using UnityEngine;

public enum Degree { Linear, Quadratic, Cubic, Quadric };
