// Stand-in for DOTween's Tween/Tweener: a timed value change with delay, loops, ease and callbacks.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object target;
        public object id;
        public TweenCallback onStart, onUpdate, onStepComplete, onComplete, onKill;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool autoKill = true;
        internal bool isIndependentUpdate;

        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool completed;
        internal float elapsedDelay;
        internal float position;
        internal int completedLoops;

        protected abstract void Startup();
        protected abstract void ApplyValue(float easedProgress, int loopOffset);

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal void Advance(float deltaTime)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay) return;
                deltaTime = elapsedDelay - delay;
            }
            EnsureStarted();
            MoveTo(position + deltaTime);
        }

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            elapsedDelay = delay;
            Startup();
            onStart?.Invoke();
        }

        internal void MoveTo(float newPosition)
        {
            bool done = loops >= 0 && newPosition >= FullDuration;
            position = done ? FullDuration : newPosition;
            int loopIndex;
            float t;
            if (done) { loopIndex = Math.Max(loops, 1) - 1; t = 1f; }
            else if (duration <= 0f) { loopIndex = 0; t = 1f; }
            else
            {
                loopIndex = (int)Math.Floor(position / duration);
                t = (position - loopIndex * duration) / duration;
            }
            ApplyAt(loopIndex, t);

            int previousLoops = completedLoops;
            completedLoops = done ? Math.Max(loops, 1) : loopIndex;
            onUpdate?.Invoke();
            for (int i = previousLoops; i < completedLoops && active; i++) onStepComplete?.Invoke();
            if (!done || !active) return;
            completed = true;
            playing = false;
            onComplete?.Invoke();
            if (autoKill) Kill(false);
        }

        internal void ApplyAt(int loopIndex, float t)
        {
            bool backwards = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            float eased = EaseFunctions.Evaluate(easeType, backwards ? 1f - t : t);
            ApplyValue(eased, loopType == LoopType.Incremental ? loopIndex : 0);
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete) Complete(false);
            active = false;
            playing = false;
            onKill?.Invoke();
        }

        internal void Complete(bool allowAutoKill)
        {
            if (!active || completed || loops < 0) return;
            bool keepAlive = autoKill && !allowAutoKill;
            if (keepAlive) autoKill = false;
            EnsureStarted();
            MoveTo(FullDuration);
            if (keepAlive) autoKill = true;
        }

        internal void Restart(bool includeDelay, float changeDelayTo)
        {
            if (!active) return;
            if (changeDelayTo >= 0f) delay = changeDelayTo;
            elapsedDelay = includeDelay ? 0f : delay;
            position = 0f;
            completedLoops = 0;
            completed = false;
            if (started) ApplyAt(0, 0f);
            playing = true;
        }
    }

    public abstract class Tweener : Tween { }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// DOTween's TweenerCore takes three type arguments (start value, end value and plugin
    /// options); this stub takes one.
    /// </summary>
    public sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private readonly T _endValue;
        private T _startValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerpUnclamped)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = lerpUnclamped;
            this.duration = duration;
            TweenManager.Add(this);
        }

        protected override void Startup() => _startValue = _getter();

        protected override void ApplyValue(float easedProgress, int loopOffset) =>
            _setter(_lerp(_startValue, _endValue, loopOffset + easedProgress));
    }
}
