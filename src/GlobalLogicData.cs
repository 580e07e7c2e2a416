/*
 * Keeps one persistent holder of two UI RawImages, reachable through Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalLogicData : MonoBehaviour
{
    private static GlobalLogicData _instance;


    public RawImage screenTexture;
    public RawImage transitionTexture;

    public static GlobalLogicData Instance { get { return _instance; } }

    private void Awake()
    {
        // Detaching first matters because DontDestroyOnLoad works only on root objects. Any later
        // duplicate is destroyed at once, so the first instance is the one kept.
        if(transform.parent != null)
        {
            transform.parent = null;

        }

        if (_instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
