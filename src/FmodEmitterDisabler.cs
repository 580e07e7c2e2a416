using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Stops every playing StudioEventEmitter in one loaded scene. An empty scene name means the scene
/// this object belongs to.
/// </summary>
public class FmodEmitterDisabler : MonoBehaviour
{
    [Header("Scene Configuration")]
    [Scene]
    [SerializeField] private string targetSceneName; // Scene name field
    
    public void DisableEmitters()
    {
        // Use current scene if no scene name specified
        Scene targetScene;
        if (string.IsNullOrEmpty(targetSceneName))
        {
            targetScene = gameObject.scene;
        }
        else
        {
            // Find the target scene by name
            targetScene = SceneManager.GetSceneByName(targetSceneName);
            
            // GetRootGameObjects needs a valid, loaded scene, so an unknown or unloaded name only
            // logs a warning and returns.
            if (!targetScene.IsValid() || !targetScene.isLoaded)
            {
                Debug.LogWarning($"Scene '{targetSceneName}' is not loaded or doesn't exist!");
                return;
            }
        }
        
        // Find all StudioEventEmitters in the target scene
        List<FMODUnity.StudioEventEmitter> emitters = FindAllEmittersInScene(targetScene);
        
        Debug.Log($"Found {emitters.Count} FMOD emitters in scene '{targetScene.name}'");
        
        // Stop all found emitters
        foreach (FMODUnity.StudioEventEmitter emitter in emitters)
        {
            // The list also holds emitters on inactive objects. Only those reporting IsPlaying are
            // stopped and logged.
            if (emitter != null && emitter.IsPlaying())
            {
                emitter.Stop();
                Debug.Log($"Stopped emitter: {emitter.name}");
            }
        }
    }
    
    /// <summary>
    /// Returns an empty list, never null, when the scene has no emitters.
    /// </summary>
    private List<FMODUnity.StudioEventEmitter> FindAllEmittersInScene(Scene scene)
    {
        List<FMODUnity.StudioEventEmitter> emitters = new();
        
        // Get all root objects in the scene
        GameObject[] rootObjects = scene.GetRootGameObjects();
        
        foreach (GameObject rootObject in rootObjects)
        {
            // Search all children including inactive ones
            FMODUnity.StudioEventEmitter[] sceneEmitters = rootObject.GetComponentsInChildren<FMODUnity.StudioEventEmitter>(true);
            emitters.AddRange(sceneEmitters);
        }
        
        return emitters;
    }
}
