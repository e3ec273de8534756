/*
 * Moves an enemy across an off-mesh link along a bezier path, choosing climb, drop-off or jump
 * behaviour from the link's navmesh area. Each mode sets isPortaling, configures the enemy's
 * ActionMovement (speed, easing, rotation lock, animator floats and percentage callbacks) and
 * hands it the path. It then starts CheckToStopMovement, which stops the movement once the enemy
 * dies or isPortaling is cleared. Completion callbacks reset the enemy flags and then call the
 * caller's callback. Awake also runs in the editor and makes sure the link, its end transforms and
 * a default two-point path exist; the gizmo methods draw the link.
 */
using System.Collections;
using DG.Tweening;
using SWS;
using UnityEngine;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

[RequireComponent(typeof(OffMeshLink))]
[ExecuteInEditMode]
[DisallowMultipleComponent]
public class VoidMeshLink : MonoBehaviour
{
    public OffMeshLink offMeshLink;

    public BezierPathManager pathManager;

    /// <summary>
    /// Read only by the jump mode. When false, the jump uses fixed speeds of 12 and 20 instead of
    /// the two jump speed fields.
    /// </summary>
    public bool useSpeedOverride;

    //Gizmos
    public bool drawGizmosAlways = true;
    public Color startPointColor = new Color32(0, 255, 255, 255);
    public Color endPointColor = new Color32(0, 225, 225, 255);

    //Climbablespot stuff
    public float climbPercent = .1f;
    public float clamberPercent = .8f;
    public float dontFallPercent = .86f;

    //Jump Stuff
    public float jumpApexPercent = .5f;
    public float jumpAscensionSpeed = 12;
    public float jumpDescensionSpeed = 20;


	/// <summary>
	/// The area is matched by name on every call. A link in any other area does nothing, and
	/// callWhenComplete is then never invoked. Climb and drop-off set up synchronously, while jump
	/// runs as a coroutine.
	/// </summary>
	public void Execute (Enemy enemy, System.Action callWhenComplete)
	{
	    if (offMeshLink == null)
	    {
	        Debug.LogError("Failed to execute, offMeshLink is null");
	        return;
	    }
        if (offMeshLink.area == NavMesh.GetAreaFromName("Climbspot"))
		{
		    SetUpMovementForClimbspot(enemy, callWhenComplete);
		}
        else if (offMeshLink.area == NavMesh.GetAreaFromName("DropOff"))
		{
		    SetUpMovementForDropOff(enemy, callWhenComplete);
		}
        else if (offMeshLink.area == NavMesh.GetAreaFromName("Jump"))
		{
		    StartCoroutine(SetUpMovementForJump(enemy, callWhenComplete));
		}
	}

    /// <summary>
    /// isPortaling is set before the yields, but the stop check starts only after SetPath. Until
    /// then, a death or a cleared flag does not cancel the jump.
    /// </summary>
    IEnumerator SetUpMovementForJump(Enemy enemy, System.Action callWhenComplete)
    {
        Animator animator = enemy.UnitAnimator;
        ActionMovement movement = enemy.unitMovement;
        enemy.isPortaling = true;
        yield return new WaitForEndOfFrame();
        // Walks the enemy to the first bezier point before the jump path starts, so the path
        // begins from its start.
        yield return MoveTowardsRoutine(enemy.transform, pathManager.bPoints[0].wp.position);
        animator.SetBool("Ascending", true);
        // Waits 0.4 s after setting Ascending before the movement is configured and started.
        yield return new WaitForSeconds(.4f);
        movement.timeValue = ActionMovement.TimeValue.speed;
	    movement.speed = useSpeedOverride ? jumpAscensionSpeed : 12;
        movement.targetTransform = enemy.transform;
        movement.lockRotation = AxisConstraint.X | AxisConstraint.Z;
	    movement.easeType = Ease.Linear;
	    movement.moveToPath = false;
        animator.SetFloat("MovementSpeed", 3);
        animator.SetFloat("MovementAngle", 0);
        movement.callWhenBegin = () =>
	    {
            enemy.isInAir = true;
	        enemy.isJumping = true;
	    };
	    movement.actionList.Add(new ActionMovement.PercentageAction(jumpApexPercent, () =>
	    {
            if (useSpeedOverride)
            {
                movement.ChangeSpeed(jumpDescensionSpeed);
            }
            else
            {
                movement.ChangeSpeed(20);
            }
            animator.SetBool("Ascending", false);
	        animator.SetBool("Falling", true);
	    }));
	    movement.callWhenComplete = () =>
	    {
	        animator.SetBool("Falling", false);
	        enemy.isInAir = false;
            enemy.isJumping = false;
	        enemy.isPortaling = false;
	        // Flags are cleared before the caller's callback runs, so the callback sees the enemy
	        // back on the ground. A null callWhenComplete throws here.
	        callWhenComplete.Invoke();
	    };
	    movement.SetPath(pathManager);
	    StartCoroutine(CheckToStopMovement(enemy, movement));
    }

    IEnumerator MoveTowardsRoutine(Transform unitTransform, Vector3 endPosition)
    {
        // Moves at 3 units per second until within 0.05 of the target, so a 1.5 unit gap takes
        // about half a second.
        Vector3 position = unitTransform.position;

        while (Vector3.Distance(position, endPosition) > .05f)
        {
            position = Vector3.MoveTowards(position, endPosition, Time.deltaTime * 3);
            unitTransform.position = position;
            yield return null;
        }
    }

    void SetUpMovementForDropOff(Enemy enemy, System.Action callWhenComplete)
    {
        var movement = enemy.unitMovement;
	    var animator = enemy.UnitAnimator;
        // isInAir is set in callWhenBegin rather than here.
        enemy.isPortaling = true;
        /*
         *  Don't set isInAir until begin is called
         */
        movement.timeValue = ActionMovement.TimeValue.speed;
        movement.speed = 3;
        movement.targetTransform = enemy.transform;
        movement.lockRotation = AxisConstraint.X | AxisConstraint.Z;
		movement.easeType = Ease.InQuad;
        // Starts at speed 3 with moveToPath on. The begin callback raises the speed to 9.8 with
        // InQuad easing for the fall.
        movement.moveToPath = true;
        animator.SetFloat("MovementSpeed", 3);
        animator.SetFloat("MovementAngle", 0);
        movement.callWhenBegin = () =>
        {
            movement.speed = 9.8f;
            animator.SetBool("Falling", true);
            enemy.isInAir = true;
        };
        movement.callWhenComplete = () =>
        {
            animator.SetBool("Falling", false);
            enemy.isPortaling = false;
            enemy.isInAir = false;
            // The drop-off clears MovementSpeed on arrival; the climb mode does not.
            animator.SetFloat("MovementSpeed",0);
            callWhenComplete.Invoke();
        };
        movement.SetPath(pathManager);
        StartCoroutine(CheckToStopMovement(enemy, movement));
    }

	void SetUpMovementForClimbspot(Enemy enemy, System.Action callWhenComplete)
	{
        var movement = enemy.unitMovement;
	    var animator = enemy.UnitAnimator;
        // isClimbing is set by the climbPercent action rather than here.
        enemy.isPortaling = true;
        /*
         *  Don't set isClimbing until climbAction is called
         */
        movement.timeValue = ActionMovement.TimeValue.speed;
        movement.speed = 3;
		movement.targetTransform = enemy.transform;
        movement.lockRotation = AxisConstraint.X | AxisConstraint.Z;
		movement.easeType = Ease.Linear;
        movement.moveToPath = true;
        animator.SetFloat("MovementSpeed", 3);
        animator.SetFloat("MovementAngle", 0);
	    // Speed drops to 1 once the path begins. The clamber and dontFall actions restore it to 3.
	    movement.callWhenBegin = () =>
	    {
	        movement.speed = 1;
	    };
        movement.actionList.Add(new ActionMovement.PercentageAction(climbPercent, () =>
	    {
	        animator.SetBool("Climbing", true);
	        enemy.isClimbing = true;
	    }));
        movement.actionList.Add(new ActionMovement.PercentageAction(clamberPercent, () =>
        {
            animator.SetBool("Climbing", false);
            movement.speed = 3;
        }));
        movement.actionList.Add(new ActionMovement.PercentageAction(dontFallPercent, () =>
	    {
	        enemy.isClimbing = false;
            movement.speed = 3;
	    }));
        movement.callWhenComplete = () =>
        {
            enemy.isPortaling = false;
            callWhenComplete.Invoke();
        };
        movement.SetPath(pathManager);
        StartCoroutine(CheckToStopMovement(enemy, movement));
    }

    /// <summary>
    /// Polls once per frame. The loop ends when the path reaches its end, or when the enemy or
    /// movement is destroyed, since destroyed Unity objects compare equal to null.
    /// </summary>
    IEnumerator CheckToStopMovement (Enemy enemy, ActionMovement movement)
	{
		while (enemy != null && movement != null && !movement.reachedEnd)
		{
		    if (enemy.isDead || !enemy.isPortaling)
		    {
		        movement.Stop();
		        yield break;
		    }
			yield return null;
		}
	}

	/// <summary>
	/// Because of ExecuteInEditMode, this also runs in the editor, so the components and child
	/// objects it creates are saved into the scene. The link is ensured first because the path
	/// setup reads its start and end transforms.
	/// </summary>
	void Awake()
	{
        EnsureOffMeshLinkComponent();
        EnsureBezierPathManagerComponent();
	}

    void EnsureBezierPathManagerComponent()
    {
        // A default path is built only when no BezierPathManager exists; an existing one is left
        // untouched.
        if (pathManager == null)
        {
            pathManager = GetComponent<BezierPathManager>();
            if (pathManager == null)
            {
                pathManager = gameObject.AddComponent<BezierPathManager>();
                pathManager.showHandles = true;
                pathManager.bPoints = new System.Collections.Generic.List<BezierPoint>();
                Vector3 startPosition = offMeshLink.startTransform.position;
                Vector3 endPosition = offMeshLink.endTransform.position;
                Vector3 startTangent = SimpleMath.NormalizedDirectionTo(startPosition, endPosition);
                Vector3 endTangent = SimpleMath.NormalizedDirectionTo(endPosition, startPosition);
                // A NaN component in either direction falls back to a fixed forward or back
                // tangent.
                if (float.IsNaN(startTangent.x) || float.IsNaN(startTangent.y) || float.IsNaN(startTangent.z))
                {
                    startTangent = Vector3.forward;
                }
                if (float.IsNaN(endTangent.x) || float.IsNaN(endTangent.y) || float.IsNaN(endTangent.z))
                {
                    endTangent = Vector3.back;
                }
                // Both points get the same tangent pair, so each has control points one tangent
                // length on either side along the link. For example, with tangents (0,0,1) and
                // (0,0,-1), a waypoint at (0,0,4) gets controls at (0,0,3) and (0,0,5).
                PlaceBezierPoint(pathManager, offMeshLink.startTransform, endTangent, startTangent);
                PlaceBezierPoint(pathManager, offMeshLink.endTransform, endTangent, startTangent);
                pathManager.CalculatePath();
            }
        }
    }

    void PlaceBezierPoint(BezierPathManager pathManager, Transform waypoint, Vector3 leftTangent, Vector3 rightTangent)
    {
        var newBezierPoint = new BezierPoint
        {
            wp = waypoint,
            cp = CreateTangents(waypoint, leftTangent, rightTangent)
        };
        pathManager.bPoints.Add(newBezierPoint);
        // One detail entry is added per point, keeping segmentDetail in step with bPoints.
        pathManager.segmentDetail.Add(pathManager.pathDetail);
    }

    Transform[] CreateTangents(Transform waypoint, Vector3 leftTangent, Vector3 rightTangent)
    {
        // The control points are children of their waypoint, so they follow it when the waypoint
        // is moved.
        var leftControlPoint = new GameObject("LeftControlPoint");
        leftControlPoint.transform.SetParent(waypoint);

        var rightControlPoint = new GameObject("RightControlPoint");
        rightControlPoint.transform.SetParent(waypoint);
        
        leftControlPoint.transform.position = waypoint.position + leftTangent;
        rightControlPoint.transform.position = waypoint.position + rightTangent;

        return new [] {leftControlPoint.transform, rightControlPoint.transform };
    }
	
	void EnsureOffMeshLinkComponent()
	{
		if (offMeshLink == null)
		{
		    offMeshLink = GetComponent<OffMeshLink>();
		    if (offMeshLink == null)
		    {
		        offMeshLink = gameObject.AddComponent<OffMeshLink>();
                offMeshLink.biDirectional = false;
		    }
		}
		if (offMeshLink.startTransform == null)
		{
			// The new ends are created at the world origin, and SetParent keeps that world
			// position.
			Transform startPoint = new GameObject("Start").transform;
			startPoint.SetParent(transform);
			offMeshLink.startTransform = startPoint;
		}
		if (offMeshLink.endTransform == null)
		{
            Transform endPoint = new GameObject("End").transform;
			endPoint.SetParent(transform);
			offMeshLink.endTransform = endPoint;
		}
	}

	/// <summary>
	/// With drawGizmosAlways on, the link is drawn unselected only while the component is enabled.
	/// With it off, the link is drawn only when selected, whether enabled or not.
	/// </summary>
	void OnDrawGizmos()
	{
		if (!enabled) return;
		if (drawGizmosAlways)
		{
			DrawVisualization();
		}
	}

	void OnDrawGizmosSelected()
	{
		if (drawGizmosAlways) return;
		DrawVisualization();
	}

	void DrawVisualization()
	{
		if (offMeshLink != null)
		{
			DrawVisualizationConnection(offMeshLink.startTransform, offMeshLink.endTransform);
			DrawVisualizationPoint(offMeshLink.startTransform, startPointColor);
			DrawVisualizationPoint(offMeshLink.endTransform, endPointColor);
            DrawIcon();
		}
	}

    void DrawIcon()
    {
        if (offMeshLink.area == NavMesh.GetAreaFromName("Climbspot"))
        {
            Gizmos.DrawIcon(transform.position + Vector3.up, "GizmoClimbspot");
        }
        else if (offMeshLink.area == NavMesh.GetAreaFromName("DropOff"))
        {
            Gizmos.DrawIcon(transform.position + Vector3.up, "GizmoDropOff");
        }
        else if (offMeshLink.area == NavMesh.GetAreaFromName("Jump"))
        {
            Gizmos.DrawIcon(transform.position + Vector3.up, "GizmoJump");
        }
    }

	void DrawVisualizationConnection(Transform start, Transform end)
	{
		if (start != null && end != null)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawLine(start.position, end.position);
		}
	}

	void DrawVisualizationPoint(Transform point, Color pointColor)
	{
		if (point == null) return;
		Gizmos.color = pointColor;
		Gizmos.DrawSphere(point.position, 0.5f);
	}
}
