// Stand-in for DOTween's UI module shortcuts (RectTransform anchored position).
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        /// <summary>
        /// Unlike DOTween's DOAnchorPos, this stub takes no snapping argument, so values are never
        /// rounded to whole numbers.
        /// </summary>
        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            new TweenerCore<Vector2>(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration,
                (a, b, s) => a + (b - a) * s).SetTarget(target);
    }
}
