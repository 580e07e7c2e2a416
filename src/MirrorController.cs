/*
 * Singleton that flips the screen image horizontally and records the state in
 * PlayerData.instace.isMirrored. It fires OnMirror or OnUnmirror after each change. Awake keeps
 * the first instance and only logs duplicates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MirrorController : MonoBehaviour
{
    private static MirrorController _instance;
    public static MirrorController Instance => _instance;

    public RawImage screenImage; // Assign the RawImage in the inspector
    public RawImage rightHandImage; // Assign the RawImage in the inspector
    public RawImage leftHandImage; // Assign the RawImage in the inspector

    public UnityEvent OnMirror = new UnityEvent();
    public UnityEvent OnUnmirror = new UnityEvent();

    private void Awake()
    {
        // A later instance logs every object carrying this component and returns without replacing
        // the first, so Instance keeps pointing at the original.
        if (_instance != null)
        {
            Debug.LogError($"MORE THAN ONE MirrorController IN THE SCENE");
            foreach (var component in FindObjectsOfType(typeof(MirrorController)))
            {
                Debug.LogError($"{component.name} Has MirrorController" , component);
            }
            return;
        }
        _instance = this;
    } 

    /// <summary>
    /// Decides from the flag stored in PlayerData, not from the image's current scale.
    /// </summary>
    public void ToggleMirror()
    {
        if (PlayerData.instace.isMirrored)
        {
            Unmirror();
        }
        else
        {
            Mirror();
        }
    }

    public void Mirror()
    {
        PlayerData.instace.isMirrored = true;
        // A negative X scale mirrors the image left to right; Unmirror restores a scale of 1.
        screenImage.transform.localScale = new Vector3(-1, 1, 1);
        Debug.Log("Player is getting mirrored.");
        OnMirror?.Invoke();
    }

    public void Unmirror()
    {
        PlayerData.instace.isMirrored = false;
        screenImage.transform.localScale = new Vector3(1, 1, 1);
        Debug.Log("Player is getting unmirrored.");
        OnUnmirror?.Invoke();
    }
}
