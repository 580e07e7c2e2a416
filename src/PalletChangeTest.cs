/*
 * Blends a dithering material between two pairs of 3D palette textures. After Tab is pressed, each
 * frame mixes every texel of the first and second palettes into two working textures and binds
 * them as the material's _Primary and _Secondary. TogglePallete instead swaps whole palette pairs
 * on the material.
 */
using UnityEngine;

public class PalletChangeTest : MonoBehaviour
{
    public Material ditherMat;
    public Texture3D pallet1Main;
    public Texture3D pallet1Sec;
    public Texture3D pallet2Main;
    public Texture3D pallet2Sec;

    public Texture3D lerpedMat;
    public Texture3D lerpedMat2;


    bool lerping = false;
    float timer = 0f;
    Color[] pallet1MainColors;
    Color[] pallet2MainColors;
    Color[] blendedMainColors;

    Color[] pallet1SecColors;
    Color[] pallet2SecColors;

    Color[] blendedSecColors;

    // Start is called before the first frame update
    void Start()
    {
        // Read once here; each second palette needs at least as many pixels as the first, since
        // the loops index both by the first one's length, and the lerped textures must match that
        // length for SetPixels.
        pallet1MainColors = pallet1Main.GetPixels();
        pallet2MainColors = pallet2Main.GetPixels();
        pallet1SecColors = pallet1Sec.GetPixels();
        pallet2SecColors = pallet2Sec.GetPixels();
        blendedMainColors = new Color[pallet1MainColors.Length];
        blendedSecColors = new Color[pallet1SecColors.Length];

    }
    bool isPalOne = true;



    void TogglePallete()
    {
        isPalOne = !isPalOne;
        if (isPalOne)
        {
            ditherMat.SetTexture("_Primary", pallet1Main);
            ditherMat.SetTexture("_Secondary", pallet1Sec);
        }
        else
        {
            ditherMat.SetTexture("_Primary", pallet2Main);
            ditherMat.SetTexture("_Secondary", pallet2Sec);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Once started the blend keeps running, and Tab is ignored while it does.
        if(Input.GetKeyDown(KeyCode.Tab) && !lerping)
        {
            timer = 0;
            lerping = true;
        }
        if (lerping)
        {
            timer += Time.deltaTime;
            for (int i = 0; i < pallet1MainColors.Length; i++)
            {
                // Mathf.Lerp clamps t to 0..1, so sin(timer) reaches palette 2 at about 1.57 s,
                // returns to palette 1 by 3.14 s, then holds palette 1 until about 6.28 s while
                // the sine is negative.
                blendedMainColors[i] = LerpColor(pallet1MainColors[i], pallet2MainColors[i],Mathf.Sin(timer));
            }
            for (int i = 0; i < pallet1SecColors.Length; i++)
            {
                blendedSecColors[i] = LerpColor(pallet1SecColors[i], pallet2SecColors[i], Mathf.Sin(timer));
            }

            lerpedMat.SetPixels(blendedMainColors);
            lerpedMat.Apply();

            lerpedMat2.SetPixels(blendedSecColors);
            lerpedMat2.Apply();

            ditherMat.SetTexture("_Primary", lerpedMat);
            ditherMat.SetTexture("_Secondary",lerpedMat2);
        }

    }

    /// <summary>
    /// Alpha is not blended; the three-argument Color constructor sets it to 1.
    /// </summary>
    Color LerpColor(Color color1, Color color2, float t)
    {
        return new Color(
            Mathf.Lerp(color1.r, color2.r, t),
            Mathf.Lerp(color1.g, color2.g, t),
            Mathf.Lerp(color1.b, color2.b, t)
        );
    }
}
