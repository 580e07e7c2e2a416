/*
 * Quits the application once the VideoPlayer on this object has passed a sixth of its clip and
 * stopped.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndSceneScript : MonoBehaviour
{
    UnityEngine.Video.VideoPlayer vp;
    UnityEngine.Video.VideoClip vc;
    int lenght;
    void Start()
    {
        vp = GetComponent<UnityEngine.Video.VideoPlayer>();
        vc = vp.clip;
        lenght = (int)vc.frameCount/6;
    }

    void Update()
    {
        if((int)vp.frame > lenght && !vp.isPlaying)
        {
            // In the Unity editor this call has no effect, so the check keeps firing every frame
            // there.
            Application.Quit();
        }
    }
}
