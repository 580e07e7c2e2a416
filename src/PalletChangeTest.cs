using UnityEngine;

/// <summary>
/// Blends two pairs of 3D palette textures into lerpedMat and lerpedMat2 and feeds them to
/// ditherMat.
/// </summary>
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
    Color[] colors1;
    Color[] colors2;
    Color[] newColors;

    Color[] colors3;
    Color[] colors4;

    Color[] newNewColors;

    // Start is called before the first frame update
    void Start()
    {
        colors1 = pallet1Main.GetPixels();
        colors2 = pallet2Main.GetPixels();
        colors3 = pallet1Sec.GetPixels();
        colors4 = pallet2Sec.GetPixels();
        // Pallet 2 textures need at least as many pixels as pallet 1, since they are indexed with
        // the pallet 1 lengths.
        newColors = new Color[colors1.Length];
        newNewColors = new Color[colors3.Length];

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
        if(Input.GetKeyDown(KeyCode.Tab) && !lerping)
        {
            timer = 0;
            // Once started, the blend keeps running every frame.
            lerping = true;
        }
        if (lerping)
        {
            timer += Time.deltaTime;
            for (int i = 0; i < colors1.Length; i++)
            {
                // Mathf.Lerp clamps t to 0–1, so sin(timer) gives a full blend to pallet 2 at
                // about 1.57 s. From about 3.14 s to 6.28 s sin is negative, so the blend holds at
                // pallet 1.
                newColors[i] = LerpColor(colors1[i], colors2[i],Mathf.Sin(timer));
            }
            for (int i = 0; i < colors3.Length; i++)
            {
                newNewColors[i] = LerpColor(colors3[i], colors4[i], Mathf.Sin(timer));
            }

            lerpedMat.SetPixels(newColors);
            lerpedMat.Apply();

            lerpedMat2.SetPixels(newNewColors);
            lerpedMat2.Apply();

            ditherMat.SetTexture("_Primary", lerpedMat);
            ditherMat.SetTexture("_Secondary",lerpedMat2);
        }

    }

    /// <summary>
    /// Alpha is dropped and the result uses the Color default of 1.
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
