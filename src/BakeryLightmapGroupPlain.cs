/*
 * Lightmap group settings held as plain public fields: name, resolution, id, render and atlas
 * modes, bake flags, the sss fields, bias, parent name, LOD level and hole filling. It lacks
 * Serializable, so Unity does not serialize it.
 */
using UnityEngine;

public struct BakeryLightmapGroupPlain
{
    public string name;
    public int resolution;
    public int id;
    public int renderMode;
    public int renderDirMode;
    public int atlasPacker;
    public bool vertexBake;
    public bool containsTerrains;
    public bool probes;
    public bool isImplicit;
    public bool computeSSS;
    public int sssSamples;
    public float sssDensity;
    public float sssR;
    public float sssG;
    public float sssB;
    public float fakeShadowBias;
    public bool transparentSelfShadow;
    public bool flipNormal;
    public string parentName;
    public int sceneLodLevel;
    public bool autoResolution;
    public int holeFilling;
}
