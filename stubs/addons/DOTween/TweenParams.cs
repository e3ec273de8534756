// Stands in for DOTween's TweenParams (Demigiant): a set of settings and callbacks that SetAs copies
// onto a tween.
using UnityEngine;

namespace DG.Tweening
{
    public class TweenParams
    {
        internal bool isSpeedBased;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Linear;
        internal AnimationCurve customEase;
        internal TweenCallback onComplete;
        internal TweenCallback onStepComplete;
        internal TweenCallback onUpdate;
        internal TweenCallback<int> onWaypointChange;

        /// <summary>The tween's duration argument becomes a speed in units a second.</summary>
        public TweenParams SetSpeedBased(bool isSpeedBased = true)
        {
            this.isSpeedBased = isSpeedBased;
            return this;
        }

        /// <summary>loops: how many times the tween plays, -1 for ever.</summary>
        public TweenParams SetLoops(int loops, LoopType? loopType = null)
        {
            this.loops = loops;
            if (loopType != null)
                this.loopType = loopType.Value;
            return this;
        }

        /// <summary>Eases without overshoot or period ignore those two values.</summary>
        public TweenParams SetEase(Ease ease, float? overshootOrAmplitude = null, float? period = null)
        {
            this.ease = ease;
            customEase = null;
            return this;
        }

        /// <summary>The curve maps the time fraction (0..1) to the progress fraction.</summary>
        public TweenParams SetEase(AnimationCurve animCurve)
        {
            ease = Ease.INTERNAL_Custom;
            customEase = animCurve;
            return this;
        }

        public TweenParams OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public TweenParams OnStepComplete(TweenCallback action)
        {
            onStepComplete = action;
            return this;
        }

        public TweenParams OnUpdate(TweenCallback action)
        {
            onUpdate = action;
            return this;
        }

        public TweenParams OnWaypointChange(TweenCallback<int> action)
        {
            onWaypointChange = action;
            return this;
        }
    }
}
