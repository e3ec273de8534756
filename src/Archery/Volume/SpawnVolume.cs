/*
 * Marks a spawn area: it caches its world position in Awake and draws a spawn icon plus a blue
 * area gizmo, either always or only when selected, depending on AlwaysDrawGizmo.
 */
using UnityEngine;

namespace Archery.Volume
{
	[AddComponentMenu("Archery/Volumes/Spawn")]
	[DisallowMultipleComponent]
	public class SpawnVolume : Volume3D
	{
		public static readonly Color SurfaceColor = new Color(0, 0, 1, 0.15f);
		public static readonly Color WireColor = new Color(0, 0, 1, 0.8f);

		public Vector3 Position { get; private set; }

		void Awake()
		{
			// Position is read only once here, so moving the transform later does not update it.
			Position = transform.position;
		}

		public override void OnDrawGizmos()
		{
			Gizmos.DrawIcon(transform.position, "GizmoSpawn");
			if(AlwaysDrawGizmo)
				DrawAreaGizmo(SurfaceColor, WireColor);
		}

		public override void OnDrawGizmosSelected()
		{
			if(!AlwaysDrawGizmo)
				DrawAreaGizmo(SurfaceColor, WireColor);
		}
	}
}
