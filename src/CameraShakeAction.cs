/*
 * Shakes the camera with a Perlin shake built from the inspector parameters; other scripts or a
 * play-mode inspector button can call it.
 */
using NaughtyAttributes;
using UnityEngine;

public class CameraShakeAction : MonoBehaviour
{
    [InfoBox("name is only there to make it easier to keep of track of what's what.")]
    [SerializeField]
    private string name = "";

    [SerializeField]
    private PerlinShake.Params shakeParam;

    [Button(enabledMode: EButtonEnableMode.Playmode)]
    public void Invoke()
    {
        CameraShaker.Shake(new PerlinShake(shakeParam, 10));
    }
}
