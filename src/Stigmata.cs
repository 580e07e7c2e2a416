/*
 * Scene singleton that renders a secondary camera into cameraTexture and, while active, copies it
 * each frame through cameraMat into processedTexture. The static Enable, Disable and Toggle
 * methods create or release both textures and switch the camera's GameObject on or off. Awake
 * registers the first instance and leaves the effect disabled.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class Stigmata : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance to reach Awake; later instances only log errors and are not stored.
    /// </summary>
    private static Stigmata _instance;

    public Camera stigmataCamera;

    public RenderTexture cameraTexture;
    public RenderTexture processedTexture;

    public Material cameraMat;

    private bool isActive;


    void Awake(){
        if(_instance != null){
            Debug.LogError("MORE THAN ONE Stigmata IN THE SCENE");
            foreach(Object o in FindObjectsOfType(typeof(Stigmata))){
                Debug.LogError($"{o.name} Has Stigmata", o);
            }
        } else {
            _instance = this;
        }

        // Runs for every instance, including duplicates, and always acts on the registered one.
        Disable();
    }

    public static void Enable(){
        if(_instance == null){
            Debug.LogError("Theres no stigmata in the scene");
            return;
        }
        // Allocates both textures before the camera starts rendering into them.
        _instance.cameraTexture.Create();
        _instance.processedTexture.Create();
        _instance.stigmataCamera.gameObject.SetActive(true);
        _instance.isActive = true;
    }

    void Update(){
        if(!isActive) return;
        UpdateRenderTexture();
    }

    /// <summary>
    /// Releases the textures whenever this component is disabled, whatever isActive says.
    /// </summary>
    void OnDisable()
    {
        processedTexture.Release();
        cameraTexture.Release();
    }

    public static void Disable(){
        if(_instance == null){
            Debug.LogError("Theres no stigmata in the scene");
            return;
        }
        _instance.stigmataCamera.gameObject.SetActive(false);
        _instance.isActive = false;
        _instance.processedTexture.Release();
        _instance.cameraTexture.Release();
    }

    public static bool Toggle(){
        if(_instance == null){
            Debug.LogError("Theres no stigmata in the scene");
            return false;
        }
        if(_instance.isActive){
            Disable();
        }else{
            Enable();
        }
        // Returns the state after the switch.
        return _instance.isActive;
    }

    void UpdateRenderTexture() {
        // Processes the camera image through the material into the output texture.
        Graphics.Blit(cameraTexture, processedTexture, cameraMat);
    }

}
