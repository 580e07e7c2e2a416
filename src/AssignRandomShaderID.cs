/*
 * Gives each renderer a random 2D seed, plus the two end colors of a gradient, through a
 * MaterialPropertyBlock. Renderers that share one material can therefore differ without new
 * material instances. Awake draws a fresh seed and writes both values, Start writes them again,
 * and an inspector button draws a new seed. The component also runs in edit mode.
 */
using NaughtyAttributes;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class AssignRandomShaderID : MonoBehaviour
{
    private const float Hash = 124.56f;

    public Vector2 Seed = Vector2.zero;
    public Gradient gradient;

    void Awake()
    {
        DoSeeding(true);
    }

    Renderer MyRenderer
    {
        get
        {
            return GetComponent<Renderer>();
        }
    }
    static readonly int SeedID = Shader.PropertyToID("_SeedUV");

    void Start()
    {
        SetSeedInMaterial();
        SetGradientInMaterial();
    }

    void DoSeeding(bool force)
    {
        // Every caller passes force as true, so a new seed is drawn each time regardless of the
        // current value.
        if (Seed == Vector2.zero | force)
        {
            // Each component falls between 0 and 124.56, since Random.value spans 0 to 1.
            Seed = new Vector2(Random.value * Hash, Random.value * Hash);
            SetSeedInMaterial();
            SetGradientInMaterial();
            SetDirty();
            return;
        }
    }
    void SetGradientInMaterial()
    {
        var propBlock = new MaterialPropertyBlock();
        
        // The existing block is read first so the _Seed override survives when the colors are
        // added, and the reverse.
        MyRenderer.GetPropertyBlock(propBlock);
        propBlock.SetColor("_A", gradient.Evaluate(0f));
        propBlock.SetColor("_B", gradient.Evaluate(1f));
        MyRenderer.SetPropertyBlock(propBlock);
    }


    [Button("randomize new seed", EButtonEnableMode.Always)]
    public void NewSeed()
    {
        DoSeeding(true);
    }

    void SetSeedInMaterial()
    {
        MaterialPropertyBlock propBlock = new MaterialPropertyBlock();

        MyRenderer.GetPropertyBlock(propBlock);
        propBlock.SetVector("_Seed", Seed);
        MyRenderer.SetPropertyBlock(propBlock);
    }

    void SetDirty()
    {
    }
}
