// Stand-in for UnityEngine.Video (VideoPlayer, VideoClip): playback state is kept and the play head advances with game time; no frames are decoded.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public sealed class VideoClip : Object
    {
        public double length { get; set; }
        public double frameRate { get; set; } = 30.0;
        public ulong frameCount { get => (ulong)System.Math.Round(length * frameRate); set => length = frameRate > 0 ? value / frameRate : 0; }
    }

    public sealed class VideoPlayer : Behaviour, ITicked
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public event EventHandler started;

        readonly Dictionary<ushort, float> volumes = new Dictionary<ushort, float>();
        readonly Dictionary<ushort, AudioSource> audioTargets = new Dictionary<ushort, AudioSource>();
        bool playing, paused, prepared;
        VideoClip clipValue;
        string urlValue = "";

        public VideoPlayer() { FrameTicker.Register(this); }

        public VideoSource source { get; set; }
        public VideoClip clip { get => clipValue; set { clipValue = value; prepared = false; } }
        public string url { get => urlValue; set { urlValue = value ?? ""; prepared = false; } }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public RenderTexture targetTexture { get; set; }
        public bool isPlaying => playing && !paused;
        public bool isPrepared => prepared;
        public double time { get; set; }
        double FrameRate => clipValue != null ? clipValue.frameRate : 30.0;
        public long frame { get => (long)System.Math.Floor(time * FrameRate); set => time = value / FrameRate; }

        public void Prepare()
        {
            // Preparation finishes at once and prepareCompleted fires inside this call; in Unity,
            // Prepare works asynchronously and the event comes later.
            if (prepared) return;
            prepared = true;
            prepareCompleted?.Invoke(this);
        }
        public void Play()
        {
            Prepare();
            bool wasPlaying = isPlaying;
            playing = true; paused = false;
            if (!wasPlaying) started?.Invoke(this);
        }
        public void Pause() { if (!prepared) Prepare(); playing = true; paused = true; }
        public void Stop() { playing = paused = false; prepared = false; time = 0.0; }

        /// <summary>
        /// Both calls only store the value by track; no audio is played or routed, unlike Unity,
        /// where these set where and how loud the clip's audio plays.
        /// </summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) => audioTargets[trackIndex] = source;
        public void SetDirectAudioVolume(ushort trackIndex, float volume) => volumes[trackIndex] = volume;

        // The play head follows unscaled time, as the engine's default DSP clock does. On reaching the clip's end: loopPointReached fires; a looping player starts over, any other stops with the play head at the end.
        void ITicked.Advance()
        {
            if (!isPlaying) return;
            time += Time.unscaledDeltaTime * playbackSpeed;
            if (clipValue == null || time < clipValue.length) return;
            if (isLooping) time = clipValue.length > 0.0 ? time % clipValue.length : 0.0;
            else { time = clipValue.length; playing = false; }
            loopPointReached?.Invoke(this);
        }
    }
}
