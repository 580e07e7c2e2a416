using FMODUnity;
using UnityEngine;

[CreateAssetMenu(fileName = "NewCutScene", menuName = "CutSceneSystem/Cutscene")]
public class CutsceneData : ScriptableObject
{
    [Header("Cutscene Data")]
    public Texture2D[] animationFrames;
    public int frameRate = 30;
    public EventReference CutsceneSnapshot;

    // list of audioclips for each frame in the cutscene
    public EventReference[] audioClips;

    [Tooltip("The delay in seconds before the cutscene starts.")]
    public float delayCutscene = 0f;

    //Gets the frame where you stop the snapshot based on the snapshot's stop time (in milliseconds).
    public int GetStopSnapShotFrame()
    {
        // This counts frames: 500 ms at 30 fps is 15 frames.
        int secondsFromEnd = Mathf.RoundToInt(500f / 1000f * frameRate);   // convert ms to frames
        // With 100 frames this returns 84. Any clip of 16 frames or fewer, including an empty one,
        // gives 0.
        return Mathf.Clamp(animationFrames.Length - 1 - secondsFromEnd, 0, animationFrames.Length - 1);
    }
}
