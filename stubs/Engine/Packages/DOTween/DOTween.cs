// Stand-in for DOTween's static entry point: generic tweens and kill by target.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float>(getter, setter, endValue, duration, (a, b, s) => a + (b - a) * s);

        public static int Kill(object targetOrId, bool complete = false) => TweenManager.Kill(targetOrId, complete);

        public static int KillAll(bool complete = false) => TweenManager.KillAll(complete);
    }
}
