/*
 * Moves a Transform along the points of a BezierPathManager with a DOTween path tween and fires
 * the SWSEvent attached to bezier points as the mover passes them. StartMove reads the points,
 * reverses them if needed, builds wpPos, kills any old tween and builds a new one in CreateTween.
 * With moveToPath the first tween heads into the path at startAt and, after passing its first
 * waypoint, is replaced by a tween over the whole path. Waypoint callbacks map the tween index
 * back to a bezier point index and fire events in the range lastMatchingPoint to currentPoint.
 * ReachedEnd then finishes, restarts or reverses the run depending on loopType.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using SWS;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventMovement
{
    public const string logPrefix = "EventMovement: ";

    /// <summary>
    /// Most tween indices OnWaypointChange steps back through when looking for one that matches a
    /// bezier point.
    /// </summary>
    private const int maxBackwardsCheck = 10;

    //Always set before start
    public Transform targetTransform;
    public Action callWhenComplete;
    public Component eventComponent;

    public enum TimeValue { time, speed };
    /// <summary>
    /// In speed mode the value passed to DOPath is made speed based through SetSpeedBased; in time
    /// mode it is left as a duration.
    /// </summary>
    public TimeValue timeValue = TimeValue.speed;
    public float speed = 5;

    public BezierPathManager pathContainer;
    public bool moveToPath = false;
    public bool reverse = false;

    public int startPoint = 0;
    /// <summary>
    /// eventPoint, lastWaypoint and lastMatchingPoint use -1 to mean no point handled yet.
    /// </summary>
    [HideInInspector] public int eventPoint = -1;
    [HideInInspector] public int currentPoint;
    [HideInInspector] public int lastWaypoint;
    [HideInInspector] public int lastMatchingPoint = -1;

    public float lookAhead = 0;
    public float sizeToAdd = 0;
    /// <summary>
    /// Speed captured in StartMove; every tween is built with this value, and later changes are
    /// applied only as timeScale by ChangeSpeed.
    /// </summary>
    private float originSpeed;

    public PathType pathType = PathType.CatmullRom;
    public PathMode pathMode = PathMode.Full3D;
    public Ease easeType = Ease.Linear;
    public AnimationCurve animEaseType;
    public LoopType loopType;

    [HideInInspector] public Vector3[] waypoints;
    /// <summary>
    /// Points given to DOPath: the part of waypoints from startAt onward, each raised by sizeToAdd
    /// on Y.
    /// </summary>
    private Vector3[] wpPos;

    public AxisConstraint lockPosition;
    public AxisConstraint lockRotation;

    [HideInInspector] public Tweener tween;
    [HideInInspector] public bool isPaused = false;
    [HideInInspector] public bool reachedEnd = false;

    public void StartMove()
    {
        if (pathContainer == null)
        {
            Debug.LogWarning(logPrefix + targetTransform.name + " has no path! Please set Path Container.");
            return;
        }

        waypoints = pathContainer.GetPathPoints();
        originSpeed = speed;

        startPoint = Mathf.Clamp(startPoint, 0, waypoints.Length - 1);
        int startAt = startPoint;
        if (reverse)
        {
            Array.Reverse(waypoints);
            // Mirrors the start index so it names the same physical point: with 8 points and
            // startPoint 2, startAt becomes 5.
            startAt = waypoints.Length - 1 - startAt;
        }

        Initialize(startAt);

        // Kills any running tween and resets the trackers before a new one is built.
        Stop();
        CreateTween();
    }

    private void Initialize(int startAt = 0)
    {
        // Without moveToPath the whole path is used and startPoint is applied later through
        // GoToWaypoint in CreateTween.
        if (!moveToPath)
            startAt = 0;

        wpPos = new Vector3[waypoints.Length - startAt];
        for (int i = 0; i < wpPos.Length; i++)
        {
            wpPos[i] = waypoints[i + startAt] + new Vector3(0, sizeToAdd, 0);
        }
    }

    private void CreateTween()
    {
        var tweenParams = new TweenParams();

        if (timeValue == TimeValue.speed)
            tweenParams.SetSpeedBased(true);

        // Only Yoyo is left to DOTween as infinite loops; None, Loop and PingPong are handled by
        // hand in ReachedEnd.
        if (loopType == LoopType.Yoyo)
            tweenParams.SetLoops(-1, DG.Tweening.LoopType.Yoyo);

        // INTERNAL_Custom selects the animEaseType curve instead of a built-in ease.
        if (easeType == Ease.INTERNAL_Custom)
        {
            tweenParams.SetEase(animEaseType);
        }
        else
        {
            tweenParams.SetEase(easeType);
        }

        if (moveToPath)
        {
            // In this mode the only callback is OnWaypointReached, so no end-of-path handling is
            // set until the tween is replaced.
            tweenParams.OnWaypointChange(OnWaypointReached);
        }
        else
        {
            if (loopType == LoopType.Yoyo)
                tweenParams.OnStepComplete(ReachedEnd);

            //target to first point
            targetTransform.position = wpPos[0];
            tweenParams.OnWaypointChange(OnWaypointChange);
            tweenParams.OnComplete(ReachedEnd);
        }

        // Built with originSpeed rather than speed so the timeScale ratio in ChangeSpeed stays
        // relative to this value.
        tween = targetTransform.DOPath(wpPos, originSpeed, pathType, pathMode)
            .SetAs(tweenParams)
            .SetOptions(false, lockPosition, lockRotation)
            .SetLookAt(lookAhead);

        //Option to set startpoint at start (not usefull if moved to path)
        if (!moveToPath & startPoint > 0)
        {
            // GoToWaypoint mirrors the index again when reverse is set; startPoint is cleared so
            // rebuilds from Loop or PingPong start at the first point.
            GoToWaypoint(startPoint);
            startPoint = 0;
        }

        //if changed must keep properties
        if (originSpeed != speed)
            ChangeSpeed(speed);

        //We paused if we are true
        if (isPaused)
            tween.Pause();
    }

    //Only called when moveToPath is true
    private void OnWaypointReached(int index)
    {
        // Index 0 is the entry point; once waypoint 1 is passed the tween is rebuilt over the full
        // path with moveToPath off, and CreateTween then places the target on wpPos[0].
        if (index <= 0)
            return;

        Stop();
        moveToPath = false;
        Initialize(0);
        CreateTween();
    }

    private void OnWaypointChange(int index)
    {
        bool match = false; //prevent activations when backwards

        // Walks back from index by up to maxBackwardsCheck steps, stopping at 0 or at
        // lastWaypoint: with index 7 and lastWaypoint 4 it checks 7, 6 and 5.
        for (int i = 0; i < maxBackwardsCheck && index - i >= 0 && index - i > lastWaypoint; i++)
        {
            //get actual waypoint index
            BezierPoint bp;
            Vector3 wp;
            // Linear search for the bezier point whose position equals this waypoint; on a match
            // index becomes that bezier point number.
            for (int b = 0; b < pathContainer.bPoints.Count; b++)
            {
                bp = pathContainer.bPoints[b];
                wp = bp.wp.position;

                if (SimpleMath.V3Equal(wp, waypoints[index - i]))
                {
                    match = true;
                    index = b;
                    break;
                }
            }
            // index is now a bPoint number, not a tween index, so the search ends here.
            if (match)
                break;
        }
        // Holds the bezier point number after a match, or the raw tween index when none matched.
        lastWaypoint = index;

        if (!match)
            return;
        currentPoint = index;

        if (eventComponent != null)
        {
            SWSEvent pointEvent = null;

            // Checks each bezier point after the last handled one up to currentPoint and keeps the
            // last non-null event, so only the furthest event fires when several points are passed
            // at once: lastMatchingPoint 2 and currentPoint 5 checks 3, 4 and 5.
            for (int i = lastMatchingPoint + 1; i <= currentPoint; i++)
            {
                // eventPoint skips a point that was just checked; Stop and SetPath reset it to -1.
                if (eventPoint != i)
                {
                    eventPoint = i;
                    //check if one of the bPoints cause an event to be called
                    List<BezierPoint> samplePoints = pathContainer.bPoints;

                    if (samplePoints == null)
                        continue;
                    if (samplePoints.Count <= i)
                        continue;
                    if (samplePoints[i] == null)
                        continue;

                    BezierPoint bPoint = samplePoints[i];
                    if (bPoint != null && bPoint.wp != null)
                    {
                        SWSEvent sEvent = bPoint.swsEvent;
                        if (sEvent != null)
                            pointEvent = sEvent;
                    }
                    else
                    {
                        Debug.LogError(logPrefix + "bPoint does not have a waypoint");
                    }
                }
            }

            if (pointEvent != null)
            {
                // Snaps the tweened transform onto the event's position before activating it.
                Transform transformTarget = tween.target as Transform;
                if (transformTarget != null)
                    transformTarget.position = pointEvent.transform.position;
                pointEvent.ActivateEvent(eventComponent);
            }
        }

        lastMatchingPoint = currentPoint;
    }

    private void ReachedEnd()
    {
        // The final bezier point's event is fired here on completion, apart from the waypoint
        // callbacks.
        if (eventComponent != null && pathContainer != null)
        {
            //call event on last point
            List<BezierPoint> samplePoints = pathContainer.bPoints;
            if (samplePoints != null)
            {
                int pointAmount = samplePoints.Count;
                if (pointAmount > 0)
                {
                    //check if one of the bPoints cause an event to be called
                    BezierPoint bPoint = samplePoints[pointAmount - 1];
                    if (bPoint != null)
                    {
                        SWSEvent sEvent = bPoint.swsEvent;
                        if (sEvent != null)
                            sEvent.ActivateEvent(eventComponent);
                    }
                }
            }
        }

        switch (loopType)
        {
            case LoopType.None:
                // The completion callback runs once and is cleared, and targetTransform is
                // dropped; the return skips setting reachedEnd.
                if (callWhenComplete != null)
                {
                    callWhenComplete();
                    callWhenComplete = null;
                }
                targetTransform = null;
                return;
            case LoopType.Loop:
                // Resets the trackers and rebuilds; with moveToPath off, CreateTween puts the
                // target back on wpPos[0].
                currentPoint = 0;
                lastMatchingPoint = -1;
                lastWaypoint = -1;

                CreateTween();
                break;
            case LoopType.PingPong:
                // Flips direction, reverses waypoints in place and rebuilds over the reversed
                // order from its first point.
                reverse = !reverse;
                lastMatchingPoint = 0;
                lastWaypoint = -1;
                Array.Reverse(waypoints);
                Initialize();
                CreateTween();
                break;
            case LoopType.Yoyo:
                // DOTween plays the way back itself, so only the reverse flag is flipped, keeping
                // GoToWaypoint's mirroring in step.
                reverse = !reverse;
                break;
        }

        reachedEnd = true;
    }

    public void GoToWaypoint(int index)
    {
        if (tween == null)
            return;

        // The waypoints array is stored reversed, so the caller's index is mirrored: with 8
        // points, 2 becomes 5.
        if (reverse)
            index = waypoints.Length - 1 - index;

        // Forces the tween to initialize so its path exists before jumping to a waypoint.
        tween.ForceInit();
        tween.GotoWaypoint(index, true);
    }

    public void Pause()
    {
        if (tween != null)
            tween.Pause();

        // The flag persists so CreateTween re-pauses tweens rebuilt by ReachedEnd, which does not
        // call Stop.
        isPaused = true;
    }

    public void Resume()
    {
        if (tween != null)
            tween.Play();

        isPaused = false;
    }

    public void SetPath(BezierPathManager newPath)
    {
        // Resets the trackers and kills the tween before switching paths; StartMove then builds a
        // fresh tween on the new path.
        isPaused = false;
        eventPoint = -1;
        lastWaypoint = -1;
        Stop();

        pathContainer = newPath;
        StartMove();
    }

    public void Stop()
    {
        isPaused = false;
        eventPoint = -1;
        lastWaypoint = -1;
        if (tween != null)
            tween.Kill(false);
        tween = null;
    }

    /// <summary>
    /// Stops Movement and Resets to the first Position of the given Path
    /// </summary>
    public void ResetToStart()
    {
        isPaused = false;
        eventPoint = -1;
        lastWaypoint = -1;
        currentPoint = 0;
        lastMatchingPoint = -1;

        if (pathContainer)
        {
            // Places the target on the path's first waypoint raised by sizeToAdd; the tween itself
            // is not touched here.
            targetTransform.position = pathContainer.waypoints[currentPoint].position + new Vector3(0, sizeToAdd, 0);
        }
    }

    /// <summary>
    /// Changes either speed or time value of the tween depending on the timeValue Property
    /// </summary>
    /// <param name="value">New Value</param>
    public void ChangeSpeed(float value)
    {
        float timeScale;

        // With originSpeed 5 and value 10, speed mode gives timeScale 2 and time mode gives 0.5,
        // so the run plays twice as fast or half as fast.
        if (timeValue == TimeValue.speed)
            timeScale = value / originSpeed;
        else
            timeScale = originSpeed / value;

        speed = value;

        if (tween != null)
            tween.timeScale = timeScale;
    }
}
