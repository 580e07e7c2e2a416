/*
 * Blends two textures into a RenderTexture that is shown on this object's mesh, using compute
 * kernel 0. Start creates the target and binds the textures once. Each Update then works out a
 * morph amount from the player's distance and dispatches the kernel.
 */
using UnityEngine;

public class ImageMorphController : MonoBehaviour
{
    RenderTexture renderTexture;
    
    [SerializeField] private ComputeShader imageMorphShader;
    [SerializeField] private Texture2D image1;
    [SerializeField] private Texture2D image2;
    [SerializeField] private Texture2D noiseMap;

    [SerializeField] private Vector2Int size;

    [SerializeField] private float startMorphingDistance;
    [SerializeField] private float stopMorphingDistance;
    
    [SerializeField] private bool inverse;
    
    private void Start()
    {
        renderTexture = new RenderTexture(size.x, size.y, 24);
        // Random write access has to be enabled before Create so the compute shader can write into
        // the texture.
        renderTexture.enableRandomWrite = true;
        renderTexture.filterMode = FilterMode.Point;
        renderTexture.Create();
        
        // Reading .material gives this renderer its own material instance, so other objects that
        // share the material keep their texture.
        GetComponent<MeshRenderer>().material.mainTexture = renderTexture;
       
        
        SetShaderParameters();
    }

    private void Update()
    {
        RunComputeShader();
    }


    void SetShaderParameters()
    {
        imageMorphShader.SetTexture(0, "Result", renderTexture);
        imageMorphShader.SetTexture(0, "image1", image1);
        imageMorphShader.SetTexture(0, "image2", image2);
        imageMorphShader.SetTexture(0, "noiseMap", noiseMap);
    }

    void UpdateShaderParameters()
    {
        
        float distance = Vector3.Distance(PlayerData.instace.playerTransform.position, transform.position);
        // Maps distance to a clamped 0..1 value. With stop 2 and start 10, a distance of 6 gives
        // 0.5, a distance of 10 or more gives 1, and 2 or less gives 0.
        float morphPercent = Mathf.InverseLerp(stopMorphingDistance, startMorphingDistance, distance);
        
        if (inverse)
        {
            morphPercent = 1f - morphPercent;
        }
        
        imageMorphShader.SetFloat("morphPercent", morphPercent);
    }

    void RunComputeShader()
    {
        UpdateShaderParameters();
        // Divides each axis by 8 and adds one group, so a width of 100 gives 13 groups and a width
        // of 64 gives 9.
        imageMorphShader.Dispatch(0, size.x / 8 + 1, size.y / 8 + 1, 1);
    }
}
