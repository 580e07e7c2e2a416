// Stand-in for UnityEngine.ParticleSystem: play state, time and module settings are kept; no particles are simulated or drawn.
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMax { get; set; }
            public MinMaxCurve(float constant) : this() { constantMax = constant; }
        }

        public struct MinMaxGradient
        {
            public Color colorMax { get; set; }
            public MinMaxGradient(Color color) : this() { colorMax = color; }
        }

        [System.Serializable]
        internal class Settings
        {
            public float duration = 5f, simulationSpeed = 1f;
            public bool loop = true, emissionEnabled = true;
        }
        internal Settings settings = new Settings();
        bool playing, paused;
        int count;

        public bool isPlaying => playing && !paused;
        public float time { get; set; }
        public EmissionModule emission => new EmissionModule(this);

        ParticleSystem[] WithChildren(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in WithChildren(withChildren)) { p.playing = true; p.paused = false; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in WithChildren(withChildren))
            {
                p.playing = p.paused = false;
                p.time = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.count = 0;
            }
        }
        public void Simulate(float t, bool withChildren, bool restart) => Simulate(t, withChildren, restart, true);
        /// <summary>
        /// fixedTimeStep is ignored here, while Unity uses it to choose fixed steps over one
        /// variable step. The system only advances time, by t scaled by simulationSpeed.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (var p in WithChildren(withChildren))
            {
                float start = restart ? 0f : p.time;
                float next = start + t * p.settings.simulationSpeed;
                p.time = p.settings.loop || next <= p.settings.duration ? next % Mathf.Max(p.settings.duration, 1e-5f) : p.settings.duration;
                p.playing = true;
                p.paused = true;
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            Settings S => system.settings;
            public bool enabled { get => S.emissionEnabled; set => S.emissionEnabled = value; }
        }
    }
}
