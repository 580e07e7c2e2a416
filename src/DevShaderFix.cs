/*
 * Sets "_Alpha" to 0 on every material in a MaterialList loaded from the Resources asset
 * "DebugMaterials". It does this on Start when fixOnStart is set, or whenever ChangeMaterials is
 * called, and the loaded list is cached in a static field.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class DevShaderFix : MonoBehaviour
{
    public bool fixOnStart = true;
    public static MaterialList materialList;

    public static void ChangeMaterials()
    {
        if (materialList == null)
        {
            // Loading happens only while the cached list is null. A missing asset leaves the field
            // null, so the next call tries again.
            materialList = Resources.Load<MaterialList>("DebugMaterials");

            if (materialList == null)
            {
                Debug.LogWarning("DebugMaterials asset not found. Create one in 'Resources' folder.");
                return;
            }
        }

        for (int i = 0; i < materialList.materials.Length; i++)
        {
            materialList.materials[i].SetFloat("_Alpha", 0);
        }
    }

    private void Start()
    {
        if (fixOnStart)
        {
            ChangeMaterials();
        }
    }

    static int amount;
}
