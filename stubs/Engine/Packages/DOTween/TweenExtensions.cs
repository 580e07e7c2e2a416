// Stand-in for DOTween's tween controls: Kill, Complete, Pause, Play, Restart, state queries, WaitForCompletion.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t.Kill(complete);

        public static void Complete(this Tween t) => t.Complete(true);

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t.active) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.completed) t.playing = true;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f) =>
            t.Restart(includeDelay, changeDelayTo);

        public static bool IsActive(this Tween t) => t != null && t.active;

        public static bool IsPlaying(this Tween t) => t.active && t.playing;

        public static bool IsComplete(this Tween t) => t.completed;

        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForTweenCompletion(t);

        private sealed class WaitForTweenCompletion : CustomYieldInstruction
        {
            private readonly Tween _tween;
            public WaitForTweenCompletion(Tween tween) { _tween = tween; }
            public override bool keepWaiting => _tween.active && !_tween.completed;
        }
    }
}
