// Stands in for DOTween's extension methods (Demigiant): the DOPath shortcut on Transform, the
// settings chained after it (SetAs, SetOptions, SetLookAt) and the controls on a tween
// (ElapsedPercentage, ForceInit, GotoWaypoint, Pause, Play, Kill).
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Moves target through the path's points over duration seconds (a speed once SetSpeedBased).
        /// The tween plays from the driver's next Update (or from ForceInit); pathMode and gizmoColor change nothing here.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            PathTweener tween = new PathTweener(target, path, duration, pathType, resolution);
            TweenDriver.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            t.isSpeedBased = tweenParams.isSpeedBased;
            t.loops = tweenParams.loops;
            t.loopType = tweenParams.loopType;
            t.ease = tweenParams.ease;
            t.customEase = tweenParams.customEase;
            t.onComplete = tweenParams.onComplete;
            t.onStepComplete = tweenParams.onStepComplete;
            t.onUpdate = tweenParams.onUpdate;
            t.onWaypointChange = tweenParams.onWaypointChange;
            return t;
        }

        /// <summary>closePath adds a last segment back to the first point.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
        {
            t.plugOptions.isClosedPath = closePath;
            t.plugOptions.lockPositionAxis = lockPosition;
            t.plugOptions.lockRotationAxis = lockRotation;
            return t;
        }

        /// <summary>lookAhead: how far ahead the target looks, as a fraction of the path (0 = along the path).</summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            t.plugOptions.hasLookAt = true;
            t.plugOptions.lookAhead = lookAhead;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Elapsed time as a 0..1 fraction of the current loop, or of all loops when includeLoops (finite loops).</summary>
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (!includeLoops || t.loops < 0)
                return t.LoopFraction;
            return t.loops == 0 ? 1f : Mathf.Clamp01((t.completedLoops + t.LoopFraction) / t.loops);
        }

        /// <summary>Starts the tween now (captures the target's position and builds the path).</summary>
        public static void ForceInit(this Tween t)
        {
            t.EnsureStarted();
        }

        /// <summary>Jumps a path tween to a waypoint, then plays (andPlay) or pauses it.</summary>
        public static void GotoWaypoint(this Tween t, int waypointIndex, bool andPlay = false)
        {
            PathTweener path = t as PathTweener;
            if (path == null || t.killed)
                return;
            path.GotoWaypoint(waypointIndex);
            t.playing = andPlay;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }

        /// <summary>Stops the tween for good; complete first puts it at its end and fires OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.killed)
                return;
            if (complete)
                t.Complete();
            t.killed = true;
        }
    }
}
