/*
 * ScriptableObject that describes one world as a set of scenes. It holds a read-only index, the
 * runtime scene name for each LevelType, and allSceneNames for membership checks. GetSceneName
 * maps a LevelType to its stored name, and LoadScenes hands the whole world to SceneController.
 */
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using Debug = UnityEngine.Debug;


[CreateAssetMenu(menuName = "World", fileName = "New World")]
public class World : ScriptableObject
{
    public int GetIndex => index;

    [ReadOnly,AllowNesting, InfoBox("If index is -1 it has not yet been added in worldindex"),SerializeField] private int index = -1;

    [AllowNesting] [ReadOnly] [Foldout("Names for runtime")] [InfoBox("These are needed for it to work in runtime. They are updated when the world is loaded in editor")]
    public string globalMainSceneName;
    [AllowNesting] [Foldout("Names for runtime")] [ReadOnly]
    public string beautyPassName;
    [AllowNesting] [Foldout("Names for runtime")] [ReadOnly]
    public string blockoutName;
    [AllowNesting] [Foldout("Names for runtime")] [ReadOnly]
    public string gameplayName;
    [AllowNesting] [Foldout("Names for runtime")] [ReadOnly]
    public string audioName;
    [AllowNesting] [Foldout("Names for runtime")] [ReadOnly]
    public string decorationsName;
    [AllowNesting] [Foldout("Names for runtime")] [ReadOnly]
    public string lightsName;
    [AllowNesting] [Foldout("Names for runtime")] [ReadOnly]
    public string speedsName;
    [AllowNesting] [Foldout("Names for runtime")] [ReadOnly]
    public string particlesName;
    [AllowNesting] [Foldout("Names for runtime")] [ReadOnly]
    public string blockersName;
    [AllowNesting] [Foldout("Names for runtime")] [ReadOnly]
    public string[] additionalScenesName;


    /// <summary>
    /// HasScene searches this array; LINQ Contains throws if it is null.
    /// </summary>
    [HideInInspector]
    public string[] allSceneNames;

    /// <summary>
    /// Checks if the scene belongs to this world
    /// </summary>
    /// <param name="scene"></param>
    /// <returns></returns>
    public bool HasScene(string scene)
    {
        // Exact, case-sensitive string comparison.
        return allSceneNames.Contains(scene);
    }


    public void SetIndex(int newIndex)
    {
    }

    [Button("LoadScenes", EButtonEnableMode.Always)]
    public void LoadScenes(bool onlyAddScenes = false)
    {
        // Delegates the whole world load to SceneController.
        SceneController.LoadWorld(this);
    }

    public string GetSceneName(LevelType level)
    {
        //Shows if I forgot to add it to all the levels
        switch (level)
        {
            case LevelType.BeautyPass:
                return beautyPassName;
            case LevelType.Blockout:
                return blockoutName;
            case LevelType.Gameplay:
                return gameplayName;
            case LevelType.Audio:
                return audioName;
            case LevelType.Decorations:
                return decorationsName;
            case LevelType.Lights:
                return lightsName;
            case LevelType.Speeds:
                return speedsName;
            case LevelType.Particles:
                return particlesName;
            case LevelType.Blockers:
                return blockersName;
            case LevelType.AdditionalScenes:
                if (additionalScenesName != null && additionalScenesName.Length > 0)
                {
                    // Only the first additional scene name is returned.
                    return additionalScenesName[0];
                }
                else
                {
                    Debug.LogWarning("Could not find additionalScenes");
                }
                break;
            case LevelType.All:
                //this one shouldn't return anything
                Debug.LogWarning("Can't return all scenenames");
                break;
        }
        // All, a missing additional scene, or any LevelType without a case ends here with an empty
        // string.
        return "";
    }

    public void OpenGlobalLevel()
    {
        // Only logs; it does nothing else at runtime.
        Debug.Log("This function should not be used outside of the editor",this);
    }
}
