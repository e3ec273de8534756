/*
 * Describes a path between two location volumes as an ordered list of link points. Because the
 * component runs in edit mode, LateUpdate refreshes every non-null point from its optional
 * transform each frame. OnDrawGizmos then draws the path in cyan: cubes on the two end points,
 * spheres on the interior points, and a line between each consecutive pair.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archery.Volume
{
	[ExecuteInEditMode]
	[AddComponentMenu("Archery/Volumes/Location Link")]
	public class LocationVolumeLink : MonoBehaviour 
	{

		public LocationVolume startLocation;
		public LocationVolume endLocation;
		public List<LocationLinkPoint> linkPoints;

		public Vector3 handleSize = new Vector3 (0.7f, 0.7f, 0.7f);
		public float gizmoRadius = 0.4f;

		private int m_LinkPointCount;
		private int m_Index;
		private LocationLinkPoint m_LocationLinkPoint;

		void LateUpdate () 
		{
			UpdateLinkPoints ();
		}

		void OnDrawGizmos ()
		{
			// With a single point, first and last are the same point, so one cube is drawn and
			// both loops are skipped.
			if (linkPoints == null || linkPoints.Count == 0)
				return;
			
			m_LinkPointCount = linkPoints.Count;

			Vector3 first = linkPoints [0].point;
			Vector3 last = linkPoints [m_LinkPointCount - 1].point;

			Gizmos.color = Color.cyan;
			Gizmos.DrawWireCube (first, handleSize * GetHandleSize (first));
			Gizmos.DrawWireCube (last, handleSize * GetHandleSize (last));

			// Draw a sphere for each link point along the link points line.
			for (m_Index = 1; m_Index < m_LinkPointCount - 1; m_Index++)
			{
				Gizmos.DrawWireSphere (linkPoints[m_Index].point, gizmoRadius * GetHandleSize (linkPoints[m_Index].point));
			}

			// Draw lines between link points
			for (m_Index = 1; m_Index <= m_LinkPointCount - 1; m_Index++)
			{
				Gizmos.DrawLine (linkPoints[m_Index - 1].point, linkPoints[m_Index].point);
			}

		}

		/// <summary>
		/// Returns 1 for every position, so the cubes and spheres keep a fixed world size of
		/// handleSize and gizmoRadius.
		/// </summary>
		private float GetHandleSize (Vector3 pos)
		{
			return 1f;
		}
	
		public void UpdateLinkPoints ()
		{
			m_LinkPointCount = linkPoints.Count;

			for (m_Index = 0; m_Index < m_LinkPointCount; m_Index++)
			{
				// Cache the current link point for performance,
				m_LocationLinkPoint = linkPoints[m_Index];

				if (m_LocationLinkPoint != null)
				{
					m_LocationLinkPoint.UpdatePoint();
				}
			}
		}
	}

	[System.Serializable]
	public class LocationLinkPoint
	{
		public Transform pointTransform;

		// These are the informtion structure that points and descriptors are handled as.
		public Vector3 point;
		public Vector3 leftDirection;
		public Vector3 rightDirection;

		/// <summary>
		/// A point without a transform keeps its stored position, so it can be placed by hand.
		/// </summary>
		public void UpdatePoint ()
		{
			if(pointTransform != null)
				point = pointTransform.position;
		}
	}
}
