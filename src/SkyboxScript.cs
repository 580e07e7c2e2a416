/*
 * Spins the shared skybox material by writing elapsed time times rotSpeed to its _Rotation
 * property each frame.
 */
using UnityEngine;

public class SkyboxScript : MonoBehaviour
{
    [SerializeField] private float rotSpeed;

    private float time = 0;
    
    
    
    void Update()
    {
        time += Time.deltaTime;

        RenderSettings.skybox.SetFloat("_Rotation", time * rotSpeed);
    }
}
