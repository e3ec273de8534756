// Stands in for DOTween's (Demigiant) enums and callback delegates, with the values the game names.

namespace DG.Tweening
{
    /// <summary>Linear: constant rate; InQuad: t*t; INTERNAL_Custom: an AnimationCurve set with SetEase.</summary>
    public enum Ease
    {
        Linear,
        InQuad,
        INTERNAL_Custom
    }

    /// <summary>Axes a path tween holds fixed (position) or leaves out of its look rotation.</summary>
    [System.Flags]
    public enum AxisConstraint
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 4
    }

    /// <summary>Linear: straight segments between the points; CatmullRom: a smooth curve through them.</summary>
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Full3D
    }

    /// <summary>Restart: each loop starts again at the beginning; Yoyo: every other loop runs backwards.</summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
}
