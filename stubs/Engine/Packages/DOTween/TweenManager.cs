// Stand-in for DOTween's update manager: advances the live tweens once per frame from EngineLoop.Tick.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            Tweens.Add(tween);
            EngineLoop.Tick -= Update;
            EngineLoop.Tick += Update;
        }

        private static void Update()
        {
            foreach (Tween tween in Tweens.ToArray())
            {
                if (!tween.active) continue;
                if (tween.target is Object unityTarget && unityTarget == null)
                {
                    tween.Kill(false);
                    continue;
                }
                if (!tween.playing || tween.completed) continue;
                // Every tween advances on this one tick, whereas DOTween also offers late, fixed
                // and manual update types, which this stub has no setting for.
                tween.Advance(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            Tweens.RemoveAll(t => !t.active);
        }

        internal static int Kill(object targetOrId, bool complete)
        {
            int count = 0;
            foreach (Tween tween in Tweens.ToArray())
            {
                if (!tween.active || !(Equals(tween.target, targetOrId) || Equals(tween.id, targetOrId))) continue;
                tween.Kill(complete);
                count++;
            }
            Tweens.RemoveAll(t => !t.active);
            return count;
        }

        internal static int KillAll(bool complete)
        {
            Tween[] all = Tweens.ToArray();
            foreach (Tween tween in all) tween.Kill(complete);
            Tweens.Clear();
            return all.Length;
        }
    }
}
