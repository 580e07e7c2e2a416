/*
 * Mirrors a set of eye tentacles on console lights. Each frame until solved, every entry's light
 * and emissive material turn green when its tentacle is green and black otherwise. On the final
 * console, all entries being green opens the gate through EyePuzzleManager and sets hasTriggered.
 * Update then runs the solved state once, turning everything cyanColor and closing the eyes.
 */
using UnityEngine;

[System.Serializable]
public class TentacleControllerCheck
{
    public EyeTentacleController eyeTentacleController;
    public GameObject caveLightObject;
    public Light consoleLight;
    /// <summary>
    /// Filled in by Start from caveLightObject's renderer, not from the inspector.
    /// </summary>
    public Material consoleLightMat;
}

public class CaveConsoleController : MonoBehaviour
{
    
    [SerializeField]
    Color greenColor = Color.green;
    
    [SerializeField]
    Color blackColor = Color.black;
    
    /// <summary>
    /// Not serialized, so it stays Color.blue whatever the inspector shows.
    /// </summary>
    Color cyanColor = Color.blue;
    
    [SerializeField]
    EyePuzzleManager eyePuzzleManager;
    
    [SerializeField]
    TentacleControllerCheck[] tentacleControllerChecks;

    bool hasTriggered = false;
    bool hasSetLightsGreen = false;
    [SerializeField]
    bool isFinalConsole = false;
    void Start()
    {
        foreach (TentacleControllerCheck t in tentacleControllerChecks)
        {
            MeshRenderer m = t.caveLightObject.GetComponent<MeshRenderer>();
            
            if (m != null)
            {
                // Renderer.material returns this renderer's own material instance, so setting
                // emission here affects only this light.
                t.consoleLightMat = m.material;
            }
            else
            {
                Debug.LogError("MeshRenderer not found for: " + t.caveLightObject.name);
            }
        }
    }

    private void Update()
    {
     
        if (!hasTriggered)
        {
            UpdateLights();
        }
        
        if (hasTriggered && !hasSetLightsGreen)
        {
            hasSetLightsGreen = true;
            PuzzleSolvedLights();
        }
    }

    public void UpdateLights()
    {
        float isGreenCounter = 0;
        
        for (int i = 0; i < tentacleControllerChecks.Length; i++)
        {
            if (tentacleControllerChecks[i].eyeTentacleController.isGreen)
            {
                isGreenCounter += 1;
                tentacleControllerChecks[i].consoleLight.color = greenColor;
                tentacleControllerChecks[i].consoleLightMat.SetColor("_EmissionColor", greenColor);
            }
            else
            {
                    tentacleControllerChecks[i].consoleLightMat.SetColor("_EmissionColor", blackColor);
                    tentacleControllerChecks[i].consoleLight.color = blackColor;
            }
        }

        // An empty array also passes, since 0 equals 0. Consoles without isFinalConsole never set
        // hasTriggered and keep updating their lights every frame.
        if (isGreenCounter == tentacleControllerChecks.Length && isFinalConsole && !hasTriggered)
        {
               
               
                hasTriggered = true;
                eyePuzzleManager.ForceOpenGate();
                Debug.Log("Open gate");
                
            }
        
        
    }

    void PuzzleSolvedLights()
    {
        for (int i = 0; i < tentacleControllerChecks.Length; i++)
        {
            
            tentacleControllerChecks[i].eyeTentacleController.PuzzleSolvedColor();
            tentacleControllerChecks[i].consoleLight.color = cyanColor;
            tentacleControllerChecks[i].consoleLightMat.SetColor("_EmissionColor", cyanColor);
        }
        eyePuzzleManager.CloseAllEyesForGood();
    }
}
