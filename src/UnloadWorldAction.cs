/*
 * Inspector-triggered action that unloads each listed World through SceneController, either whole
 * or, when UnloadSpecific is set, only the chosen LevelType from every world.
 */
using NaughtyAttributes;
using UnityEngine;

public class UnloadWorldAction : MonoBehaviour
{
    public World[] worlds;

    public bool UnloadSpecific;

    [ShowIf("UnloadSpecific")] 
    public LevelType level;

    [Button("Unload World", EButtonEnableMode.Playmode)]
    public void UnloadWorld()
    {
        foreach (World world in worlds)
        {
            if(!UnloadSpecific)
                SceneController.UnloadWorld(world);
            else
            {
                SceneController.UnloadSpecificLevel(world, level);
            }
        }
    }
}
