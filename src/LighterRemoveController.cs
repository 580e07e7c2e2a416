/*
 * Keeps a scene-wide list of lighter objects so that all of them can be destroyed at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class LighterRemoveController : MonoBehaviour
{
    protected static LighterRemoveController s_instance;

    /// <summary>
    /// When no instance is stored, the getter adds a component to the GameController-tagged object,
    /// or to a new object, and returns it. Storing it is left to Awake, so s_instance is set only
    /// once that Awake has run.
    /// </summary>
    public static LighterRemoveController Instance
    {
        get
        {
            // if no instance currently exists for this object
            if (s_instance == null)
            {
                if (GameObject.FindWithTag("GameController") != null)
                    return GameObject.FindWithTag("GameController").AddComponent<LighterRemoveController>();
                // add an Instance component
                return new GameObject("LighterRemoveController").AddComponent<LighterRemoveController>();
            }
            // if there is already an Instance, return that
            return s_instance;
        }
    }

    List<GameObject> allLighters = new List<GameObject>();

    void Awake()
    {
        // A second component logs every holder and stays out of s_instance, so the first one keeps
        // the list.
        if (s_instance != null)
        {
            Debug.LogError("MORE THAN ONE LighterRemoveController IN THE SCENE");
            foreach (var item in FindObjectsOfType(typeof(LighterRemoveController)))
            {
                Debug.LogError(item.name + " Has LighterRemoveController", item);
            }
            return;
        }
        s_instance = this;
    }

    public void AddLighter(GameObject lighter)
    {
        allLighters.Add(lighter);
    }

    public void RemoveLighters()
    {
        // Entries already destroyed compare equal to null and are skipped. The list is then
        // replaced, so later AddLighter calls start fresh.
        for (int i = 0; i < allLighters.Count; i++)
        {
            if(allLighters[i] != null)
                Destroy(allLighters[i]);
        }
        allLighters = new List<GameObject>();
    }


}
