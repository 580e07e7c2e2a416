// Stand-in for UnityEngine's AudioSource: keeps its settings and a play position that runs in real time at its pitch; no sound.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> active = new List<AudioSource>();
        static bool hooked;

        bool playing, paused;
        float position, delay, oneShotLeft;
        AudioClip clipValue;

        // A different clip stops the source and rewinds it.
        public AudioClip clip
        {
            get => clipValue;
            set
            {
                if (ReferenceEquals(value, clipValue)) return;
                clipValue = value;
                playing = false;
                position = 0f;
            }
        }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Playing from Play until the clip ends (or Stop), and while a one-shot lasts; false while paused.
        public bool isPlaying => !paused && (playing || oneShotLeft > 0f);

        public float time
        {
            get => position;
            set => position = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length);
        }

        public int timeSamples
        {
            get => clip == null ? 0 : (int)(position * clip.frequency);
            set => time = clip == null ? 0f : (float)value / clip.frequency;
        }

        // Starts from the time set beforehand; a source already playing starts over.
        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (clip == null) return;
            if (playing) position = 0f;
            playing = true;
            paused = false;
            this.delay = delay;
            Track();
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        /// <summary>
        /// volumeScale is ignored in this stub, unlike Unity, which plays the one-shot at the
        /// source volume times this scale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            oneShotLeft = Mathf.Max(oneShotLeft, clip.length);
            Track();
        }

        public void Stop()
        {
            playing = paused = false;
            position = delay = oneShotLeft = 0f;
        }

        public void Pause()
        {
            if (playing || oneShotLeft > 0f) paused = true;
        }

        public void UnPause() => paused = false;

        void Track()
        {
            if (!active.Contains(this)) active.Add(this);
            if (hooked) return;
            hooked = true;
            EngineLoop.Tick += Advance;
        }

        // One frame: audio runs on unscaled time times pitch; a disabled source stops; a clip that ends stops unless it loops.
        static void Advance()
        {
            float dt = Time.unscaledDeltaTime;
            foreach (AudioSource s in active.ToArray())
            {
                if (s == null) { active.Remove(s); continue; }
                if (!s.isActiveAndEnabled) s.Stop();
                if (!s.playing && s.oneShotLeft <= 0f) { active.Remove(s); continue; }
                if (s.paused) continue;
                // Only the size of a negative pitch is used here, so the play position still moves
                // forward, unlike Unity, which plays the clip in reverse.
                float step = dt * Mathf.Abs(s.pitch);
                s.oneShotLeft = Mathf.Max(0f, s.oneShotLeft - step);
                if (!s.playing) continue;
                if (s.delay > 0f) { s.delay = Mathf.Max(0f, s.delay - dt); continue; }
                float length = s.clip != null ? s.clip.length : 0f;
                s.position += step;
                if (s.position < length) continue;
                if (s.loop && length > 0f) s.position %= length;
                else if (!s.loop) { s.playing = false; s.position = 0f; }
            }
        }
    }
}
