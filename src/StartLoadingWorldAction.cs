/*
 * Asks the WorldAsyncHandler singleton to start loading either one world or every world in a list,
 * all at the same level type, and separately to allow the loaded scene to activate.
 */
using UnityEngine;
using NaughtyAttributes;

public class StartLoadingWorldAction : MonoBehaviour
{
    [HideIf("loadMultiple")]
    public World world;
    public bool loadMultiple;
    [ShowIf("loadMultiple")]
    public World[] worlds;
    
    public LevelType level     = LevelType.All;

    public void StartLoading()
    {
        // Only the field chosen by loadMultiple is read; the other is ignored.
        if (!loadMultiple) {
            WorldAsyncHandler.Instance.StartLoadingScene(world, level);
        } else {
            for (int i = 0; i < worlds.Length; i++) {
                WorldAsyncHandler.Instance.StartLoadingScene(worlds[i], level);
            }       
        }
    }

    public void AllowSceneTransition()
    {
        WorldAsyncHandler.Instance.AllowSceneLoad();
    }

}
