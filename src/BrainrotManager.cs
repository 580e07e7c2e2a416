using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Toggles a mode that shows two video images and plays both VideoPlayers, or hides them and stops
/// both. While the mode is on, Escape fires the animator's Play trigger.
/// </summary>
public class BrainrotManager : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    
    [SerializeField]
    private GameObject vidRawImage;
    
    [SerializeField]
    private GameObject vidRawImage2;
    
    [SerializeField]
    private VideoPlayer videoPlayer2;
    [SerializeField]
    private VideoPlayer videoplayer;

    private bool isBraintotMode = false;
    
    public void ToggleZoomerMode()
    {
        isBraintotMode = !isBraintotMode;
        vidRawImage.SetActive(isBraintotMode);
        vidRawImage2.SetActive(isBraintotMode);
        
        if (isBraintotMode)
        {
            videoplayer.Play();
            videoPlayer2.Play();
        }
        else
        {
            // Stop, unlike Pause, rewinds, so turning the mode back on plays each video from the
            // beginning.
            videoplayer.Stop();
            videoPlayer2.Stop();
        }
        
        Debug.Log(isBraintotMode);
    }

    void Update()
    {
        if (isBraintotMode)
        {
            if(Input.GetKeyDown(KeyCode.Escape))
                animator.SetTrigger("Play");
        }
    }
}
