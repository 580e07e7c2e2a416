/*
 * Pressing Y flips the Volume between profiles A and B; the first press selects A because useA
 * starts false.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SwapVolumeProfile : MonoBehaviour
{
    public Volume volume;
    public VolumeProfile A;
    public VolumeProfile B;

    private bool useA;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Y))
        {
            useA = !useA;
            volume.profile = useA ? A : B;
        }
    }
}
