using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Copies the RawImage's texture into its material's _MainTex so the material's shader draws that
/// texture.
/// </summary>
public class ViewmodelTextureToMaterial : MonoBehaviour
{
    public RawImage rawImage;
    // Start is called before the first frame update
    void Start()
    {
        rawImage = GetComponent<RawImage>();
        if (rawImage != null && rawImage.texture != null)
        {
            // Access the material of the RawImage
            if (rawImage.material == null)
            {
                Debug.LogError("RawImage does not have a material assigned.");
                return;
            }

            // Set the RawImage's texture into the material's _MainTex property
            rawImage.material.SetTexture("_MainTex", rawImage.texture);
        }
        else
        {
            Debug.LogError("RawImage or its texture is null.");
        }
    }
    private void Update()
    {
        // Repeated every frame so a texture swapped at runtime reaches the material.
        rawImage.material.SetTexture("_MainTex", rawImage.texture);
    }
}
