// Stand-in for DOTween's shortcut tweens on engine components (AudioSource volume/pitch, kill by component).
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<float> DOFade(this AudioSource target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return DOTween.To(() => target.volume, x => target.volume = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<float> DOPitch(this AudioSource target, float endValue, float duration) =>
            DOTween.To(() => target.pitch, x => target.pitch = x, endValue, duration).SetTarget(target);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
