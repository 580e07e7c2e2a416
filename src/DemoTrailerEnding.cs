/*
 * Loads the main menu scene once the VideoPlayer on this object has passed a sixth of its clip and
 * stopped playing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DemoTrailerEnding : MonoBehaviour
{
    private UnityEngine.Video.VideoPlayer vp;
    private UnityEngine.Video.VideoClip vc;
    private int lenght;

    void Start()
    {
        vp = GetComponent<UnityEngine.Video.VideoPlayer>();
        vc = vp.clip;
        // For example, a 600-frame clip gives 100. Until playback passes that frame, a stopped
        // player does not count as finished.
        lenght = (int)vc.frameCount / 6;
    }

    void Update()
    {
        if ((int)vp.frame > lenght && !vp.isPlaying)
        {
            SceneManager.LoadScene("MainMenuReal");
        }
    }
}
