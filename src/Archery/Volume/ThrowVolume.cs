/*
 * Marks a yellow throw area. On Start it turns its BoxCollider into a trigger and registers itself
 * in EnemyPools under that collider, so code holding the collider can find the volume. Gizmos
 * follow the same always-or-selected rule as the base class.
 */
using UnityEngine;

namespace Archery.Volume
{
	[AddComponentMenu("Archery/Volumes/Throw")]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(BoxCollider))]
	public class ThrowVolume : Volume3D
	{
		public static readonly Color SurfaceColor = new Color(255 / 255f, 235 / 255f, 59 / 255f, 0.15f);
		public static readonly Color WireColor = new Color(255 / 255f, 235 / 255f, 59 / 255f, 0.8f);

		void Start()
		{
			BoxCollider collider = GetComponent<BoxCollider>();

			if(collider != null)
				collider.isTrigger = true;

			EnemyPools.Instance.throwVolumes.Add(collider, this);
		}

		public override void OnDrawGizmos()
		{
			Gizmos.DrawIcon(transform.position, "GizmoThrow");
			if(AlwaysDrawGizmo)
				DrawAreaGizmo(SurfaceColor, WireColor);
		}

		public override void OnDrawGizmosSelected()
		{
			if(!AlwaysDrawGizmo)
				DrawAreaGizmo(SurfaceColor, WireColor);
		}

		/// <summary>
		/// Whenever the component is edited, the shape is reset to Rectangular, whatever was picked
		/// in the Inspector.
		/// </summary>
		void OnValidate()
		{
			Type = VolumeType.Rectangular;
		}
	}
}
