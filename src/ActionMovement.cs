/*
 * Moves a target transform along the points of a BezierPathManager with a DOTween path tween. It
 * supports reversing, a starting point, four loop modes and callbacks fired at set fractions of
 * the tween. StartMove reads the points, builds the offset array in Initialize and creates the
 * tween in CreateTween; from then on the tween's callbacks drive everything. With moveToPath, the
 * first tween heads from the current position toward the start point. At its first waypoint past
 * index 0 it is killed and rebuilt as a regular tween over the whole path. StartMove must run
 * first, because ChangeSpeed scales against the speed it records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SWS;

[Serializable]
public class ActionMovement {
    // Public variables
    public Transform targetTransform;
    /// <summary>
    /// Invoked once, then cleared: in StartMove for a regular tween, or when a moveToPath approach
    /// reaches waypoint 1.
    /// </summary>
    public System.Action callWhenBegin;
    /// <summary>
    /// Invoked once, then cleared, only when loopType is none and the tween completes.
    /// </summary>
    public System.Action callWhenComplete;
    public BezierPathManager pathContainer;
    public bool moveToPath;
    public bool reverse;
    /// <summary>
    /// Counted in path order even when reverse is set; StartMove clamps it, and CreateTween resets
    /// it to 0 after jumping there.
    /// </summary>
    public int startPoint;
    [HideInInspector]
    public int currentPoint;

    // Follow movement Variables
    public float lookAhead;
    public float sizeToAdd; // Add this number to position Y axis

    // Tween Variables
    private float originSpeed;
    public AnimationCurve animEaseType;
    /// <summary>
    /// With speed, the value passed to DOPath is made speed-based; with time, it is the tween
    /// duration.
    /// </summary>
    public TimeValue timeValue = TimeValue.speed;
    public float speed = 5;
    public PathType pathType = PathType.CatmullRom;
    public PathMode pathMode = PathMode.Full3D;
    public Ease easeType = Ease.Linear;
    public LoopType loopType;
    [HideInInspector]
    public Vector3[] waypoints;
    /// <summary>
    /// The points actually tweened: waypoints from the start index onward, each raised by
    /// sizeToAdd.
    /// </summary>
    private Vector3[] wpPos;
    public AxisConstraint lockPosition;
    public AxisConstraint lockRotation;
    [HideInInspector]
    public Tweener tween;
    [HideInInspector]
    public bool isPaused;
    [HideInInspector]
    public bool reachedEnd;
    /// <summary>
    /// Each entry fires once when the elapsed fraction reaches its percent, then it is removed;
    /// these are checked only on regular tweens, where OnUpdate is registered.
    /// </summary>
    public List<PercentageAction> actionList = new List<PercentageAction>();

    // Debug log
    public const string logPrefix = "ActionMovement: ";

    public enum TimeValue {
        time,
        speed
    };

    public enum LoopType {
        none,
        [Tooltip("Start will be the first point of path; End will be the last point of path.")]
        loop,
        [Tooltip("The path will go in inverse order when end is reached.")]
        pingPong,
        [Tooltip("Object move back and forth between 2 points of path. To control the reverse option of the path, use reverse flag. (Not good for moveToPath)")]
        yoyo
    };

    /// <summary>
    /// A callback paired with a threshold on the tween's elapsed fraction, which runs from 0 to 1.
    /// </summary>
    public struct PercentageAction {
        public float percent;
        public Action action;

        // Constructor
        public PercentageAction(float percent, Action action) {
            this.percent = percent;
            this.action = action;
        }
    }

    // Start Movement
    public void StartMove() {
        if (pathContainer == null) {
            Debug.LogWarning(logPrefix + targetTransform.name + " has no path! Please set Path Container.");
            return;
        }
        waypoints = pathContainer.GetPathPoints(false);
        originSpeed = speed;
        // A startPoint of 9 on a 5-point path becomes 4.
        startPoint = Mathf.Clamp(startPoint, 0, waypoints.Length - 1);
        int _startPoint = startPoint;
        if (reverse) {
            Array.Reverse(waypoints);
            // Mirrors the index onto the reversed array: with 5 points and startPoint 1, the index
            // becomes 3, the same physical point.
            _startPoint = waypoints.Length - 1 - _startPoint;
        }
        Initialize(_startPoint); 
        // Kills any earlier tween before CreateTween replaces the reference.
        Stop();
        CreateTween();

        // Call events
        if (moveToPath == false && callWhenBegin != null) {
            callWhenBegin();
            callWhenBegin = null;
        }
    }

    /// <summary>
    /// Fires every pending action whose percent is at or below the elapsed fraction of the current
    /// loop. After RemoveAt, i and count step back so the entry shifted into slot i is not skipped.
    /// Example: percents 0.2 and 0.5 at elapsed 0.6 both fire in the same update.
    /// </summary>
    private void OnTweenUpdate() {
        if (actionList != null) {
            int count = actionList.Count;
            PercentageAction pAction;
            float currentPercent = tween.ElapsedPercentage(false);
            for (int i = 0; i < count; i++) {
                pAction = actionList[i];
                if (currentPercent >= pAction.percent) {
                    if (pAction.action != null) {
                        pAction.action();
                    }
                    actionList.RemoveAt(i);
                    i--;
                    count--;
                }
            }
        }
    }

    /// <summary>
    /// Only moveToPath honours startAt; a regular tween always covers the whole path and reaches
    /// its start through GoToWaypoint. Example: 5 points with startAt 2 give 3 entries.
    /// </summary>
    private void Initialize(int startAt = 0) {
        if (moveToPath == false) {
            startAt = 0;
        }
        wpPos = new Vector3[waypoints.Length - startAt];
        for (int i = 0; i < wpPos.Length; i++) {
            wpPos[i] = waypoints[i + startAt] + new Vector3(0, sizeToAdd, 0);
        }
    }

    private void CreateTween() {
        TweenParams parms = new TweenParams();
        if (timeValue == TimeValue.speed) {
            parms.SetSpeedBased();
        }
        if (loopType == LoopType.yoyo) {
            // A count of -1 loops forever, so OnComplete never fires and ReachedEnd is driven by
            // OnStepComplete instead.
            parms.SetLoops(-1, DG.Tweening.LoopType.Yoyo);
        }
        if (easeType == Ease.INTERNAL_Custom) {
            parms.SetEase(animEaseType);
        }
        else {
            parms.SetEase(easeType, null, null);
        }
        if (moveToPath) {
            parms.OnWaypointChange(OnWaypointReached);
        }
        else {
            if (loopType == LoopType.yoyo) {
                parms.OnStepComplete(ReachedEnd);
            }
            // Snaps the object to the first point; a moveToPath tween leaves it in place so DOPath
            // starts from where it stands.
            targetTransform.position = wpPos[0];
            parms.OnWaypointChange(OnWaypointChange);
            parms.OnComplete(ReachedEnd);
            parms.OnUpdate(OnTweenUpdate);
        }
        tween = targetTransform.DOPath(wpPos, originSpeed, pathType, pathMode).SetAs(parms).SetOptions(false, lockPosition, lockRotation).SetLookAt(lookAhead, null, null);

        // After the jump startPoint is cleared, so later rebuilds from loop or pingPong start at
        // the beginning.
        if (moveToPath == false && startPoint > 0) {
            GoToWaypoint(startPoint);
            startPoint = 0;
        }

        // A fresh tween runs at time scale 1, so a speed set earlier through ChangeSpeed is
        // applied again.
        if (originSpeed != speed) {
            ChangeSpeed(speed);
        }
        // A rebuild from ReachedEnd keeps a pause set by Pause; paths through Stop have already
        // cleared the flag.
        if (isPaused) {
            tween.Pause();
        }
    }

    // Events
    private void OnWaypointReached(int index) {
        if (index <= 0) {
            return;
        }
        if (moveToPath == true && index == 1 && callWhenBegin != null) {
            callWhenBegin();
            callWhenBegin = null;
        }

        Stop();
        moveToPath = false;
        Initialize(0);
        CreateTween();
    }

    /// <summary>
    /// Maps the tween's waypoint index back to a bPoints index by exact Vector3 equality with the
    /// unshifted waypoints entry. If no point matches, currentPoint is left unchanged, and any
    /// exception is logged rather than thrown.
    /// </summary>
    private void OnWaypointChange(int index) {
        try {
            bool isFound = false;
            for (int i = 0; i < pathContainer.bPoints.Count; i++) {
                Vector3 posi = pathContainer.bPoints[i].wp.position;
                if (index < waypoints.Length && posi == waypoints[index]) {
                    isFound = true;
                    index = i;
                    break;
                }
            }
            if (isFound == false) {
                return;
            }
            currentPoint = index;
        }
        catch (Exception ex) {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// none fires the completion callback and clears targetTransform before returning, without
    /// setting reachedEnd. loop rebuilds over the same points. pingPong flips reverse and the point
    /// order, then rebuilds from the old end. yoyo only flips reverse while the DOTween yoyo loop
    /// continues.
    /// </summary>
    private void ReachedEnd() {
        switch (loopType) {
        case LoopType.none:
            if (callWhenComplete != null) {
                callWhenComplete();
                callWhenComplete = null;
            }
            targetTransform = null;
            return;
        case LoopType.loop:
            currentPoint = 0;
            CreateTween();
            break;
        case LoopType.pingPong:
            reverse = !reverse;
            Array.Reverse(waypoints);
            Initialize(0);
            CreateTween();
            break;
        case LoopType.yoyo:
            reverse = !reverse;
            break;
        }
        reachedEnd = true;
    }

    /// <summary>
    /// Go to a waypoint in a tween
    /// </summary>
    /// <param name="index">Waypoint index</param>
    public void GoToWaypoint(int index) {
        if (tween == null) {
            return;
        }
        if (reverse) {
            index = waypoints.Length - 1 - index;
        }
        tween.ForceInit();
        tween.GotoWaypoint(index, true);
    }

    /// <summary>
    /// Pause tween move
    /// </summary>
    public void Pause() {
        if (tween != null) {
            tween.Pause();
        }
        // The flag is set even without a tween, so the next CreateTween starts paused.
        isPaused = true;
    }

    /// <summary>
    /// Resume tween move
    /// </summary>
    public void Resume() {
        if (tween != null) {
            tween.Play();
        }
        isPaused = false;
    }

    /// <summary>
    /// Set new path
    /// </summary>
    /// <param name="newPath"></param>
    public void SetPath(BezierPathManager newPath) {
        isPaused = false;
        Stop();
        pathContainer = newPath;
        StartMove();
    }

    /// <summary>
    /// Stop the tween
    /// </summary>
    public void Stop() {
        isPaused = false;
        if (tween != null) {
            tween.Kill();
        }
        // With the reference gone, GoToWaypoint does nothing and ChangeSpeed only stores the
        // speed.
        tween = null;
    }

    /// <summary>
    /// Reset moving to start position
    /// </summary>
    public void ResetToStart() {
        isPaused = false;
        currentPoint = 0;
        if (pathContainer) {
            targetTransform.position = pathContainer.waypoints[currentPoint].position + new Vector3(0, sizeToAdd, 0);
        }
    }

    /// <summary>
    /// Change speed of tween
    /// </summary>
    /// <param name="value">New speed value</param>
    public void ChangeSpeed(float value) {
        float scale;
        if (timeValue == TimeValue.speed) {
            scale = value / originSpeed;
        }
        else {
            scale = originSpeed / value;
        }

        speed = value;
        if (tween != null) {
            tween.timeScale = scale;
        }
    }
}
