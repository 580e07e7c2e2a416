/*
 * Shares one render texture and one dither texture with every RawImage that has this component.
 * The static Update methods store the new texture and fire a static UnityEvent. Each instance
 * subscribes in Start, applies the stored values right away, and unsubscribes in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResolutionHandler : MonoBehaviour
{
    public RawImage image;
    public static UnityEngine.Events.UnityEvent<RenderTexture> onNewTex = new UnityEngine.Events.UnityEvent<RenderTexture>();
    public static UnityEngine.Events.UnityEvent<Texture> onNewDither = new UnityEngine.Events.UnityEvent<Texture>();
    /// <summary>
    /// Static so that a handler created after an update still gets the latest texture in its Start.
    /// </summary>
    static RenderTexture tex;
    static Texture dither;

    private const string material_pattern_field = "_Pattern";

   public static void UpdateRenderTex(RenderTexture newTex) 
   {
        tex = newTex;
        onNewTex?.Invoke(tex);
   } 

    public static void UpdaterDitherTex(Texture newTex)
    {
        dither = newTex;
        onNewDither?.Invoke(newTex);
    }

    /// <summary>
    /// Returns the shared render texture if one has been set, and otherwise returns the caller's
    /// own texture unchanged.
    /// </summary>
    public static RenderTexture CheckTexture(RenderTexture currentTex)
    {
        if(tex == null) return currentTex;

        return tex;
    }

    public static Texture CheckTexture(Texture currentTex)
    {
        if (tex == null) return currentTex;

        return tex;
    }
    
    private void Start()
    {
        //Grab image 
        if(image == null)
        {
            image = GetComponent<RawImage>(); 
        }   

        // With no RawImage found, the component disables itself before subscribing, so OnDestroy's
        // removals have nothing to remove.
        if(image == null)
        {
            enabled = false; 
            return; 
        }
        //Subscribe
        onNewTex.AddListener(UpdateRawImage);
        onNewDither.AddListener(UpdateDither);

        //Set the current tex
        image.texture = CheckTexture(image.texture);
        UpdateDither(dither);
    }

    public void UpdateRawImage(RenderTexture tex) 
    {
        image.texture = tex;
    }

    public void UpdateDither(Texture newTex)
    {
        // Writes the dither texture into the material's _Pattern property, then marks the material
        // dirty so the UI redraws with it.
        image.material?.SetTexture(material_pattern_field, newTex);
        image.SetMaterialDirty();
    }

    private void OnDestroy()
    {
        // Removing the listeners stops the static events from calling a destroyed handler.
        onNewTex.RemoveListener(UpdateRawImage);
        onNewDither.RemoveListener(UpdateDither);
    }
}
