/*
 * Swaps the pair of 3D textures on a camera material. The first pair is applied at start, each C
 * press moves to the next pair, the index wraps at the end of the list, and the new pair's name is
 * logged.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaletteTesting : MonoBehaviour
{
    [SerializeField] private Material cameraMat;
    [SerializeField] private List<TexturePair> textureList; // Assign Texture3D pairs in Inspector
    private int currentTextureIndex = 0;

    void Start()
    {
        if (textureList.Count > 0)
        {
            SetMaterialTextures(textureList[currentTextureIndex]);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            CycleTextures();
        }
    }

    void CycleTextures()
    {
        // An empty list leaves the material untouched. With three pairs, the index runs 0, 1, 2,
        // 0.
        if (textureList.Count == 0) { return; }

        // Increment index and loop around when reaching the end
        currentTextureIndex = (currentTextureIndex + 1) % textureList.Count;

        // Apply new textures
        SetMaterialTextures(textureList[currentTextureIndex]);

        ErrorLog.Log("Switched palette to: " + textureList[currentTextureIndex].name + ".", true);
    }

    void SetMaterialTextures(TexturePair texturePair)
    {
        // These property names must exist on the material's shader. Both textures are set
        // together, so a pair is always applied as a whole.
        cameraMat.SetTexture("_Primary", texturePair.primary);
        cameraMat.SetTexture("_Secondary", texturePair.secondary);
    }

    [System.Serializable]
    public struct TexturePair
    {
        public Texture3D primary;   
        public Texture3D secondary;   
        public string name;           // seasonName for the pair
    }
}
