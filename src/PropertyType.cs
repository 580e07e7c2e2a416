/*
 * Three kinds: Property zero, Material one, Blendshape two; Property is the default.
 */
using UnityEngine;

public enum PropertyType { Property, Material, Blendshape };
