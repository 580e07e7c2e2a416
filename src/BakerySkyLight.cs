using UnityEngine;

#if AMPLIFY_SHADER_EDITOR
#endif

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
[DisallowMultipleComponent]
public class BakerySkyLight : MonoBehaviour
{
	public string texName = "sky.dds";
	public Color color = Color.white;
	public float intensity = 1.0f;
	public int samples = 32;
	public bool hemispherical = false;
	public int bitmask = 1;
	public bool bakeToIndirect = true;
	public float indirectIntensity = 1.0f;
	public bool tangentSH = false;
	public bool correctRotation = false;

	public Cubemap cubemap;

	public int UID;

	public static int lightsChanged = 0;
	static GameObject objShownError = null;
}
