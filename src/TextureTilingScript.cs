/*
 * An editor helper: ticking updateTilingButton in the inspector sets the material's texture tiling
 * from tilingFactor.
 */
using UnityEngine;

public class TextureTilingScript : MonoBehaviour
{
    [SerializeField] private float tilingFactor;
    [SerializeField] private bool updateTilingButton;
    [SerializeField] private MeshRenderer meshRenderer;
    private void OnValidate()
    {
        if (updateTilingButton)
        {
            float newTiling = tilingFactor * transform.localScale.x;
            // This is sharedMaterial, so every renderer using it changes. A factor of 2 and an x
            // scale of 3 give tiling (6, 6).
            meshRenderer.sharedMaterial.mainTextureScale = new Vector2(newTiling, newTiling);
            updateTilingButton = false;
        }
    }
}
