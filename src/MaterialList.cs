/*
 * Asset type, creatable from the Tools menu, holding an array of materials.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MaterialList", menuName = "Tools/Material List")]
public class MaterialList : ScriptableObject
{
	public Material[] materials;
}
