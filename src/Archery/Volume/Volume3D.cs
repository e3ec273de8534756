/*
 * Base component for a box or sphere volume defined in the object's local space. It can pick a
 * random world point inside itself and draw a matching gizmo, and subclasses override the gizmo
 * hooks to add an icon and their own colours.
 */
using UnityEngine;

namespace Archery.Volume
{
	public class Volume3D : MonoBehaviour
	{
		public static readonly Color SurfaceColor = new Color(0, 0, 1, 0.15f);
		public static readonly Color WireColor = new Color(0, 0, 1, 0.8f);

		public VolumeType Type;
		public bool AlwaysDrawGizmo = false;

		/// <summary>
		/// The local point is mapped through the transform, so the object's position, rotation and
		/// scale set the world region. The unit cube and the radius-0.5 sphere match what
		/// DrawAreaGizmo draws. A Type outside both cases yields the world origin, not the volume's
		/// position.
		/// </summary>
		public virtual Vector3 randomPointInsideVolume
		{
			get
			{
				switch(Type)
				{
					case VolumeType.Rectangular:
						return transform.TransformPoint(SimpleMath.RandomRangeV3(-0.5f, 0.5f));
					case VolumeType.Spherical:
						return transform.TransformPoint(Random.insideUnitSphere * 0.5f);
				}
				return Vector3.zero;
			}
		}

		public virtual void OnDrawGizmos()
		{
			if(AlwaysDrawGizmo)
				DrawAreaGizmo(SurfaceColor, WireColor);
		}

		public virtual void OnDrawGizmosSelected()
		{
			if(!AlwaysDrawGizmo)
				DrawAreaGizmo(SurfaceColor, WireColor);
		}

		/// <summary>
		/// Setting Gizmos.matrix to localToWorldMatrix lets the cube and sphere be drawn at the
		/// origin with unit size while still following the object's scale and rotation. Each shape
		/// is drawn as a wire outline first, then a translucent surface.
		/// </summary>
		public virtual void DrawAreaGizmo(Color surfaceColor, Color wireColor)
		{
			switch(Type)
			{
				case VolumeType.Rectangular:
					Gizmos.matrix = transform.localToWorldMatrix;
					Gizmos.color = wireColor;
					Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
					Gizmos.color = surfaceColor;
					Gizmos.DrawCube(Vector3.zero, Vector3.one);
					Gizmos.DrawCube(Vector3.zero, -Vector3.one);
					break;
				case VolumeType.Spherical:
					Gizmos.matrix = transform.localToWorldMatrix;
					Gizmos.color = wireColor;
					Gizmos.DrawWireSphere(Vector3.zero, 0.5f);
					Gizmos.color = surfaceColor;
					Gizmos.DrawSphere(Vector3.zero, 0.5f);
					Gizmos.DrawSphere(Vector3.zero, -0.5f);
					break;
				default:
					break;
			}
		}
	}
}
