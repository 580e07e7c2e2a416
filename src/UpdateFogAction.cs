/*
 * Pushes preset fog distance, falloff and time to a FogController when UpdateFogValues is called,
 * and optionally a new target fog color.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Rendering;

public class UpdateFogAction : MonoBehaviour
{
    [SerializeField] private FogController fogController;
    [SerializeField] private float distance;
    [SerializeField] private float falloff;
    [SerializeField] private float time;
    
    public bool set_new_fog_color;
    [ShowIf("set_new_fog_color")] public ColorParameter newFogColor;
    
    public void UpdateFogValues()
    {
        if (fogController == null) return;
        fogController.SetFog(distance, falloff, time);
        // The color is sent only when the flag is set.
        if (set_new_fog_color)
            fogController.SetTargetFogColor(newFogColor);
    }
}
