// Stand-in for DOTween's tween controls: Kill, Complete, Pause, Play, Restart, state queries, WaitForCompletion.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f) =>
            t.Restart(includeDelay, changeDelayTo);

        private sealed class WaitForTweenCompletion : CustomYieldInstruction
        {
            private readonly Tween _tween;
            public WaitForTweenCompletion(Tween tween) { _tween = tween; }
            public override bool keepWaiting => _tween.active && !_tween.completed;
        }
    }
}
