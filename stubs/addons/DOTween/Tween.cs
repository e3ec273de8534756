// Stands in for DOTween's Tween, Tweener and TweenerCore (Demigiant): a tween's settings, its clock
// (game time, its own timeScale, loops, ease) and its callbacks. All tweens are advanced by one
// hidden DontDestroyOnLoad object ("[DOTween]") whose Update runs them, made with the first tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        public object target;

        internal float duration;                // the DOPath duration, or the speed when speed-based
        internal bool isSpeedBased;
        internal int loops = 1;                 // -1 = forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Linear;
        internal AnimationCurve customEase;
        internal TweenCallback onComplete;
        internal TweenCallback onStepComplete;
        internal TweenCallback onUpdate;
        internal TweenCallback<int> onWaypointChange;

        internal bool started;
        internal bool playing = true;
        internal bool killed;
        internal float elapsed;                 // time into the current loop
        internal int completedLoops;

        /// <summary>Seconds one loop takes (after Startup).</summary>
        internal float LoopDuration;

        /// <summary>Captures start values and works out LoopDuration.</summary>
        internal abstract void Startup();

        /// <summary>Puts the target where the tween is at the current elapsed time; may fire waypoint callbacks.</summary>
        internal abstract void Render();

        internal bool Backwards
        {
            get { return loopType == LoopType.Yoyo && completedLoops % 2 == 1; }
        }

        internal float LoopFraction
        {
            get { return !started ? 0f : LoopDuration > 0f ? Mathf.Clamp01(elapsed / LoopDuration) : 1f; }
        }

        /// <summary>Eased 0..1 progress along the target values, mirrored on backward yoyo loops.</summary>
        internal float EasedPosition
        {
            get
            {
                float t = LoopFraction;
                return Evaluate(Backwards ? 1f - t : t);
            }
        }

        internal float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.INTERNAL_Custom: return customEase != null ? customEase.Evaluate(t) : t;
                default: return t;
            }
        }

        /// <summary>The time fraction whose eased value is f (the ease is taken as rising).</summary>
        internal float InverseEvaluate(float f)
        {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float mid = (lo + hi) * 0.5f;
                if (Evaluate(mid) < f) lo = mid; else hi = mid;
            }
            return (lo + hi) * 0.5f;
        }

        internal void EnsureStarted()
        {
            if (!started)
            {
                started = true;
                Startup();
            }
        }

        /// <summary>One frame: moves the clock by dt times timeScale and fires the callbacks.</summary>
        internal void Advance(float dt)
        {
            Object unityTarget = target as Object;
            if (unityTarget is not null && unityTarget == null)
                killed = true;                  // the target was destroyed
            if (killed || !playing)
                return;
            EnsureStarted();
            elapsed += dt * timeScale;
            if (elapsed < LoopDuration)
            {
                Render();
                if (!killed && onUpdate != null) onUpdate();
                return;
            }

            // End of a loop: reach its end, then go on with the next loop or complete.
            float over = elapsed - LoopDuration;
            elapsed = LoopDuration;
            Render();
            if (killed) return;
            bool finished = loops >= 0 && completedLoops + 1 >= loops;
            if (!finished)
            {
                completedLoops++;
                elapsed = Mathf.Min(over, LoopDuration);
                if (loopType == LoopType.Restart) ResetWaypoints();
                Render();
                if (killed) return;
            }
            if (onUpdate != null) onUpdate();
            if (killed) return;
            if (onStepComplete != null) onStepComplete();
            if (killed) return;
            if (finished)
            {
                killed = true;
                if (onComplete != null) onComplete();
            }
        }

        internal virtual void ResetWaypoints() { }

        internal void Complete()
        {
            EnsureStarted();
            if (loops >= 0)
                completedLoops = Mathf.Max(0, loops - 1);
            elapsed = LoopDuration;
            Render();
            killed = true;
            if (onComplete != null) onComplete();
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>Runs every tween once a frame over game time (Time.deltaTime).</summary>
    internal sealed class TweenDriver : MonoBehaviour
    {
        private static TweenDriver s_Instance;
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<TweenDriver>();
            }
            s_Tweens.Add(tween);
        }

        private void Update()
        {
            Tween[] tweens = s_Tweens.ToArray();
            float dt = Time.deltaTime;
            for (int i = 0; i < tweens.Length; i++)
                tweens[i].Advance(dt);
            s_Tweens.RemoveAll(t => t.killed);
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A tweener of T1 values over a T2 end value with TPlugOptions (here: Vector3 along a Path).</summary>
    public abstract class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal T2 endValue;
        internal TPlugOptions plugOptions;
    }
}
